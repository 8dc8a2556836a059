/*
 * Returns a user's enquiry quarters as JSON, mapped from the first result table into mQuarter
 * objects and wrapped in an mCommonOutput envelope marked Success.
 */
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using IxneNia.Model.Enums;
using IxneNia.Model;
using IxneNia.CommonUtility;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for getEnquiryQuarters
    /// </summary>
    public class getEnquiryQuarters : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            mCommonOutput output = new mCommonOutput();
            BrokerSFDCDataController brokerSFDCDataController = new BrokerSFDCDataController();

            string userid = context.Request["userid"];
            // The fiscal-year argument is empty here, whereas GetEnquiryFiscalYear passes one
            // FiscalYearID per year. The controller decides what the empty value selects.
            DataSet ds = brokerSFDCDataController.GetBrokerEnquiryQuarter(userid,"");

            List<mQuarter> quarters = Common.ToObject<mQuarter>(ds.Tables[0]);

            output.data = quarters;
            output.status = Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Status.Success);
            context.Response.Write(Common.JSONSerialize(output));

        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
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
