/*
 * Stores an EmplCont device entry. The posted Device JSON becomes an mEmplContDeviceLog, each
 * field is logged, and the controller inserts or updates it. The object is echoed back as JSON,
 * carrying the EmplContDeviceLogID from the result's first row when there is one.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using IxneNia.CommonUtility;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for SaveEmplContDeviceLog
    /// </summary>
    public class SaveEmplContDeviceLog : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            EmpanelmentController objcon = new EmpanelmentController();
            try
            {
                string Device = context.Request.Form["Device"];

                WLog.WriteLog("Device = " + Device, "SaveEmplContDeviceLog");
                mEmplContDeviceLog mobj = Common.JSONDeSerialize<mEmplContDeviceLog>(Device);
                WLog.WriteLog("mobj.DeviceToken = " + mobj.DeviceToken, "SaveEmplContDeviceLog");
                WLog.WriteLog("mobj.EmplContDeviceLogID = " + mobj.EmplContDeviceLogID, "SaveEmplContDeviceLog");
                WLog.WriteLog("mobj.EmplContID = " + mobj.EmplContID, "SaveEmplContDeviceLog");
                WLog.WriteLog("mobj.MobilePlatform = " + mobj.MobilePlatform, "SaveEmplContDeviceLog");
                DataSet ds = objcon.InsertUpdateEmplContDeviceLog(mobj);
                WLog.WriteLog("ds.Tables[0].Rows.Count " + ds.Tables[0].Rows.Count, "SaveEmplContDeviceLog");
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Without a returned row, the ID the client sent is echoed unchanged.
                    mobj.EmplContDeviceLogID = ds.Tables[0].Rows[0]["EmplContDeviceLogID"].ToString();
                }
                context.Response.Write(Common.JSONSerialize(mobj));
            }
            catch (Exception ex)
            {
                // Any failure in the block is logged with its full text. Write(null) adds nothing,
                // so the caller gets an empty body.
                WLog.WriteLog("error:" + ex.ToString(), "SaveEmplContDeviceLog");
                context.Response.Write(null);
            }
            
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
