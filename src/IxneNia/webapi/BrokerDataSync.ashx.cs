/*
 * Refreshes the locally stored booking and enquiry records of empanelled contacts from a partner
 * web service. A request carrying userid refreshes just that contact. Without it, each contact
 * returned by GetAllApproved is refreshed in turn. For each contact, UpdateData reads the
 * contact's PAN and fetches bookings and then enquiries as JSON lists. For each list it deletes
 * the stored rows for that empanelment and contact and re-inserts the fetched ones. The handler
 * answers with a serialized mCommonOutput, which carries the message of the last caught failure,
 * if any.
 */
using IxneNia.Controller.Empanel;
using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using IxneNia.Model.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Security;

using System.Data;
using Newtonsoft.Json;
using System.Security.Cryptography;


namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for BrokerDataSync
    /// </summary>
    public class BrokerDataSync : IHttpHandler
    {
        /// <summary>
        /// Both controllers are used by ProcessRequest and UpdateData. Because IsReusable returns
        /// false, ASP.NET builds a new handler for each request, so these fields are never shared
        /// between requests.
        /// </summary>
        EmpanelmentController objEmpCon = new EmpanelmentController();
        BrokerSFDCDataController objCon = new BrokerSFDCDataController();

        
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            mCommonOutput op = new mCommonOutput();
            try
            {
                if (context.Request["userid"] != null)
                {
                    WLog.WriteLog("context.Request[userid] = " + context.Request["userid"], "BrokerDataSync");
                    UpdateData(context.Request["userid"]);
                }
                else
                {
                    // get all approved and loop through
                    DataSet ds = objEmpCon.GetAllApproved();
                    // A failure for one contact is caught inside the loop, so the remaining
                    // contacts are still synced. Each failure overwrites op, so only the last
                    // error's message is reported.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        WLog.WriteLog("row[EmplContID] = " + row["EmplContID"].ToString(), "BrokerDataSync");
                        try
                        {
                            UpdateData(row["EmplContID"].ToString());
                        }
                        catch (Exception ex)
                        {
                            op.status = Status.ServerError.ToString();
                            op.statusCode = Convert.ToInt32(Status.ServerError);
                            op.msg = ex.Message;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                op.status = Status.ServerError.ToString();
                op.statusCode = Convert.ToInt32(Status.ServerError);
                op.msg = ex.Message;
            }
            context.Response.Write(Common.JSONSerialize(op));
        }

        public void UpdateData(string EmplContID)
        {
            // The contact's Pan_No keys both partner queries, and its EmpanelmentID scopes the
            // deletes and is stamped on every inserted row.
            mEmpanelmentContact empl = objEmpCon.GetEmpanelmentContactDetails(EmplContID);

            //Booking
            string url = System.Configuration.ConfigurationManager.AppSettings["PartnerAPIURL"] + "getViewBookings?pancrd=" + empl.Pan_No;
            WebRequest request = WebRequest.Create(url);
            // GetResponse throws on an HTTP error status, which ends this refresh before any
            // stored bookings are deleted.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            String data;

            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                data = sr.ReadToEnd();
            }
            List<mBrokerBookingSFDC> list_booking = Common.JSONDeSerialize<List<mBrokerBookingSFDC>>(data);

            // Deletion runs only after the bookings have been fetched and parsed, and it replaces
            // them wholesale. For example, a contact with 3 stored rows and 2 fetched rows ends
            // with exactly those 2.
            objCon.DeleteBrokerBooking(empl.EmpanelmentID, EmplContID);

            int count = 0;
            foreach (mBrokerBookingSFDC row in list_booking)
            {
                count++;
                // Each partner row is converted to the local model and given this contact's IDs
                // before insertion.
                mBrokerBooking b = row.ToBrokerBooking();
                b.EmplContID = EmplContID;
                b.EmplID = empl.EmpanelmentID;
                objCon.AddBrokerBooking(b);
            }

            // BROKER ENQUIRY
            url = System.Configuration.ConfigurationManager.AppSettings["PartnerAPIURL"] + "getViewEnquirys?pancrd=" + empl.Pan_No;
            request = WebRequest.Create(url);
            response = (HttpWebResponse)request.GetResponse();

            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                data = sr.ReadToEnd();
            }
            List<mBrokerEnquirySFDC> list_enquiry = Common.JSONDeSerialize<List<mBrokerEnquirySFDC>>(data);

            // Enquiries use the same replace step. If the enquiry fetch fails, the bookings are
            // already refreshed while the enquiries keep their old rows.
            objCon.DeleteBrokerEnquiry(empl.EmpanelmentID, EmplContID);

            foreach (mBrokerEnquirySFDC row in list_enquiry)
            {
                mBrokerEnquiry b = row.ToBrokerEnquiry();
                b.EmplContID = EmplContID;
                b.EmplID = empl.EmpanelmentID;
                objCon.AddBrokerEnquiry(b);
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
