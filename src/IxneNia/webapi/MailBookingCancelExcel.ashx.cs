/*
 * Exports a broker's cancelled bookings to Excel and mails the file. For userid and fid, the
 * controller returns a DataSet: its first table gives the rows for the "CancelledBooking" sheet,
 * and the first row of its second table gives the Email, Name and FiscalYearName used with the
 * EXCELCLBOOKING template. The reply is always an OK mCommonOutput, whether or not mail was sent.
 */
using System;
using System.Web;
using System.Data;
using ClosedXML.Excel;
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using IxneNia.Controller.Master;
using IxneNia.Model;
using IxneNia.Model.Enums;
using IxneNia.Model.Master;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for MailBookingCancelExcel
    /// </summary>
    public class MailBookingCancelExcel : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            mCommonOutput mresponse = new mCommonOutput();
            MailTemplateController MailTcntrlobj = new MailTemplateController();
            BrokerSFDCDataController objcontr = new BrokerSFDCDataController();
            string userId = context.Request["userid"];
            string fid = context.Request["fid"];
            DataSet ds = objcontr.GetBrokerBookingCancelExcel(userId, fid);
            string pathToExport = context.Server.MapPath("~/data/Excel/");
            // Both the workbook and the mail are skipped when there are no rows to export or when
            // the template lookup returns null.
            if (ds.Tables[0].Rows.Count > 0)
            {
                mMailTemplate mobjTmplt = MailTcntrlobj.GetMailTempleteByCode("EXCELCLBOOKING");
                if (mobjTmplt != null)
                {
                    using (XLWorkbook wb = new XLWorkbook())
                    {
                        wb.Worksheets.Add(ds.Tables[0], "CancelledBooking");
                        // GetFileName keeps only the last path segment of userid, so the file
                        // stays in the export folder. The timestamp runs to ten-thousandths of a
                        // second, which keeps file names from repeated requests apart.
                        pathToExport = pathToExport + "CancelledBooking_" + System.IO.Path.GetFileName(userId) + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmssffff") + ".xlsx";
                        wb.SaveAs(pathToExport);
                        // With an empty second table, the file is still saved but no mail is sent.
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            DataRow dr = ds.Tables[1].Rows[0];
                            string toemail = dr["Email"].ToString();
                            EmailService objEmail = new EmailService();
                            string Subject = mobjTmplt.Subject;
                            string Body = mobjTmplt.Body;

                            // Placeholders are plain text replacements: ##FiscalYear## becomes
                            // "FY" plus the stored name, so "1234-5678" gives "FY1234-5678".
                            // ##ToName## is replaced only in the body.
                            Subject = Subject.Replace("##FiscalYear##", "FY" + dr["FiscalYearName"].ToString());
                            Body = Body.Replace("##FiscalYear##", "FY" + dr["FiscalYearName"].ToString());
                            Body = Body.Replace("##ToName##", dr["Name"].ToString());
                            objEmail.properties.MailSubject = Subject;
                            objEmail.properties.MailBody = Body;
                            objEmail.properties.AddToEmail(toemail);
                            objEmail.properties.AddAttachment(pathToExport);
                            objEmail.SendMail();

                        }
                    }
                }

            }

            mresponse.status = Status.OK.ToString();
            mresponse.statusCode = Convert.ToInt32(Status.OK);
            context.Response.Write(Common.JSONSerialize(mresponse));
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
