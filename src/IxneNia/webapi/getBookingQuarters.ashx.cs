/*
 * Returns the booking quarters for the userid request value inside a Success mCommonOutput. The
 * data field holds the first result table mapped to mQuarter objects.
 */
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace IxneNia.webapi
{
    public class getBookingQuarters : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            mCommonOutput output = new mCommonOutput();
           
            BrokerSFDCDataController _conBroker = new BrokerSFDCDataController();

            string Userid = context.Request["userid"];

            // The second argument is always an empty string here; only Userid comes from the
            // request.
            DataSet ds = _conBroker.GetBrokerBookingQuarter(Userid,"");
            List<mQuarter> quarter = Common.ToObject<mQuarter>(ds.Tables[0]);
            output.data = quarter;
            // Status is set only after the lookup and mapping finish; if either throws, this
            // method writes no output.
            output.status = Model.Enums.Status.Success.ToString();
            output.statusCode = Convert.ToInt32(Model.Enums.Status.Success);
            context.Response.Write(Common.JSONSerialize(output));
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
