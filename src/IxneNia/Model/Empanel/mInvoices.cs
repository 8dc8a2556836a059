/*
 * Groups a region, an EmplId and an InvoiceId as plain strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mInvoices
    {
        public string Region { get; set; }
        public string EmplId { get; set; }
        public string InvoiceId { get; set; }
    }
}
