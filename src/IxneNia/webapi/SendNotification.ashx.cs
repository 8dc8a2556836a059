/*
 * Sends pending notifications on request. The first table from GetNotificationReady is passed to
 * SendNotification with "0", and the returned count is written back as text.
 */
using System.Web;
using IxneNia.Controller.Empanel;
using System.Data;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for SendNotification
    /// </summary>
    public class SendNotification : IHttpHandler
    {
        /// <summary>
        /// IsReusable is false, so each request gets a new handler and its own controller.
        /// </summary>
        NotificationController objCon = new NotificationController();
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            DataSet ds=objCon.GetNotificationReady();
            string count = objCon.SendNotification(ds.Tables[0], "0");
            context.Response.Write(count+" Notification Send Successfully");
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
