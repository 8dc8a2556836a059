/*
 * Records tracking data chosen by the flag request value. "project" stores user, JSON data,
 * identifier, module and region through ProjectTracker. "notification" stores user, JSON data,
 * identifier and notification id through NotificationTracker. Each answers with an OK
 * mCommonOutput whose data is "success".
 */
using System;
using System.Web;
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Enums;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for TrackerAPI
    /// </summary>
    public class TrackerAPI : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            switch (context.Request["flag"])
            {
                case "project": pushProjectTracker(context); break;
                case "notification": pushNotificationTracker(context); break;
                // A missing or unknown flag writes nothing, leaving an empty text/plain reply.
                default: break;
            }
        }

        private void pushNotificationTracker(HttpContext context)
        {
            mCommonOutput mresponse = new mCommonOutput();
            TrackerController objCon = new TrackerController();
            mTracker mobj = new mTracker();
            mobj.UserName = context.Request["username"];
            // jsondata is stored as raw text and is not parsed here.
            mobj.JsonData= context.Request["jsondata"];
            mobj.Identifier = context.Request["identifier"];
            mobj.NotificationId = context.Request["notificationId"];
            // The reply reports success once this call returns. Any exception from it propagates,
            // and no JSON is written.
            objCon.NotificationTracker(mobj);
            mresponse.data = "success";
            mresponse.status = Status.OK.ToString();
            mresponse.statusCode = Convert.ToInt32(Status.OK);
            context.Response.Write(Common.JSONSerialize(mresponse));
        }

        private void pushProjectTracker(HttpContext context)
        {
            mCommonOutput mresponse = new mCommonOutput();
            TrackerController objCon = new TrackerController();
            mTracker mobj = new mTracker();
            mobj.UserName = context.Request["username"];
            mobj.JsonData = context.Request["jsondata"];
            mobj.Identifier = context.Request["identifier"];
            mobj.Module = context.Request["module"];
            // Request values are passed as given, so an absent parameter becomes null on the
            // model.
            mobj.Region = context.Request["region"];
            objCon.ProjectTracker(mobj);
            mresponse.data = "success";
            mresponse.status = Status.OK.ToString();
            mresponse.statusCode = Convert.ToInt32(Status.OK);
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
