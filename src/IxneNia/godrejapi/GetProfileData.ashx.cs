/*
 * One HTTP endpoint serves several profile operations, chosen by the "module" request value and
 * dispatched by ProcessRequest. Read operations pass a userid to ProfileDataController and map the
 * first result table into model lists. The contact, email and communication-address updates call
 * the controller and, when it answers exactly "Updated", fetch the user's name and email with
 * GetUserDetailsForAlert and send a notice through SendMail. Each branch that writes a reply wraps
 * it in a JSON mCommonOutput marked Success. getToken instead posts to an external token URL built
 * from app settings and returns the access_token it gets back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using IxneNia.Model.Enums;
using IxneNia.Model;
using IxneNia.Controller.Empanel;
using IxneNia.CommonUtility;
using IxneNia.Model.Empanel;
using System.Net;
using System.Configuration;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GetProfileData
    /// </summary>
    public class GetProfileData : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string module = context.Request["module"];

            // Module names are matched case-sensitively. A missing or unknown module matches no
            // case, and the response is left empty.
            switch (module)
            {
                case "base":
                    GetProfileDetails(context);
                    break;
                case "get_all":
                    GetUserProfileDetails(context);
                    break;
                case "send_otp":
                    SendOTP(context);
                    break;
                case "submit_otp":
                    UpdateSubmitContact(context);
                    break;
                case "email":
                    UpdateEmail(context);
                    break;
                case "comm_addr":
                    UpdateCommAddress(context);
                    break;
                case "reg_addr":
                    UpdateRegAddress(context);
                    break;
                case "reragst_login":
                    ValidateLogin(context);
                    break;
                case "rera_submit":
                    UpdateRera(context);
                    break;
                case "gst_submit":
                    UpdateGst(context);
                    break;
                case "get_reragst":
                    GetEmplReraGst(context);
                    break;
                case "getToken":
                    getToken(context);
                    break;
            }
        }

        /// <summary>
        /// Returns the user's RERA or GST documents depending on doctype. Only the exact values
        /// GET_RERA and GET_GST produce output; any other doctype still runs the controller query
        /// but writes nothing.
        /// </summary>
        private void GetEmplReraGst(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];
            string doctype = context.Request["doctype"];
            DataSet ds = profileDataController.GetEmplReraGst(userid, doctype);

            if (doctype == "GET_RERA")
            {
                // Field<int> throws if EmplID is DBNull, while the Field<string> columns simply
                // become null. The numeric id is turned into a string for the model.
                IList<mReraDocs> doc = ds.Tables[0].AsEnumerable().Select(row => new mReraDocs()
                {
                    emplid = Convert.ToString(row.Field<int>("EmplID")),
                    state = row.Field<string>("State"),
                    rerano = row.Field<string>("Rera_no"),
                    reracerti = row.Field<string>("Rera_Certi"),
                }).ToList();

                output.data = doc;
                output.status = Status.Success.ToString();
                output.statusCode = Convert.ToInt32(Status.Success);
                context.Response.Write(Common.JSONSerialize(output));
            }

            if (doctype == "GET_GST")
            {
                IList<mGstDocs> doc = ds.Tables[0].AsEnumerable().Select(row => new mGstDocs()
                {
                    emplid = Convert.ToString(row.Field<int>("EmplID")),
                    state = row.Field<string>("State"),
                    gstno = row.Field<string>("Gst_no"),
                    gstcerti = row.Field<string>("Gst_Certi"),
                }).ToList();

                output.data = doc;
                output.status = Status.Success.ToString();
                output.statusCode = Convert.ToInt32(Status.Success);
                context.Response.Write(Common.JSONSerialize(output));
            }
        }

        /// <summary>
        /// Deserializes the JSON in the "data" parameter into mReraUpdate and hands the whole
        /// object, flagged and unflagged entries alike, to AddRera.
        /// </summary>
        private void UpdateRera(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            string _obj = context.Request["data"];
            mReraUpdate UpdateReraInfo = Common.JSONDeSerialize<mReraUpdate>(_obj);
            ProfileDataController profileDataController = new ProfileDataController();

            // For example, a list of three entries with one insertflag set gives 1, so AddRera
            // runs and "Added" is returned. If no entry is flagged, the call is skipped and
            // "no_insertflag" is returned.
            int updaterec = UpdateReraInfo.list.Where(c => c.insertflag == true).Count();

            string UpdateFlag = "";

            if (updaterec != 0)
            {
                profileDataController.AddRera(UpdateReraInfo);
                UpdateFlag = "Added";
            }
            else
            {
                UpdateFlag = "no_insertflag";
            }

            // Status is Success in both branches, so the outcome is carried only by the data
            // string.
            output.data = UpdateFlag;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Follows the same flow as UpdateRera for GST entries, calling AddGst when any entry has
        /// insertflag set to true.
        /// </summary>
        private void UpdateGst(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            string _obj = context.Request["data"];
            mGstUpdate UpdateGstInfo = Common.JSONDeSerialize<mGstUpdate>(_obj);
            ProfileDataController profileDataController = new ProfileDataController();

            int updaterec = UpdateGstInfo.list.Where(c => c.insertflag == true).Count();
            string UpdateFlag = "";

            if (updaterec != 0)
            {
                profileDataController.AddGst(UpdateGstInfo);
                UpdateFlag = "Added";
            }
            else
            {
                UpdateFlag = "no_insertflag";
            }

            output.data = UpdateFlag;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Passes the supplied credentials to the controller and returns its result string
        /// unchanged. The outcome is not interpreted here.
        /// </summary>
        private void ValidateLogin(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];
            string input_user = context.Request["input_user"];
            string input_pass = context.Request["input_pass"];


            string res = profileDataController.ValidateLogin(userid, input_user, input_pass);

            output.data = res;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));



        }
        /// <summary>
        /// Sends the new registered-address fields and addrProof to the controller and returns its
        /// result string. Unlike the contact, email and communication-address updates, it sends no
        /// notification mail.
        /// </summary>
        private void UpdateRegAddress(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];
            string oldRegAddress = context.Request["oldRegAddress"];
            string newRegAddress = context.Request["newRegAddress"];
            string oldRegCountry = context.Request["oldRegCountry"];
            string newRegCountry = context.Request["newRegCountry"];
            string oldRegState = context.Request["oldRegState"];
            string oldRegCity = context.Request["oldRegCity"];
            string newRegState = context.Request["newRegState"];
            string newRegCity = context.Request["newRegCity"];
            string oldRegZipCode = context.Request["oldRegZipCode"];
            string newRegZipCode = context.Request["newRegZipCode"];
            string addrProof = context.Request["addrProof"];

            string res = profileDataController.UpdateRegAddress(userid, newRegAddress, newRegCountry, newRegState, newRegCity, newRegZipCode, addrProof);

            output.data = res;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Updates the communication address using the supplied credentials. When the controller
        /// returns exactly "Updated", the user is emailed a message quoting the old and new address
        /// as the client sent them.
        /// </summary>
        private void UpdateCommAddress(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];
            string oldCommAddress = context.Request["oldCommAddress"];
            string newCommAddress = context.Request["newCommAddress"];
            string oldCommCity = context.Request["oldCommCity"];
            string newCommCity = context.Request["newCommCity"];
            string oldCommState = context.Request["oldCommState"];
            string newCommState = context.Request["newCommState"];
            string oldCommZipPostal = context.Request["oldCommZipPostal"];
            string newCommZipPostal = context.Request["newCommZipPostal"];
            string newCommCountry = context.Request["newCommCountry"];
            string oldCommCountry = context.Request["oldCommCountry"];
            string input_user = context.Request["input_user"];
            string input_pass = context.Request["input_pass"];


            string res = profileDataController.UpdateCommAddress(userid, newCommAddress, newCommCity, newCommState, newCommZipPostal, input_user, input_pass, newCommCountry);

            // The result is logged before the mail step, so the outcome is recorded even if the
            // lookup or the mail below throws.
            WLog.WriteLog("UpdateCommAddress  : " + userid + "-" + res, "DELETE_LOG");
            if (res == "Updated")
            {
                DataSet ds = profileDataController.GetUserDetailsForAlert(userid);
                // Only the first row of the alert lookup is used. If that table has no rows,
                // indexing [0] throws and no reply is written.
                mEmpanelmentContact emp = ds.Tables[0].AsEnumerable().Select(x => new mEmpanelmentContact()
                {
                    Email = x.Field<string>("Email"),
                    Name = x.Field<string>("Name")
                }).ToList()[0];

                // Old and new address parts are inserted into the HTML as received, in the order
                // address, city, zip, state, country.
                string mailBody = "" +
                        "<div>Dear " + emp.Name + ",</div> " +
                        "<div>&nbsp;</div> " +
                        "<div>As per your request, your communication address associated with your account has been changed from " + oldCommAddress + ", " + oldCommCity + ", " + oldCommZipPostal + ", " + oldCommState + ", " + oldCommCountry + " to " + newCommAddress + ", " + newCommCity + ", " + newCommZipPostal + ", " + newCommState + ", " + newCommCountry + " and we will be using the new address for further communication.</div> " +
                        "<div>&nbsp;</div> " +
                        "<div>This is an auto-generated mail, please do not reply to this message.</div> " +
                        "<div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>";
                SendMail(emp.Email, "Communication Address Change Request", mailBody);
            }

            output.data = res;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Changes the user's email after the controller checks input_user and input_pass. On
        /// "Updated", a notice naming both addresses is built, and the lookup supplies the name
        /// used in its greeting.
        /// </summary>
        private void UpdateEmail(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];
            string oldEmail = context.Request["oldEmail"];
            string newEmail = context.Request["newEmail"];
            string input_user = context.Request["input_user"];
            string input_pass = context.Request["input_pass"];


            string res = profileDataController.UpdateEmail(userid, newEmail, input_user, input_pass);

            // Only the exact string "Updated" triggers the notice. Any other controller result is
            // returned to the client without a mail.
            if (res == "Updated")
            {
                DataSet ds = profileDataController.GetUserDetailsForAlert(userid);
                mEmpanelmentContact emp = ds.Tables[0].AsEnumerable().Select(x => new mEmpanelmentContact()
                {
                    Email = x.Field<string>("Email"),
                    Name = x.Field<string>("Name")
                }).ToList()[0];

                // The body also states that the new address becomes the user's login username from
                // now on.
                string mailBody = "" +
                        "<div>Dear " + emp.Name + ",</div> " +
                        "<div>&nbsp;</div> " +
                        "<div>As per your request your email ID associated with your account has been changed from " + oldEmail + " to " + newEmail + ", and all further communication will be sent on " + newEmail + ".</div>" +
                        "<br>Henceforth your login username for Caldebex Partner Connect App will be " + newEmail + "." +
                        "<div>&nbsp;</div> " +
                        "<div>&nbsp;</div>"+
                        "<div>This is an auto-generated mail, please do not reply to this message.</div> " +
                        "<div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>";

                //Email is sending to previous email
                SendMail(oldEmail, "Email Change Request", mailBody);
            }

            output.data = res;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Second step of the contact change, after SendOTP. The OTP the user typed, the new and
        /// old numbers and the credentials go to UpdateContact, which decides the result. On
        /// "Updated", the user is emailed at the address returned by GetUserDetailsForAlert.
        /// </summary>
        private void UpdateSubmitContact(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];
            string new_contact = context.Request["new_contact"];
            string old_contact = context.Request["old_contact"];
            string txtVerifyOtp = context.Request["txtVerifyOtp"];
            string input_user = context.Request["input_user"];
            string input_pass = context.Request["input_pass"];

            string res = profileDataController.UpdateContact(userid, txtVerifyOtp, new_contact, old_contact, input_user, input_pass);

            if (res == "Updated")
            {
                DataSet ds = profileDataController.GetUserDetailsForAlert(userid);
                mEmpanelmentContact emp = ds.Tables[0].AsEnumerable().Select(x => new mEmpanelmentContact()
                {
                    Email = x.Field<string>("Email"),
                    Name = x.Field<string>("Name")
                }).ToList()[0];

                string mailBody = "" +
                        "<div>Dear " + emp.Name + ",</div> " +
                        "<div>&nbsp;</div> " +
                        "<div>As per your request your contact no associated with your account has been changed from " + old_contact + " to " + new_contact + ". All further communication will be made on new contact number</div> " +
                        "<div>&nbsp;</div> " +
                        "<div>This is an auto-generated mail, please do not reply to this message.</div> " +
                        "<div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>";
                SendMail(emp.Email, "Contact Number Change Request", mailBody);
            }

            output.data = res;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Sends one message to a single recipient through EmailService. The recipient, subject and
        /// body are set on its properties before SendMail is called.
        /// </summary>
        private void SendMail(string toEmail, string title, string body)
        {
            EmailService cs = new EmailService();
            cs.properties.AddToEmail(toEmail, "Caldebex Connect App");
            cs.properties.MailSubject = title;
            cs.properties.MailBody = body;
            cs.SendMail();
        }

        /// <summary>
        /// First step of the contact change: asks the controller to send an OTP for new_contact.
        /// The user later enters that OTP through the submit_otp module.
        /// </summary>
        private void SendOTP(HttpContext context)
        {
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];
            string new_contact = context.Request["new_contact"];

            string res = profileDataController.SendOTP(userid, new_contact);
            output.data = res;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Returns the base profile rows mapped to mProfileData. This method, GetUserProfileDetails
        /// and getToken set text/plain; the other branches leave the default content type.
        /// </summary>
        public void GetProfileDetails(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];  
            DataSet ds = profileDataController.GetProfileData(userid);
            List<mProfileData> actionDetails = Common.ToObject<mProfileData>(ds.Tables[0]);
            output.data = actionDetails;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }

        /// <summary>
        /// Follows the same pattern as GetProfileDetails but maps the fuller profile rows to
        /// mEmpanelment.
        /// </summary>
        public void GetUserProfileDetails(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            string userid = context.Request["userid"];
            DataSet ds = profileDataController.GetUserProfileDetails(userid);
            List<mEmpanelment> actionDetails = Common.ToObject<mEmpanelment>(ds.Tables[0]);
            output.data = actionDetails;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
        }
        

        /// <summary>
        /// Posts a form with one empty field to a token URL whose base, grant part and credentials
        /// all come from app settings. It parses the JSON reply and returns only its access_token
        /// value.
        /// </summary>
        public void getToken(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            mCommonOutput output = new mCommonOutput();
            ProfileDataController profileDataController = new ProfileDataController();
            using (var client = new WebClient())
            {
                var values = new NameValueCollection();
                values.Add("param1", "");
             
                // This sets TLS 1.2 on the process-wide ServicePointManager, so it also applies to
                // later outgoing connections made elsewhere in the application.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                // With UriKind.Absolute, the constructor throws if the concatenated settings do
                // not form an absolute URI.
                Uri uriSales = new Uri(ConfigurationManager.AppSettings["SFDCURL"] + ConfigurationManager.AppSettings["GRANTSERVICE"] + "&client_id=" + ConfigurationManager.AppSettings["CLIENTID"] + "&client_secret=" + ConfigurationManager.AppSettings["CLIENTSECRET"] + "&username=" + ConfigurationManager.AppSettings["USERNAME"] + "&password=" + ConfigurationManager.AppSettings["Password"], UriKind.Absolute);
                // UploadValues sends a POST, and a non-success HTTP status raises a WebException
                // before any parsing.
                var response = client.UploadValues(uriSales, values);
                var responseString = Encoding.UTF8.GetString(response);
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                dynamic item = serializer.DeserializeObject(responseString);
                // DeserializeObject turns a JSON object into a Dictionary<string, object>, so a
                // reply without access_token throws KeyNotFoundException on the lookup below.
                var responseO = (Dictionary<string, object>)item;
                
                // The token is stored as a plain string in output.data.
                output.data = (responseO["access_token"]).ToString();
                output.status = Status.Success.ToString();
                output.statusCode = Convert.ToInt32(Status.Success);
                context.Response.Write(Common.JSONSerialize(output));
                

            }
        }

        /// <summary>
        /// Because this returns false, ASP.NET builds a new handler for each request.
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
