/*
 * Builds a nested list of fiscal years for one contact, each carrying its quarters. The years come
 * from GetBrokerBookingFiscalYear. Then one GetBrokerBookingQuarter call per year fills that
 * year's Quarters, so 3 years cost 4 controller queries. The whole tree is returned as data in a
 * Success mCommonOutput.
 */
using System;
using System.Collections.Generic;
using System.Web;

using IxneNia.Controller.Empanel;
using System.Data;
using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Enums;
using IxneNia.Model.Empanel;

using IxneNia.Model.Master;
using IxneNia.Controller.Master;


namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GetBookingFiscalYear
    /// </summary>
    public class GetBookingFiscalYear : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            mCommonOutput op = new mCommonOutput();
            BrokerSFDCDataController objcon = new BrokerSFDCDataController();
            String userid = context.Request["userid"];
            DataSet ds = objcon.GetBrokerBookingFiscalYear(userid);

            List<mFiscalYear> list = Common.ToObject<mFiscalYear>(ds.Tables[0]);

            foreach (mFiscalYear fiscalYear in list)
            {
                // Quarters are fetched by both userid and the year's FiscalYearID, so each year
                // holds only the quarters returned for that pairing.
                DataSet dsQuarters = objcon.GetBrokerBookingQuarter(userid, fiscalYear.FiscalYearID);
                fiscalYear.Quarters = Common.ToObject<mQuarter>(dsQuarters.Tables[0]);
            }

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
