/*
 * Tests the booking and enquiry data that BrokerDataSync brings in for a broker, and the handlers
 * that list, summarise and mail it. Synced registers a broker with the PAN of the fixture data and
 * runs one sync. Data unwraps the 'data' array, and Values pulls one property of each element as
 * text. The rows asserted below show the naming: FiscalYearID is the starting year, so 2023 holds
 * Q1-2023-24 through Q4-2023-24.
 */
using System.IO.Compression;
using System.Text.Json;
using Xunit;

namespace IxneNia.Tests
{
    /// <summary>Bookings and enquiries of the PAN that tests/data/partner.json holds, brought in by BrokerDataSync.</summary>
    public class BookingTests
    {
        const string Q1 = "Q1-2023-24";

        static async Task<Broker> Synced()
        {
            var broker = await Site.Register("AAAPB1234C");
            await Site.Get("webapi/BrokerDataSync.ashx?userid=" + broker.EmplContID);
            return broker;
        }

        /// <summary>
        /// List handlers wrap their rows in a 'data' property, which this unwraps; the summary
        /// handlers answer a bare array instead.
        /// </summary>
        static async Task<JsonElement> Data(string url) => Site.Json(await Site.Get(url)).GetProperty("data");

        /// <summary>
        /// JsonElement.ToString gives the raw text of a number and the value of a string, so
        /// numeric and string properties compare alike.
        /// </summary>
        static string[] Values(JsonElement list, string name) => list.EnumerateArray().Select(e => e.GetProperty(name).ToString()).ToArray();

        [Fact]
        public async Task SyncReplacesTheBrokersBookingsAndEnquiriesAndPlacesThemInQuarters()
        {
            var broker = await Synced();
            // The second sync is deliberate. The counts below stay at 5 bookings and 3 enquiries,
            // so a sync replaces the broker's rows rather than adding to them.
            await Site.Get("webapi/BrokerDataSync.ashx?userid=" + broker.EmplContID);
            var rows = Site.Db("SELECT BookingNo, IsCancelled, FiscalYearID, Quarter FROM tblBrokerBooking WHERE EmplContID = @p0 ORDER BY BookingNo", broker.EmplContID).Rows;
            Assert.Equal(5, rows.Count);
            // Rows are ordered by BookingNo, so index 2 is BK-003, which is cancelled and sits in
            // Q1 of fiscal year 2023.
            Assert.Equal(new object[] { "BK-003", "Y", 2023, Q1 }, rows[2].ItemArray);
            // Q4-2023-24 still has FiscalYearID 2023, since the fiscal year runs April to March.
            Assert.Equal(new object[] { "BK-005", "N", 2023, "Q4-2023-24" }, rows[4].ItemArray);
            Assert.Equal(3, Site.Db("SELECT * FROM tblBrokerEnquiry WHERE EmplContID = @p0", broker.EmplContID).Rows.Count);

            // userid 0 is no contact and answers statusCode 500.
            Assert.Equal(500, Site.Json(await Site.Get("webapi/BrokerDataSync.ashx?userid=0")).GetProperty("statusCode").GetInt32());

            // a booking without a date fails that firm's sync, not the others'
            var undated = await Site.Register("AAAPB9999Z");
            var approved = await Site.Register("AAAPB1234C");
            // Both firms are approved here, before the sync below runs without a userid.
            Site.Db("UPDATE tblEmpanelment SET IsApproved = 'Y' WHERE EmplID IN (@p0, @p1)", undated.EmplID, approved.EmplID);
            Assert.Equal(500, Site.Json(await Site.Get("webapi/BrokerDataSync.ashx")).GetProperty("statusCode").GetInt32());
            // The broker registered with the fixture PAN still ends with the same 5 bookings.
            Assert.Equal(5, Site.Db("SELECT * FROM tblBrokerBooking WHERE EmplContID = @p0", approved.EmplContID).Rows.Count);
        }

        [Fact]
        public async Task BookingYearsQuartersAndListsKeepCancelledApart()
        {
            var u = (await Synced()).EmplContID;
            // Exactly one fiscal year is returned, with its quarters nested under it.
            var year = Assert.Single((await Data("webapi/GetBookingFiscalYear.ashx?userid=" + u)).EnumerateArray());
            Assert.Equal("2023-2024", year.GetProperty("FiscalYearName").GetString());
            Assert.Equal(new[] { Q1, "Q4-2023-24" }, Values(year.GetProperty("Quarters"), "Quarter"));
            Assert.Equal(new[] { Q1, "Q4-2023-24" }, Values(await Data("webapi/getBookingQuarters.ashx?userid=" + u), "Quarter"));
            // Booking lists filter by quarter and project name, and an unmatched project gives an
            // empty array rather than an error.
            Assert.Equal(new[] { "BK-001", "BK-002" }, Values(await Data($"webapi/GetBookingData.ashx?userid={u}&quarter={Q1}&sfdcprojectname=Godrej Hills"), "BookingNo"));
            Assert.Equal(0, (await Data($"webapi/GetBookingData.ashx?userid={u}&quarter={Q1}&sfdcprojectname=Godrej Bay")).GetArrayLength());
            // Cancelled bookings come from a separate handler, which filters by project ID rather
            // than by name.
            Assert.Equal(new[] { "BK-003" }, Values(await Data($"webapi/GetBookingCancelData.ashx?userid={u}&quarter={Q1}&sfdcprojectid=P2"), "BookingNo"));
        }

