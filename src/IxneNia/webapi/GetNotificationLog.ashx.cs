/*
 * Looks up the notification log for the devicelogid request value through the notification
 * controller. It maps the first result table to mNotificationLog objects and writes them as a
 * plain JSON array with no status wrapper.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Script.Serialization;

namespace IxneNia.webapi
{
    public class GetNotificationLog : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            string devicelogid = context.Request["devicelogid"];

            List<mNotificationLog> lstnotification = new List<mNotificationLog>();
            NotificationController objCon = new NotificationController();

            // devicelogid is passed on as the raw request string, without being parsed or checked
            // here.
            DataSet ds = objCon.GetNotificationLog(devicelogid);
            lstnotification = Common.ToObject<mNotificationLog>(ds.Tables[0]);

            context.Response.Write(Common.JSONSerialize(lstnotification));
           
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
