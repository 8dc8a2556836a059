/*
 * Defines a contact's profile view and request bodies for an EOI with OTP and for RERA and GST
 * document updates. mReraUpdate and mGstUpdate each wrap a list of per-state entries. Each entry
 * sits beside an insertflag boolean that tells it apart from the others.
 */
using System.Collections.Generic;

namespace IxneNia.Model.Empanel
{
    public class mProfileData
    {
        public string EmplID { get; set; }
        public string EmplContID { get; set; }
        public string EmpanelmentName { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Pan_No { get; set; }
    }

    public class mReraDocs
    {
        public string emplid { get; set; }
        public string state { get; set; }
        public string rerano { get; set; }
        public string reracerti { get; set; }
        /// <summary>
        /// The only non-string field here; it is false on a new instance unless set.
        /// </summary>
        public bool insertflag { get; set; }
    }

    public class mGstDocs
    {
        public string emplid { get; set; }
        public string state { get; set; }
        public string gstno { get; set; }
        public string gstcerti { get; set; }
        public bool insertflag { get; set; }
    }

    public class mReraUpdate
    {
        /// <summary>
        /// Left null until assigned, so code iterating it must allow for null.
        /// </summary>
        public List<mReraDocs> list { get; set; }
    }

    public class mGstUpdate
    {
        public List<mGstDocs> list { get; set; }
    }

    public class mEOI
    {
        public string EmplId { get; set; }
        public string Mobile { get; set; }
        public string OTPNo { get; set; }
        public string CountryCode { get; set; }
        public string CpName { get; set; }
        public string ProjectName { get; set; }
    }
}
