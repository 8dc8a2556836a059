/*
 * Saves uploaded files to disk from a JSON form field. Files holds an array of objects, each with
 * a name and base64 content. Each object is decoded and written under the application base
 * directory plus the AttachmentPhysicalPath setting. Any failure stops the loop and reports the
 * exception message, and files already written stay in place.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.IO;

using IxneNia.CommonUtility;
using IxneNia.Model;
using IxneNia.Model.Enums;
using IxneNia.Controller.Empanel;
using System.Configuration;
using System.Web.Script.Serialization;

namespace IxneNia.webapi
{
    /// <summary>
    /// Summary description for GenericFileUpload
    /// </summary>
    public class GenericFileUpload : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            EmpanelmentController objcon = new EmpanelmentController();
            context.Response.ContentType = "text/plain";
            String jsonstring = context.Request.Form["Files"];
            mCommonOutput op = new mCommonOutput();
            try
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                // Raising MaxJsonLength to Int32.MaxValue lets large base64 payloads through,
                // which the serializer's default limit would reject.
                js.MaxJsonLength = Int32.MaxValue;
                List<UFile> files = js.Deserialize<List<UFile>>(jsonstring);
                string uploadPath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationManager.AppSettings["AttachmentPhysicalPath"];

                foreach (UFile f in files)
                {

                    // Path.GetFileName keeps only the last path segment, so "a/b/report.pdf" is
                    // saved as "report.pdf". Quotes and surrounding whitespace are stripped from
                    // the base64 text before decoding. An existing file with the same name is
                    // overwritten.
                    File.WriteAllBytes(uploadPath + Path.GetFileName(f.file_name), Convert.FromBase64String(f.file_base64_encoded.Replace("\"","").Trim()));
                }
                op.status = Status.Success.ToString();
                op.statusCode = Convert.ToInt32(Status.Success);
            }
            catch (Exception ex)
            {
                // On error the exception message goes into status rather than msg, and statusCode
                // is ServerError.
                op.status = ex.Message;
                op.statusCode = Convert.ToInt32(Status.ServerError);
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

    /// <summary>
    /// Shape of one element of the Files JSON array. The property names must match the JSON keys
    /// for JavaScriptSerializer to fill them.
    /// </summary>
    public class UFile
    {
        public string file_base64_encoded { set; get; }

        public String file_name { set; get; }
    }
}
