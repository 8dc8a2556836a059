/*
 * HTTP handler that returns one user's enquiry rows as JSON. It reads userid, quarter and
 * sfdcprojectname from the request and passes all three to
 * BrokerSFDCDataController.GetBrokerEnquiryData. It maps the first result table into
 * mBrokerEnquiryMoblie objects and writes them in an mCommonOutput envelope marked Success.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using IxneNia.Model.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GetEnquiryData
    /// </summary>
    public class GetEnquiryData : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            mCommonOutput output = new mCommonOutput();
            BrokerSFDCDataController brokerSFDCDataController = new BrokerSFDCDataController();

            // Request's indexer searches the query string, form, cookies and server variables in
            // turn, so these values may arrive by GET or POST.
            string userid = context.Request["userid"];
            string quarter = context.Request["quarter"];
            string sfdcprojectname = context.Request["sfdcprojectname"];        

            // The value is wrapped in quotes so that an empty or padded quarter can be seen in the
            // log.
            WLog.WriteLog("quarter = '" + quarter + "'", "GetEnquiryData");

            DataSet ds = brokerSFDCDataController.GetBrokerEnquiryData(userid, quarter, sfdcprojectname);

            // Only Tables[0] is read, so any further tables in the DataSet are ignored.
            List<mBrokerEnquiryMoblie> enquiryFormData = Common.ToObject<mBrokerEnquiryMoblie>(ds.Tables[0]);

            output.data = enquiryFormData;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Because this returns false, ASP.NET creates a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
