/*
 * Serves invoice data to the client from a JSON request parameter "data", dispatching on its
 * "module" field. For "invoice_details" it reads a two-table DataSet of projects and invoice rows
 * and nests each project's invoices under it. For "split_download" it gathers the attachments of
 * every listed invoice, writes each decoded body to a temporary pdf, zips those files and returns
 * the zip name. Each branch fills the shared output object "o", and ProcessRequest then stamps it
 * as success and writes it as JSON.
 */
using System;
using System.Web;
using IxneNia.CommonUtility;
using IxneNia.Controller.Empanel;
using System.Collections.Generic;
using System.Data;
using System.Web.Hosting;
using System.Web.Script.Serialization;
using System.IO;
using System.IO.Compression;
using IxneNia.Model;
using IxneNia.Model.Empanel;
using System.Linq;
using Newtonsoft.Json;

namespace IxneNia.webapi
{
    public class GetInvoiceDownload : IHttpHandler
    {
        /// <summary>
        /// Parsed request read through dynamic access ("module", "data", "userid", "region"); it is
        /// set by ProcessRequest before either branch runs. IsReusable is false, so these
        /// per-request fields are not shared between requests.
        /// </summary>
        private dynamic result;
        private mCommonOutput o = new mCommonOutput();
        private InvoiceController objCon = new InvoiceController();
        public string _downloadUrl = "";
        public mInvoices obj = new mInvoices();

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            result = Newtonsoft.Json.Linq.JObject.Parse(context.Request["data"]);

            switch ((string)result.module)
            {
                case "invoice_details":

                    WLog.WriteLog("inside invoice_details module'", "GetInvoiceDownload");
                    GetInvoiceDetails(context);
                    break;

                case "split_download":
                    DownloadInvoices(context);
                    break;
            }

            // Success is set after either branch, and also when "module" matches neither case, in
            // which case "o.data" stays unset.
            o.status = Model.Enums.Status.Success.ToString();
            o.statusCode = Convert.ToInt32(Model.Enums.Status.Success);
            context.Response.Write(Common.JSONSerialize(o));

        }

        /// <summary>
        /// Builds a zip of the attachments of the selected invoices.
        /// </summary>
        /// <param name="context"></param>
        private void DownloadInvoices(HttpContext context)
        {


            // "data" is expected to be a JSON array of invoices; its JSON text is deserialized
            // again into the nested invoice type.
            string json = Convert.ToString(result.data);

            JavaScriptSerializer jss = new JavaScriptSerializer();

            List<mProjectInvoices> invoices = jss.Deserialize<List<mProjectInvoices>>(json);


            // One model instance is reused, and InvoiceId and EmplId are overwritten before each
            // query, so the attachments of all invoices end up in one flat list.
            mInvoices objModel = new mInvoices();

            List<mAttachmentList> attachments = new List<mAttachmentList>();

            foreach (var item in invoices)
            {
                objModel.InvoiceId = item.ID.ToString();
                objModel.EmplId = result.userid;
                var att = Common.ToObject<mAttachmentList>(objCon.GetAttachmentByInvoices(objModel).Tables[0]);
                foreach (mAttachmentList item1 in att)
                {
                    attachments.Add(item1);
                }
            }
            // A 1-based "(n)" suffix keeps names distinct across invoices, because both the temp
            // path and the zip entry name come from FILENAME; two attachments named "INV" become
            // "INV(1)" and "INV(2)".
            for (int i = 0; i <= attachments.Count() - 1; i++)
            {
                var num = string.Format("{0}{1}{2}", "(", (i + 1).ToString(), ")");
                attachments[i].FILENAME = attachments[i].FILENAME + num;
            }
            // With no attachments, no files or zip are created and the client gets the marker
            // "no_files".
            if (attachments.Count != 0)
            {
                List<string> files = GenerateFiles(attachments);

                string FileName = CreateZipFile(files);


                // _downloadUrl is empty unless a caller assigns it, so by default only the zip
                // file name is returned.
                o.data = _downloadUrl + FileName;
            }
            else
            {
                o.data = "no_files";
            }

        }

