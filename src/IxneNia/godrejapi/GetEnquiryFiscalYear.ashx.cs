/*
 * Builds a two-level list of fiscal years, each holding its quarters, for one user and writes it
 * as JSON in an mCommonOutput Success envelope. GetBrokerEnquiryFiscalYear supplies the years.
 * Then one GetBrokerEnquiryQuarter call per year fills that year's Quarters, so a user with three
 * fiscal years causes four controller calls in a single request.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using IxneNia.Model.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GetEnquiryFiscalYear
    /// </summary>
    public class GetEnquiryFiscalYear : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            mCommonOutput output = new mCommonOutput();
            BrokerSFDCDataController brokerSFDCDataController = new BrokerSFDCDataController();

            string userid = context.Request["userid"];
            DataSet ds = brokerSFDCDataController.GetBrokerEnquiryFiscalYear(userid);

           List<mFiscalYear> fiscalyear = Common.ToObject<mFiscalYear>(ds.Tables[0]);
           // The loop changes the objects already held in the list, so output.data below carries
           // the quarters without the list being rebuilt.
           foreach (mFiscalYear fy in fiscalyear)
           {
                DataSet dsquarter = brokerSFDCDataController.GetBrokerEnquiryQuarter(userid, fy.FiscalYearID);
                fy.Quarters = Common.ToObject<mQuarter>(dsquarter.Tables[0]);
           }

            output.data = fiscalyear;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));

        }

        /// <summary>
        /// Because this returns false, each request gets a fresh handler instance.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
