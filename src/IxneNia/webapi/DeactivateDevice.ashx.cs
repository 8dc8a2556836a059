/*
 * Marks a device record inactive. The Device request value is logged, deserialized from JSON into
 * an mEmplContDeviceLog, and passed to the controller's SetActiveNo. The reply is a serialized
 * Success result.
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

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for DeactivateDevice
    /// </summary>
    public class DeactivateDevice : IHttpHandler
    {
        EmpanelmentController objcon = new EmpanelmentController();
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            String device = context.Request["Device"];

            WLog.WriteLog("jsonempl=" + device, "Device Status");
            mEmplContDeviceLog data = Common.JSONDeSerialize<mEmplContDeviceLog>(device);

            context.Response.Write(Common.JSONSerialize(SetActiveNo(data)));
        }

        /// <summary>
        /// Success is set before the controller call and nothing it does changes the result. An
        /// exception from the controller propagates out of the handler rather than becoming a
        /// status.
        /// </summary>
        private mCommonOutput SetActiveNo(mEmplContDeviceLog empl)
        {
            mCommonOutput op = new mCommonOutput();

            op.status = Status.Success.ToString();
            op.statusCode = Convert.ToInt32(Status.Success);

            objcon.SetActiveNo(empl);
            return op;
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
