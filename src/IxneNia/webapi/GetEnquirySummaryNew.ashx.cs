/*
 * Returns a broker's enquiry summary for a quarter as a JSON array, using the userid and quarter
 * values from the request. Each summary row becomes one entry, and that entry is filled with the
 * detail rows for its location. The summary query runs once, and the detail query runs once per
 * summary row, so the number of database calls grows with the number of locations.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace IxneNia.webapi
{
    public class GetEnquirySummaryNew : IHttpHandler
    {
        
        public void ProcessRequest(HttpContext context)
        {

            context.Response.ContentType = "text/plain";

            var objCon = new BrokerSFDCDataController();

            string userId = context.Request["userid"];
            string quarter = context.Request["quarter"];

            WLog.WriteLog("quarter = '" + quarter + "'", "GetEnquiryData");

            DataSet dsEnquiry = objCon.GetBrokerEnquirySummary(userId, quarter);

            List<mBrokerEnquirySummary> lstEnquiry = new List<mBrokerEnquirySummary>();
        
            // Only the first table of the summary result is read, and the same holds for each
            // detail result below.
            foreach (DataRow row in dsEnquiry.Tables[0].Rows)
            {
                mBrokerEnquirySummary enquiry = new mBrokerEnquirySummary();               
          
                enquiry.EmplID = row["EmplID"].ToString();
                enquiry.EmplContID = row["EmplContID"].ToString();
                enquiry.Location= row["Location"].ToString();
                enquiry.EnquiryCount = row["EnquiryCount"].ToString();

                // The detail lookup uses the location exactly as read from the row. This happens
                // before an empty value is replaced with "NULL" further down, so an empty location
                // is queried as "".
                DataSet dsEnquiryDetail = objCon.GetBrokerEnquirySummaryDetail(userId, quarter, enquiry.Location);


                foreach (DataRow detailrow in dsEnquiryDetail.Tables[0].Rows)
                {
                    mBrokerEnquirySummaryDetail enquirydetail = new mBrokerEnquirySummaryDetail();

                    enquirydetail.EmplID = detailrow["EmplID"].ToString();
                    enquirydetail.SFDCProjectID = detailrow["SFDCProjectID"].ToString();
                    enquirydetail.EmplContID = detailrow["EmplContID"].ToString();
                   
                    enquirydetail.ProjectName = detailrow["ProjectName"].ToString();
                    enquirydetail.Location = detailrow["Location"].ToString();
                    enquirydetail.EnquiryCount = detailrow["EnquiryCount"].ToString();

                    enquiry.detail.Add(enquirydetail);
                }


                // The replacement runs after the details are attached, so only the summary entry's
                // Location shows "NULL". Its detail entries keep the Location values from their
                // own rows.
                if (enquiry.Location == "")
                    enquiry.Location = "NULL";

                lstEnquiry.Add(enquiry);

            }
            context.Response.Write(Common.JSONSerialize(lstEnquiry));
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
