/*
 * Resets a contact's password by email address and mails the new one. If the Email lookup returns
 * at least one row, the first row's contact gets a generated six-character password. That password
 * is stored through UpdatePassword and sent using the FORPASS template. No match produces a
 * BadRequest result. In either case a serialized mCommonOutput is written.
 */
using IxneNia.Controller.Empanel;
using System;
using System.Web;

using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Enums;
using IxneNia.Model.Empanel;
using System.Data;
using IxneNia.Controller.Master;
using IxneNia.Model.Master;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for ForgotPassword
    /// </summary>
    public class ForgotPassword : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            EmpanelmentController objEmpanel = new EmpanelmentController();
            String email = context.Request["Email"];
            mCommonOutput op = new mCommonOutput();
            DataSet ds = objEmpanel.GetEmpanelmentContactDetailsByEmail(email);
            if (ds.Tables[0].Rows.Count>0)
            {
                // When several contacts share the email, only the first returned row is reset and
                // named in the mail.
                string id = ds.Tables[0].Rows[0]["EmplContID"].ToString();
                string pwd = objEmpanel.GenerateRandomString(6);
                objEmpanel.UpdatePassword(id, pwd);
                op.status = Status.Success.ToString();
                op.statusCode = Convert.ToInt32(Status.Success);
                op.msg = "Your request has been accepted. You will receive a new password shortly.";

                //send email

                EmailService email1 = new EmailService();
                MailTemplateController mailTemplateController = new MailTemplateController();
                mMailTemplate mailTempleteDetails = mailTemplateController.GetMailTempleteByCode("FORPASS");

                // The mail goes to the address exactly as given in the request, while the greeting
                // name comes from the matched row.
                string EmailID = email;
                string Name = ds.Tables[0].Rows[0]["Name"].ToString();
                email1.properties.AddToEmail(EmailID,Name);
                email1.properties.MailSubject = mailTempleteDetails.Subject;

                string MailBody = mailTempleteDetails.Body;
                MailBody = MailBody.Replace("#EmpanelmentName#", Name);
                // #Password# receives the same generated value that was just stored, so the mailed
                // password is the one that now works.
                MailBody = MailBody.Replace("#Password#", pwd);
                email1.properties.MailBody = MailBody;
                email1.SendMail();
            }
            else
            {
                op.status = Status.BadRequest.ToString();
                op.statusCode = Convert.ToInt32(Status.BadRequest);
                op.msg = "Email ID Not found";
            }
            context.Response.Write(Common.JSONSerialize(op));
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
