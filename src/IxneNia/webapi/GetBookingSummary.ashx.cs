/*
 * Produces a per-location summary for one contact and quarter, each location carrying a
 * per-project breakdown. GetBrokerBookingCancelSummary supplies the location rows. Then
 * GetBrokerBookingCancelSummaryDetail is called once per location for its detail rows. Unlike the
 * other handlers, this one serializes the bare list rather than an mCommonOutput wrapper.
 */
using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GetBookingCancelSummary
    /// </summary>
    public class GetBookingCancelSummary : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            String userid = context.Request["userid"];
            String quarter = context.Request["quarter"];
            Controller.Empanel.BrokerSFDCDataController objcon = new Controller.Empanel.BrokerSFDCDataController();
            DataSet ds = objcon.GetBrokerBookingCancelSummary(userid, quarter);

            // This list is itself the response body, so clients receive a JSON array with no
            // status fields.
            List<mBookingSummary> op = new List<mBookingSummary>();

            //loop for the data
            foreach (DataRow rw in ds.Tables[0].Rows)
            {
                // Every column is copied as a string via ToString. A DBNull therefore becomes an
                // empty string, and numbers such as NetBV keep the formatting ToString gives them.
                mBookingSummary b = new mBookingSummary();
                b.EmplID = rw["EmplID"].ToString();
                b.EmplContID = rw["EmplContID"].ToString();
                b.Location = rw["Location"].ToString();
                b.BookingCount = rw["BookingCount"].ToString();
                b.NetBV = rw["NetBV"].ToString();

                // get the detail data n insert
                DataSet dsd = objcon.GetBrokerBookingCancelSummaryDetail(userid, quarter, b.Location);
                foreach (DataRow rwd in dsd.Tables[0].Rows)
                {
                    mBookingSummaryDetail bd = new mBookingSummaryDetail();
                    bd.EmplID = rwd["EmplID"].ToString();
                    bd.SFDCProjectID = rwd["SFDCProjectID"].ToString();
                    bd.EmplContID = rwd["EmplContID"].ToString();
                    bd.ProjectName = rwd["ProjectName"].ToString();
                    bd.Location = rwd["Location"].ToString();
                    bd.BookingCount = rwd["BookingCount"].ToString();
                    bd.NetBV = rwd["NetBV"].ToString();

                    b.detail.Add(bd);
                }
                // An empty location, including one that was DBNull, is shown as the literal text
                // "NULL" in the output only, after its details are gathered.
                if (b.Location == "") b.Location = "NULL";
                op.Add(b);
            }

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
