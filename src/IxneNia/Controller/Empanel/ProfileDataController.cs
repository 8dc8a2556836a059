/*
 * Reads and changes a broker firm's profile, keyed by a contact ID (EmplContID), by joining
 * tblEmpanelmentContact to tblEmpanelment through EmplID. Changes to the contact number, email and
 * communication address first pass IsOwnLogin, which needs this contact's own email and password.
 * Changing the number also needs an OTP that SendOTP stored through OTPController for the new
 * number, so SendOTP must run before UpdateContact. The registered address and the RERA and GST
 * inserts run without that check. Results are DataSets from DBHelper or short status strings.
 */
using System.Data;
using IxneNia.CommonUtility;
using IxneNia.Model.Empanel;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// The broker's profile, by contact (EmplContID); changes of contact number, email and communication address need the contact's own log-in (email and password).
    /// </summary>
    public class ProfileDataController
    {
        private const string OfContact = " FROM tblEmpanelment e JOIN tblEmpanelmentContact c ON c.EmplID = e.EmplID WHERE c.EmplContID = @p0";

        public DataSet GetProfileData(string userid)
        {
            return DBHelper.GetDataSet("SELECT e.EmplID, c.EmplContID, e.EmpanelmentName, c.Name, c.Email, c.Mobile, e.Pan_No" + OfContact, userid);
        }

        public DataSet GetUserProfileDetails(string userid)
        {
            return DBHelper.GetDataSet(@"SELECT e.EmplID, c.EmplContID, e.EmpanelmentName, e.Pan_No, c.Name, c.Email, c.Mobile, e.RegAddress, e.RegCity, e.RegState,
                e.RegCountry, e.RegZipCode, e.CommAddress, e.CommCity, e.CommState, e.CommCountry, e.CommZipPostal" + OfContact, userid);
        }

        /// <summary>
        /// Returns just email and name, which is enough to address a mail to the contact.
        /// </summary>
        public DataSet GetUserDetailsForAlert(string userid)
        {
            return DBHelper.GetDataSet("SELECT c.Email, c.Name" + OfContact, userid);
        }

        public string ValidateLogin(string userid, string inputUser, string inputPass)
        {
            return IsOwnLogin(userid, inputUser, inputPass) ? "Valid" : "Invalid";
        }

        public string SendOTP(string userid, string newContact)
        {
            // The pin is stored against this contact and the new number. UpdateContact must later
            // get the same newContact, or IsValidOTP finds no row.
            int pin = OTPController.NewOTP(userid, newContact);
            OTPController.SendSMS(newContact, "Your OTP to change the contact number of your Caldebex Partner Connect account is " + pin + ".");
            return "OTP sent to " + newContact;
        }

        /// <summary>
        /// Changes the contact's mobile to newContact, with the OTP sent to that number.
        /// </summary>
        public string UpdateContact(string userid, string otp, string newContact, string oldContact, string inputUser, string inputPass)
        {
            if (!IsOwnLogin(userid, inputUser, inputPass)) return "Invalid Login";
            // The OTP must match this contact and newContact and still be within its ten-minute
            // ValidTill.
            if (!OTPController.IsValidOTP(userid, newContact, otp)) return "Invalid OTP";
            DBHelper.GetDataSet("UPDATE tblEmpanelmentContact SET Mobile = @p1 WHERE EmplContID = @p0", userid, newContact);
            return "Updated";
        }

        public string UpdateEmail(string userid, string newEmail, string inputUser, string inputPass)
        {
            if (!IsOwnLogin(userid, inputUser, inputPass)) return "Invalid Login";
            DBHelper.GetDataSet("UPDATE tblEmpanelmentContact SET Email = @p1 WHERE EmplContID = @p0", userid, newEmail);
            return "Updated";
        }

        public string UpdateCommAddress(string userid, string address, string city, string state, string zip, string inputUser, string inputPass, string country)
        {
            if (!IsOwnLogin(userid, inputUser, inputPass)) return "Invalid Login";
            // The subquery turns the contact ID into the firm's EmplID, so the address changes for
            // the whole firm. An unknown contact ID makes the subquery NULL, and EmplID = NULL
            // matches no row.
            DBHelper.GetDataSet("UPDATE tblEmpanelment SET CommAddress = @p1, CommCity = @p2, CommState = @p3, CommZipPostal = @p4, CommCountry = @p5"
                + " WHERE EmplID = (SELECT EmplID FROM tblEmpanelmentContact WHERE EmplContID = @p0)", userid, address, city, state, zip, country);
            return "Updated";
        }

        public string UpdateRegAddress(string userid, string address, string country, string state, string city, string zip, string addrProof)
        {
            DBHelper.GetDataSet("UPDATE tblEmpanelment SET RegAddress = @p1, RegCountry = @p2, RegState = @p3, RegCity = @p4, RegZipCode = @p5, AddrProof = @p6"
                + " WHERE EmplID = (SELECT EmplID FROM tblEmpanelmentContact WHERE EmplContID = @p0)", userid, address, country, state, city, zip, addrProof);
            return "Updated";
        }

        public void AddRera(mReraUpdate update)
        {
            // Only documents with insertflag set are inserted, and the others are skipped. EmplID
            // comes from each document, not from a contact lookup.
            foreach (mReraDocs doc in update.list)
                if (doc.insertflag)
                    DBHelper.GetDataSet("INSERT INTO tblEmplRera (EmplID, State, Rera_no, Rera_Certi) VALUES (@p0, @p1, @p2, @p3)", doc.emplid, doc.state, doc.rerano, doc.reracerti);
        }

        public void AddGst(mGstUpdate update)
        {
            foreach (mGstDocs doc in update.list)
                if (doc.insertflag)
                    DBHelper.GetDataSet("INSERT INTO tblEmplGst (EmplID, State, Gst_no, Gst_Certi) VALUES (@p0, @p1, @p2, @p3)", doc.emplid, doc.state, doc.gstno, doc.gstcerti);
        }

        /// <summary>
        /// The firm's RERA (doctype GET_RERA) or GST (GET_GST) documents.
        /// </summary>
        public DataSet GetEmplReraGst(string userid, string doctype)
        {
            // Any doctype other than GET_GST falls back to the RERA table, so only these two fixed
            // table names reach the SQL text. ORDER BY 1 sorts on the first column of d.*.
            string table = doctype == "GET_GST" ? "tblEmplGst" : "tblEmplRera";
            return DBHelper.GetDataSet("SELECT d.* FROM " + table + " d JOIN tblEmpanelmentContact c ON c.EmplID = d.EmplID WHERE c.EmplContID = @p0 ORDER BY 1", userid);
        }

        private bool IsOwnLogin(string userid, string inputUser, string inputPass)
        {
            // The check passes only if the email and password belong to this same contact. A valid
            // log-in of another contact of the same firm fails.
            return DBHelper.GetDataSet("SELECT EmplContID FROM tblEmpanelmentContact WHERE EmplContID = @p0 AND Email = @p1 AND Password = @p2",
                userid, inputUser, inputPass).Tables[0].Rows.Count > 0;
        }
    }
}
