/*
 * Checks the otp value for a user through OTPController.verifyOTP. It replies with JSON: OK and
 * "Success" when the check passes, BadRequest and "InValid" otherwise.
 */
using System;
using System.Web;
using IxneNia.Controller.Empanel;
using IxneNia.Model;
using IxneNia.Model.Enums;
using IxneNia.CommonUtility;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for verifyOTP
    /// </summary>
    public class verifyOTP : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Both values are passed as read, and are null if absent.
            string userid = context.Request["userid"];
            string otp = context.Request["otp"];
            mCommonOutput mresponse = new mCommonOutput();
            OTPController OTPContrl = new OTPController();
            if (OTPContrl.verifyOTP(userid,otp))
            {
                mresponse.status = Status.OK.ToString();
                mresponse.statusCode = Convert.ToInt32(Status.OK);
                mresponse.msg = "Success";
            }
            else
            {
                // Only the statusCode field in the JSON changes. The HTTP status of the response
                // stays at its default of 200.
                mresponse.status = Status.BadRequest.ToString();
                mresponse.statusCode = Convert.ToInt32(Status.BadRequest);
                mresponse.msg = "InValid";
            }
            context.Response.Write(Common.JSONSerialize(mresponse));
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
