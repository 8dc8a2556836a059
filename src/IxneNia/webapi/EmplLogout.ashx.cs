/*
 * Records a logout. The Logout form field holds JSON for an mEmplLogout, which is logged,
 * deserialized and handed to the controller's EmplLogout.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using System.Web;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for EmplLogout
    /// </summary>
    public class EmplLogout : IHttpHandler
    {
        EmpanelmentController objcon = new EmpanelmentController();
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            string logout = context.Request.Form["Logout"];

            WLog.WriteLog("logout = " + logout, "EmplLogout");
            mEmplLogout empl = Common.JSONDeSerialize<mEmplLogout>(logout);
            objcon.EmplLogout(empl);
            // The reply is a fixed plain-text string rather than an mCommonOutput, so callers get
            // no status from this endpoint.
            context.Response.Write("Hello World");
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
