using System.Data;
using IxneNia.CommonUtility;
using IxneNia.Model.Empanel;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// The invoices of the broker firm of contact EmplId (EmplContID), with their projects and attachments.
    /// </summary>
    public class InvoiceController
    {
        private const string Invoices = @" FROM tblInvoice i JOIN tblProject p ON p.ProjectID = i.ProjectID
            JOIN tblEmpanelmentContact c ON c.EmplID = i.EmplID WHERE c.EmplContID = @p0";

        /// <summary>
        /// The projects of the region, then their invoices.
        /// </summary>
        public DataSet GetProjectInvoiceLineLevel(mInvoices obj)
        {
            return DBHelper.GetDataSet("SELECT DISTINCT p.Project, p.Location, c.EmplID, c.EmplContID, p.ProjectID" + Invoices + " AND p.Region = @p1 ORDER BY p.Project;"
                + " SELECT i.ID, p.Project, i.CustomerName, i.PoNumber" + Invoices + " AND p.Region = @p1 ORDER BY i.ID", obj.EmplId, obj.Region);
        }

        public DataSet GetAttachmentByInvoices(mInvoices obj)
        {
            return DBHelper.GetDataSet("SELECT i.SFDC_PropStrengthPrimaryApplicantNameC, i.SFDC_cip_tower, i.SFDC_Wing_Block, i.SFDC_house_unit, a.AttachmentBody, a.FILENAME"
                + " FROM tblInvoiceAttachment a JOIN tblInvoice i ON i.ID = a.InvoiceID JOIN tblEmpanelmentContact c ON c.EmplID = i.EmplID"
                + " WHERE c.EmplContID = @p0 AND i.ID = @p1 ORDER BY a.AttachmentID", obj.EmplId, obj.InvoiceId);
        }

        /// <summary>
        /// The invoices dated in fiscal year fiscalYearID (April to March), then to whom they are mailed.
        /// </summary>
        public DataSet GetInvoiceExcel(string userid, string fiscalYearID)
        {
            return DBHelper.GetDataSet("SELECT i.InvoiceNo, DATE_FORMAT(i.InvoiceDate, '%Y-%m-%d') AS InvoiceDate, p.Project, p.Location, i.CustomerName, i.PoNumber, i.Amount"
                + Invoices + " AND YEAR(i.InvoiceDate) - (MONTH(i.InvoiceDate) < 4) = @p1 ORDER BY i.InvoiceDate" + BrokerSFDCDataController.ExcelMailTo, userid, fiscalYearID);
        }
    }
}