        [Fact]
        public async Task BookingSummaryIsPerLocationWithProjectDetail()
        {
            var u = (await Synced()).EmplContID;
            var summary = Site.Json(await Site.Get($"webapi/GetBookingSummary.ashx?userid={u}&quarter={Q1}"));
            // There is one summary entry per Location. A booking without a location appears as the
            // string "NULL", listed before Mumbai.
            Assert.Equal(new[] { "NULL", "Mumbai" }, Values(summary, "Location"));
            // NetBV comes back as a string with two decimals.
            Assert.Equal("7000000.00", summary[1].GetProperty("NetBV").GetString());
            Assert.Equal(new[] { "Godrej Park" }, Values(summary[0].GetProperty("detail"), "ProjectName"));
        }

        [Fact]
        public async Task EnquiryYearsQuartersListsAndSummaries()
        {
            var u = (await Synced()).EmplContID;
            var years = await Data("godrejapi/GetEnquiryFiscalYear.ashx?userid=" + u);
            // Enquiry years come newest first, and each year nests only its own quarters.
            Assert.Equal(new[] { "2024", "2023" }, Values(years, "FiscalYearID"));
            Assert.Equal(new[] { "Q1-2024-25" }, Values(years[0].GetProperty("Quarters"), "Quarter"));
            Assert.Equal(new[] { "Q1-2024-25", Q1 }, Values(await Data("godrejapi/getEnquiryQuarters.ashx?userid=" + u), "Quarter"));
            Assert.Equal(new[] { "EN-002" }, Values(await Data($"godrejapi/GetEnquiryData.ashx?userid={u}&quarter={Q1}&sfdcprojectname=Godrej Bay"), "EnquiryNo"));
            // Both summary handlers must agree on locations, counts and project detail for the
            // quarter.
            foreach (string url in new[] { "godrejapi/GetEnquirySummary.ashx", "webapi/GetEnquirySummaryNew.ashx" })
            {
                var summary = Site.Json(await Site.Get($"{url}?userid={u}&quarter={Q1}"));
                Assert.Equal(new[] { "Mumbai", "Pune" }, Values(summary, "Location"));
                Assert.Equal(new[] { "1", "1" }, Values(summary, "EnquiryCount"));
                Assert.Equal(new[] { "Godrej Hills" }, Values(summary[1].GetProperty("detail"), "ProjectName"));
            }
            // Only the New handler is checked for SFDCProjectID in the detail rows.
            Assert.Equal("P1", Site.Json(await Site.Get($"webapi/GetEnquirySummaryNew.ashx?userid={u}&quarter={Q1}"))[1].GetProperty("detail")[0].GetProperty("SFDCProjectID").GetString());
        }

        [Fact]
        public async Task ExcelMailsCarryTheYearsRows()
        {
            var broker = await Synced();
            // Each case gives a handler, the expected subject, a name that must appear in the
            // sheet and one that must not.
            foreach (var (url, subject, has, hasNot) in new[] {
                ("MailBookingExcel", "Bookings of FY2023-2024", "Neha Jain", "Meera Iyer"),
                ("MailBookingCancelExcel", "Cancelled Bookings of FY2023-2024", "Meera Iyer", "Asha Rao"),
                ("MailEnquiryExcel", "Walk-ins of FY2023-2024", "Sunil Roy", "Lata Sen") })
            {
                Assert.Equal("OK", Site.Json(await Site.Get($"webapi/{url}.ashx?userid={broker.EmplContID}&fid=2023")).GetProperty("status").GetString());
                // Mails for the broker build up across the loop, so Last() picks the one this
                // handler just sent.
                var mail = Site.Mails(broker.Email).Last();
                Assert.Equal(subject, mail.Subject);
                Assert.Contains("Dear Ravi Kumar,", mail.HtmlBody);
                string strings = SheetText(Assert.Single(mail.Attachments));
                Assert.Contains(has, strings);
                Assert.DoesNotContain(hasNot, strings);
            }
            await Site.Get($"webapi/MailBookingExcel.ashx?userid={broker.EmplContID}&fid=2030");
            // fid 2030 has no rows, and the mail count stays at three, so an empty year sends no
            // mail.
            Assert.Equal(3, Site.Mails(broker.Email).Count);
        }

        /// <summary>The text of an .xlsx attachment.</summary>
        public static string SheetText(MimeKit.MimeEntity attachment)
        {
            // The attachment is decoded into memory and opened as the zip an .xlsx is. The text of
            // each entry under xl/, which includes the shared strings and sheets, is joined into
            // one string.
            var stream = new MemoryStream();
            ((MimeKit.MimePart)attachment).Content.DecodeTo(stream);
            using var zip = new ZipArchive(stream);
            return string.Concat(zip.Entries.Where(e => e.FullName.StartsWith("xl/")).Select(e => new StreamReader(e.Open()).ReadToEnd()));
        }
    }
}
