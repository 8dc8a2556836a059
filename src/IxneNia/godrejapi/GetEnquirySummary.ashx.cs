/*
 * Returns per-location enquiry counts for one user and quarter, each with a per-project breakdown.
 * GetBrokerEnquirySummary gives the outer rows. For every outer row, GetBrokerEnquirySummaryDetail
 * is called with that row's Location to fill its detail list. The result is written as a bare JSON
 * array, not inside an mCommonOutput envelope.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GetEnquirySummary
    /// </summary>
    public class GetEnquirySummary : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            BrokerSFDCDataController brokerSFDCDataController = new BrokerSFDCDataController();
           
            string userid = context.Request["userid"];
            string quarter = context.Request["quarter"];

            WLog.WriteLog("quarter = '" + quarter + "'", "GetEnquiryData");

            DataSet ds = brokerSFDCDataController.GetBrokerEnquirySummary(userid, quarter);

            List<mBrokerEnquirySummary> enquirySummaries = new List<mBrokerEnquirySummary>();

            // Columns are read by name with ToString, so a DBNull cell becomes an empty string
            // instead of throwing.
            foreach (DataRow drow in ds.Tables[0].Rows)
            {
                mBrokerEnquirySummary enquirySummary = new mBrokerEnquirySummary();
                enquirySummary.EmplID = drow["EmplID"].ToString();
                enquirySummary.EmplContID = drow["EmplContID"].ToString();
                enquirySummary.Location = drow["Location"].ToString();
                enquirySummary.EnquiryCount = drow["EnquiryCount"].ToString();

                // The detail lookup uses the Location exactly as read from the row, before the
                // blank-to-"NULL" rewrite below, so a blank location is queried with an empty
                // string.
                DataSet dd = brokerSFDCDataController.GetBrokerEnquirySummaryDetail(userid, quarter, enquirySummary.Location);

                foreach (DataRow dtrow in dd.Tables[0].Rows)
                {
                    mBrokerEnquirySummaryDetail enquirySummaryDetail = new mBrokerEnquirySummaryDetail();
                    enquirySummaryDetail.EmplID = dtrow["EmplID"].ToString();
                    enquirySummaryDetail.EmplContID = dtrow["EmplContID"].ToString();
                    enquirySummaryDetail.ProjectName = dtrow["ProjectName"].ToString();
                    enquirySummaryDetail.Location = dtrow["Location"].ToString();
                    enquirySummaryDetail.EnquiryCount = dtrow["EnquiryCount"].ToString();

                    enquirySummary.detail.Add(enquirySummaryDetail);
                }

                // This runs only after the detail lookup. For example, a row whose Location cell
                // is DBNull reads as "", fetches its details for "", and is then reported with
                // Location "NULL".
                if(enquirySummary.Location == "")
                {
                    enquirySummary.Location = "NULL";
                }

                enquirySummaries.Add(enquirySummary);
            }

            // The list is serialized directly, so callers get an array without the status and
            // statusCode fields that the sibling handlers send.
            context.Response.Write(Common.JSONSerialize(enquirySummaries));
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
