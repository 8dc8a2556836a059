/*
 * Drives the invoice download and mail endpoints over HTTP, using invoices it writes straight into
 * the database. Each test first calls BrokerWithInvoices, which registers a fresh broker, adds a
 * West and a North project under random IDs, inserts three invoices and stores base64-encoded
 * bodies for two of them. It returns the invoice IDs in insert order. Download posts its argument
 * as JSON in a data form field and returns the response's data property. Tests then assert on that
 * element, on a zip written under the site root, or on the mail the site sent.
 */
using System.IO.Compression;
using System.Text.Json;
using Xunit;

namespace IxneNia.Tests
{
    public class InvoiceTests
    {
        /// <summary>A broker with invoices: ID 0 (West, two attachments), 1 (West, none), 2 (North, one).</summary>
        static async Task<(Broker, int[])> BrokerWithInvoices()
        {
            var broker = await Site.Register();
            // The first 12 hex characters of a fresh GUID give each call its own project IDs, so
            // repeated runs don't collide on the insert.
            string west = Guid.NewGuid().ToString("N")[..12], north = Guid.NewGuid().ToString("N")[..12];
            Site.Db("INSERT INTO tblProject VALUES (@p0, 'Godrej Hills', 'Pune', 'West'), (@p1, 'Godrej North', 'Delhi', 'North')", west, north);
            // Each tuple is (project, invoice date, name), and the name fills both InvoiceNo and
            // CustomerName through @p2. LAST_INSERT_ID runs on the same connection within one
            // command, so it yields the ID of the invoice just inserted.
            var ids = new[] { (west, "2023-06-01", "Asha Rao"), (west, "2024-03-31", "Meera Iyer"), (north, "2024-04-01", "Lata Sen") }.Select(i => Convert.ToInt32(Site.Db(
                "INSERT INTO tblInvoice (EmplID, ProjectID, InvoiceNo, InvoiceDate, Amount, CustomerName, PoNumber) VALUES (@p0, @p1, @p2, @p3, 1000, @p2, 'PO-7'); SELECT LAST_INSERT_ID()",
                broker.EmplID, i.Item1, i.Item3, i.Item2).Rows[0][0])).ToArray();
            // Invoice 0 gets two attachments and invoice 2 gets one. Invoice 1 gets none, and the
            // split download test relies on that for its no_files case.
            foreach (var (invoice, name, body) in new[] { (ids[0], "INV-A", "%PDF-A"), (ids[0], "INV-B", "%PDF-B"), (ids[2], "INV-C", "%PDF-C") })
                Site.Db("INSERT INTO tblInvoiceAttachment (InvoiceID, FILENAME, AttachmentBody) VALUES (@p0, @p1, @p2)", invoice, name, Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(body)));
            return (broker, ids);
        }

        static async Task<JsonElement> Download(object data) =>
            Site.Json(await Site.Post("webapi/GetInvoiceDownload.ashx", ("data", JsonSerializer.Serialize(data)))).GetProperty("data");

        [Fact]
        public async Task InvoiceDetailsListTheRegionsProjectsWithTheirInvoices()
        {
            var (broker, ids) = await BrokerWithInvoices();
            // Only the West project may come back, and it must list invoices 0 and 1 in that
            // order, since invoice 2 belongs to the North project.
            var project = Assert.Single((await Download(new { module = "invoice_details", region = "West", userid = broker.EmplContID })).EnumerateArray());
            Assert.Equal("Godrej Hills", project.GetProperty("Project").GetString());
            Assert.Equal(new[] { ids[0], ids[1] }, project.GetProperty("InvoiceList").EnumerateArray().Select(i => i.GetProperty("ID").GetInt32()));
        }

        [Fact]
        public async Task SplitDownloadZipsTheChosenInvoicesAttachments()
        {
            var (broker, ids) = await BrokerWithInvoices();
            // Invoice 1 has no attachments, so the answer is the string no_files instead of a zip
            // name.
            Assert.Equal("no_files", (await Download(new { module = "split_download", userid = broker.EmplContID, data = new[] { new { ID = ids[1] } } })).GetString());

            // With attachments, data is the zip's file name, and the test opens that file from the
            // site's zip folder on disk.
            string zip = (await Download(new { module = "split_download", userid = broker.EmplContID, data = new[] { new { ID = ids[0] }, new { ID = ids[2] } } })).GetString();
            using var archive = ZipFile.OpenRead(Path.Combine(Site.Root, "data/invoices/zip_files", zip));
            // Entries take the attachment FILENAME plus a number in parentheses and a .pdf
            // extension, counting across both invoices: INV-A(1) and INV-B(2) come from invoice 0,
            // then INV-C(3) from invoice 2.
            Assert.Equal(new[] { "INV-A(1).pdf", "INV-B(2).pdf", "INV-C(3).pdf" }, archive.Entries.Select(e => e.Name));
            // The entry must hold the raw text behind the stored base64, which shows that bodies
            // are decoded before they are zipped.
            Assert.Equal("%PDF-C", new StreamReader(archive.Entries[2].Open()).ReadToEnd());
        }

        [Fact]
        public async Task InvoiceExcelMailNamesTheYearShort()
        {
            var (broker, _) = await BrokerWithInvoices();
            // fid=2023 selects the year the mail calls FY2023-24. The 2024-03-31 invoice falls
            // inside it and the 2024-04-01 one does not, which the sheet checks below pin down.
            Assert.Equal("OK", Site.Json(await Site.Get($"webapi/MailInvoiceExcel.ashx?userid={broker.EmplContID}&fid=2023")).GetProperty("status").GetString());
            var mail = Assert.Single(Site.Mails(broker.Email));
            Assert.Contains("your invoices of FY2023-24.", mail.HtmlBody);
            // The single attachment is read as text through BookingTests.SheetText so that names
            // can be searched.
            string sheet = BookingTests.SheetText(Assert.Single(mail.Attachments));
            Assert.Contains("Meera Iyer", sheet);
            Assert.DoesNotContain("Lata Sen", sheet);
            // A year with none of this broker's invoices sends no mail, so the count stays at one.
            await Site.Get($"webapi/MailInvoiceExcel.ashx?userid={broker.EmplContID}&fid=2020");
            Assert.Single(Site.Mails(broker.Email));
        }
    }
}
