/*
 * Sends a one-time PIN by email to the contact identified by the "userid" request value and
 * returns a JSON status. An unknown user gets an error status with a message. A known user either
 * has a new PIN generated or has their existing PIN sent again, and both paths report success.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using System;
using System.Web;

namespace IxneNia.webapi
{
    public class GetOTPForMenu : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            EmpanelmentController _conEmpanelment = new EmpanelmentController();
            mCommonOutput output = new mCommonOutput();
            OTPController _conOTP = new OTPController();

            string Userid = context.Request["userid"];
            EmailService mail = new EmailService();
            mEmpanelmentContact empCon = _conEmpanelment.GetEmpanelmentContactDetails(Userid);
            if (empCon != null)
            {

                // If the user already has an OTP, that PIN is emailed again instead of a new one
                // being generated.
                mOTP otp = _conOTP.ExistingOtp(Userid);
                if (otp == null)
                {
                    otp = new mOTP();
                    // The value returned by SendOTP is turned into a string and becomes the PIN
                    // that the next line emails.
                    otp.pin = _conOTP.SendOTP(empCon, "117").ToString();
                    mail.properties.AddToEmail(empCon.Email);
                    _conOTP.SendEmail(otp.pin, empCon);
                    output.status = Model.Enums.Status.Success.ToString();
                    output.statusCode = Convert.ToInt32(Model.Enums.Status.Success);
                    output.msg = "Success";

                }
                else
                {
                    _conOTP.SendEmail(otp.pin, empCon);
                    output.status = Model.Enums.Status.Success.ToString();
                    output.statusCode = Convert.ToInt32(Model.Enums.Status.Success);
                    output.msg = "Success";
                }
}
            else
            {
                // Reached only when no contact record is found for the given userid.
                output.status = Model.Enums.Status.Error.ToString();
                output.statusCode = Convert.ToInt32(Model.Enums.Status.Error);
                output.msg = "Broker ID Not found";
            }
            context.Response.Write(Common.JSONSerialize(output));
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
