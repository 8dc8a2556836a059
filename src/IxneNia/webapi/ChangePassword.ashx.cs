/*
 * Changes a contact's password after checking the old one, then emails a confirmation. The contact
 * is looked up by userid. An unknown ID or a mismatched old password yields a BadRequest result.
 * Only a match stores new_password and sends mail built from the PASSCH template. The outcome is
 * written back as a serialized mCommonOutput.
 */
using System;
using System.Web;

using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Enums;
using IxneNia.Model.Empanel;
using IxneNia.Controller.Empanel;
using System.Web.Script.Serialization;
using IxneNia.Controller.Master;
using IxneNia.Model.Master;
namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for ChangePassword
    /// </summary>
    public class ChangePassword : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            EmpanelmentController objcon = new EmpanelmentController();
            context.Response.ContentType = "text/plain";
            String id = context.Request["userid"];
            String oldpwd = context.Request["old_password"];
            String newpwd = context.Request["new_password"];
            mCommonOutput op = new mCommonOutput();
            mEmpanelmentContact emp = objcon.GetEmpanelmentContactDetails(id);
            if (emp != null)
            {
                // The check is exact, case-sensitive string equality against the stored value.
                if (emp.password != oldpwd)
                {
                    op.status = Status.BadRequest.ToString();
                    op.statusCode = Convert.ToInt32(Status.BadRequest);
                    op.msg = "Please enter correct password";
                }
                else
                {
                    // The new password is stored before any mail step runs. A failure while
                    // building or sending the mail leaves the change in place but throws before
                    // the response is written.
                    objcon.UpdatePassword(id, newpwd);
                    op.status = Status.Success.ToString();
                    op.statusCode = Convert.ToInt32(Status.Success);
                    op.msg = "Password successfully changed";

                    //send email
                    EmailService email = new EmailService();
                    MailTemplateController mailTemplateController = new MailTemplateController();
                    mMailTemplate mailTempleteDetails = mailTemplateController.GetMailTempleteByCode("PASSCH");
                    string EmailID = emp.Email;
                    string Name = emp.Name;
                    // The recipient's address and name come from the stored contact record, not
                    // from the request.
                    email.properties.AddToEmail(EmailID, Name);
                    email.properties.MailSubject = mailTempleteDetails.Subject;

                    string MailBody = mailTempleteDetails.Body;
                    // Only the #EmpanelmentName# placeholder is filled; the template's subject is
                    // used as stored.
                    MailBody = MailBody.Replace("#EmpanelmentName#", Name);
                    email.properties.MailBody = MailBody;
                    email.SendMail();

                }

            }
            else
            {
                op.status = Status.BadRequest.ToString();
                op.statusCode = Convert.ToInt32(Status.BadRequest);
                op.msg = "Broker ID Not found";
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
