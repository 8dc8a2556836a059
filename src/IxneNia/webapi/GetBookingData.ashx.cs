/*
 * Returns a contact's booking rows for a quarter and SFDC project name, mapped to
 * mBrokerBookingMoblie objects. The result is returned as data in a Success mCommonOutput.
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
    /// Summary description for GetBookingData
    /// </summary>
    public class GetBookingData : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            mCommonOutput op = new mCommonOutput();
            BrokerSFDCDataController objcon = new BrokerSFDCDataController();
            // get all mandatory parameters
            String userid = context.Request["userid"];
            String quarter = context.Request["quarter"];
            String projectname = context.Request["sfdcprojectname"];

            // get filtered records

            WLog.WriteLog("quarter = '" + quarter + "', ProjectName = '" + projectname + "'", "GetBookingData");
            // The project filter here is the SFDC project name, whereas GetBookingCancelData
            // filters by sfdcprojectid. The request values reach the controller as given,
            // including null when absent.
            DataSet ds = objcon.GetBrokerBookingData(userid, quarter, projectname);

            // Only ds.Tables[0] is mapped. Any further tables in the DataSet are ignored.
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
