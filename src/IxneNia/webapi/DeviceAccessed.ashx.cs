/*
 * Takes a JSON device-log record from the "Device" request value, logs the raw text and
 * deserializes it. It then passes the record to the empanelment controller to record a
 * last-accessed update and writes back a JSON status result.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using System;
using System.Web;

namespace IxneNia.webapi
{
    public class DeviceAccessed : IHttpHandler
    {
        EmpanelmentController objcon = new EmpanelmentController();
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            string JSON = context.Request["Device"];

            WLog.WriteLog("jsonempl=" + JSON, "Last Accessed");

            mEmplContDeviceLog empl = Common.JSONDeSerialize<mEmplContDeviceLog>(JSON);

            context.Response.Write(Common.JSONSerialize(UpdateLastAccessed(empl)));

        }

        /// <summary>
        /// Success status and code are set before the controller is called and are not changed
        /// afterwards, so any output this method returns reports Success.
        /// </summary>
        private mCommonOutput UpdateLastAccessed(mEmplContDeviceLog empl)
        {
            mCommonOutput output = new mCommonOutput();
            output.status = Model.Enums.Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Model.Enums.Status.Success);

            objcon.UpdateLastAccessed(empl);

            return output;
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler for each request, so the objcon field
        /// is never shared between requests.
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