        /// <summary>
        /// Loads the projects of the region with their invoices.
        /// </summary>
        /// <param name="context"></param>
        public void GetInvoiceDetails(HttpContext context)
        {
            obj.Region = result.region;


            obj.EmplId = result.userid;

            DataSet ds = objCon.GetProjectInvoiceLineLevel(obj);

            List<mProjects> projects = Common.ToObject<mProjects>(ds.Tables[0]);
            List<mProjectInvoices> lst_Invoices = Common.ToObject<mProjectInvoices>(ds.Tables[1]);

            foreach (var project in projects)
            {

                // Invoices are matched to projects by exact Project string; a project with no
                // match gets an empty list, and invoices matching no project are left out of the
                // output.
                var projectInvoices = lst_Invoices.Where(inv => inv.Project == project.Project);

                project.SetInvoices(projectInvoices.ToList());

            }

            o.data = projects;

        }



        /// <summary>
        /// Create ZIP files
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        public string CreateZipFile(IEnumerable<string> files)
        {
            // The name comes from the local time down to the second, so two calls within the same
            // second produce the same name.
            string strFileName = "Invoices_" + DateTime.Now.ToString("yyyyMMddhmmss") + ".zip";
            string pathToZip = HostingEnvironment.MapPath("/data/invoices/zip_files/" + strFileName);
            ZipArchive archive = ZipFile.Open(pathToZip, ZipArchiveMode.Create);
            foreach (var item in files)
            {
                // Entries sit flat at the archive root, each named by the temp file's name.
                archive.CreateEntryFromFile(item, Path.GetFileName(item), CompressionLevel.Optimal);
            }
            // Disposing the archive writes its central directory; the zip is not complete until
            // this runs.
            archive.Dispose();
            return strFileName;
        }



        #region File Manipulation
        private void DeleteFile(string filepath)
        {
            File.Delete(filepath);
        }
        #endregion
        public List<string> GenerateFiles(List<mAttachmentList> attachLst)
        {
            List<string> lstFile = new List<string>();
            foreach (var item in attachLst)
            {

                // The ".pdf" extension is added whatever the decoded bytes contain.
                string pathToSave = HostingEnvironment.MapPath("/data/invoices/temp_files/" + item.FILENAME + ".pdf");
                // Clears any file left at this path by an earlier request before it is rewritten.
                DeleteFile(pathToSave);

                // AttachmentBody must be base64; the decoded bytes are written unchanged.
                byte[] dt = Convert.FromBase64String(item.AttachmentBody);

                FileStream fs = new FileStream(pathToSave, FileMode.Create);
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(dt, 0, dt.Length);
                // Closing the writer also closes the underlying FileStream, which releases the
                // file before it is zipped.
                w.Close();
                lstFile.Add(pathToSave);
            }
            return lstFile;
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        #region classes
        public class mRegions
        {
            public string SFDC_Region
            {
                get;
                set;
            }
        }
        public class mAttachmentList
        {
            public string SFDC_PropStrengthPrimaryApplicantNameC { get; set; }
            public string SFDC_cip_tower { get; set; }
            public string SFDC_Wing_Block { get; set; }
            public string SFDC_house_unit { get; set; }
            public string AttachmentBody { get; set; }
            public string FILENAME { get; set; }
        }
        public class mProjects
        {
            public string Project { get; set; }
            public string Location { get; set; }
            public string EmplID { get; set; }
            public string EmplContID { get; set; }
            public string ProjectID { get; set; }
            public List<mProjectInvoices> InvoiceList = new List<mProjectInvoices>();
            public void SetInvoices(List<mProjectInvoices> invoiceList)
            {
                InvoiceList = invoiceList;
            }
        }
        public class mProjectInvoices
        {
            public int ID { get; set; }
            public string Project { get; set; }
            public string CustomerName { get; set; }
            public string PoNumber { get; set; }

            /// <summary>
            /// Defaults to false and is not set anywhere in this handler.
            /// </summary>
            public bool isChecked = false;
        }
        #endregion
    }
}
