/*
 * Serves a two-step OTP exchange chosen by the module parameter. In send_otp, country code, user
 * ID, mobile, CP name and project name are passed to EOIController.SendOTP. In submit_otp, user
 * ID, mobile and the entered OTP are passed to EOIController.ValidateOTP. Each step writes the
 * controller's string result as data in a Success mCommonOutput.
 */
using System;
using System.Web;

using IxneNia.Controller.Empanel;
using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Enums;
using IxneNia.Model.Empanel;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GetEOIOTP
    /// </summary>
    public class GetEOIOTP : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            mCommonOutput op = new mCommonOutput();
            BrokerSFDCDataController objcon = new BrokerSFDCDataController();

            String module = context.Request["module"];

            // A missing or unrecognised module value falls to default and writes nothing, leaving
            // an empty text/plain response.
            switch (module)
            {
                case "send_otp" :
                    SendOTP(context);
                    break;
                case "submit_otp" :
                    ValidateOTP(context);
                    break;
                default: break;
            }
        }

        private void ValidateOTP(HttpContext context)
        {
            mCommonOutput op = new mCommonOutput();
            EOIController objcon = new EOIController();
            mEOI eoi= new mEOI();
            eoi.EmplId = context.Request["userid"];
            eoi.Mobile = context.Request["mobile"];
            eoi.OTPNo = context.Request["OTP"];

            // Success only means the call completed. Whether the OTP was accepted is carried by
            // the returned string.
            String result = objcon.ValidateOTP(eoi);
            op.data = result;
            op.status = Status.Success.ToString();
            op.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(op));
        }

        private void SendOTP(HttpContext context)
        {

            mCommonOutput op = new mCommonOutput();
            EOIController objcon = new EOIController();
            mEOI eoi = new mEOI();
            eoi.CountryCode = context.Request["countrycode"];
            eoi.EmplId = context.Request["userid"];
            eoi.Mobile = context.Request["mobile"];
            eoi.CpName = context.Request["cp_name"];
            eoi.ProjectName = context.Request["project_name"];

            // The controller's reply string is handed to the client unchanged as data.
            String result = objcon.SendOTP(eoi);
            op.data = result;
            op.status = Status.Success.ToString();
            op.statusCode = Convert.ToInt32(Status.Success);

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
