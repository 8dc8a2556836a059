/*
 * Reads an empanelment record as JSON from the "empl" request value, logs the raw text and
 * deserializes it. It hands the record to the empanelment controller and writes back the
 * controller's mCommonOutput as JSON.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using System.Web;
using System.Web.Script.Serialization;

namespace IxneNia.webapi
{
    public class InsertEmpanelment : IHttpHandler
    {
        EmpanelmentController objcon = new EmpanelmentController();

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string JSON = context.Request["empl"];

            WLog.WriteLog("jsonempl=" + JSON, "InsertEmpanelment");
            mEmpanelment obj = Common.JSONDeSerialize<mEmpanelment>(JSON);

            context.Response.Write(Common.JSONSerialize(InsertEmpl(obj)));

        }

        /// <summary>
        /// Status and code come entirely from the controller's result; this method sets neither,
        /// unlike the last-accessed handler.
        /// </summary>
        private mCommonOutput InsertEmpl(mEmpanelment empl)
        {

            mCommonOutput obj = objcon.InsertEmpanelment(empl);

            return obj;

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
