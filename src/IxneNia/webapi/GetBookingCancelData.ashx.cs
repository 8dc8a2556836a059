/*
 * Returns the rows that GetBrokerBookingCancelData yields for a contact, quarter and SFDC project
 * ID, mapped to mBrokerBookingMoblie objects. The three request values are passed through
 * unchanged. The resulting list goes out as data in a Success mCommonOutput.
 */
using IxneNia.Controller.Empanel;
using System;
using System.Collections.Generic;
using System.Web;

using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Enums;
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GetBookingCancelData
    /// </summary>
    public class GetBookingCancelData : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            mCommonOutput op = new mCommonOutput();
            BrokerSFDCDataController objcon = new BrokerSFDCDataController();
            String userid = context.Request["userid"];
            String quarter = context.Request["quarter"];
            String projectid = context.Request["sfdcprojectid"];

            WLog.WriteLog("quarter = '" + quarter + "', ProjectID = '" + projectid + "'", "GetBookingData");
            DataSet ds = objcon.GetBrokerBookingCancelData(userid, quarter, projectid);

            // Only the first table of the DataSet is read. An empty table gives an empty list,
            // which is still reported as Success.
            List<mBrokerBookingMoblie> list = Common.ToObject<mBrokerBookingMoblie>(ds.Tables[0]);

            op.data = list;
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
