/*
 * Reads and writes the booking and enquiry tables of a broker contact. The Delete methods clear a
 * firm's and contact's rows, and the Add methods insert one mapped record each. Readers are built
 * by joining a constant column list, a constant table filter and further conditions, binding the
 * contact id as @p0 and later values as @p1 and @p2. The Excel readers append ExcelMailTo, so
 * their DataSet holds a second table with the recipient.
 */
using System.Data;
using IxneNia.CommonUtility;
using IxneNia.Model.Empanel;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// The bookings and enquiries (walk-ins) that BrokerDataSync brings from the partner API, by contact (EmplContID).
    /// </summary>
    public class BrokerSFDCDataController
    {
        /// <summary>
        /// Bookings and Cancelled split tblBrokerBooking on IsCancelled, which ToBrokerBooking sets
        /// to 'Y' or 'N'. All three filters end in a condition, so callers can append further "AND
        /// ..." clauses.
        /// </summary>
        private const string Bookings = "tblBrokerBooking WHERE EmplContID = @p0 AND IsCancelled = 'N'";
        private const string Cancelled = "tblBrokerBooking WHERE EmplContID = @p0 AND IsCancelled = 'Y'";
        private const string Enquiries = "tblBrokerEnquiry WHERE EmplContID = @p0";
        /// <summary>
        /// Both column lists end in " FROM " so that a table filter can follow directly. Dates come
        /// back as yyyy-mm-dd text, such as 2023-07-14.
        /// </summary>
        private const string BookingColumns = "BookingNo, SFDCProjectID, ProjectName, Location, CustomerName, UnitNo, DATE_FORMAT(BookingDate, '%Y-%m-%d') AS BookingDate, NetBV, Quarter FROM ";
        private const string EnquiryColumns = "EnquiryNo, SFDCProjectID, ProjectName, Location, CustomerName, DATE_FORMAT(WalkinDate, '%Y-%m-%d') AS WalkinDate, EnquiryStatus, Quarter FROM ";

        /// <summary>
        /// Second result set of the Excel mails: to whom, and the name of fiscal year @p1.
        /// </summary>
        internal const string ExcelMailTo = "; SELECT Email, Name, CONCAT(@p1, '-', CAST(@p1 AS SIGNED) + 1) AS FiscalYearName FROM tblEmpanelmentContact WHERE EmplContID = @p0";

        /// <summary>
        /// Removes every booking of that firm and contact, cancelled or not. No error is raised
        /// when no row matches.
        /// </summary>
        public void DeleteBrokerBooking(string emplID, string emplContID)
        {
            DBHelper.GetDataSet("DELETE FROM tblBrokerBooking WHERE EmplID = @p0 AND EmplContID = @p1", emplID, emplContID);
        }

        public void AddBrokerBooking(mBrokerBooking b)
        {
            DBHelper.GetDataSet(@"INSERT INTO tblBrokerBooking (EmplID, EmplContID, BookingNo, SFDCProjectID, ProjectName, Location, CustomerName, UnitNo,
                BookingDate, NetBV, IsCancelled, FiscalYearID, Quarter) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                b.EmplID, b.EmplContID, b.BookingNo, b.SFDCProjectID, b.ProjectName, b.Location, b.CustomerName, b.UnitNo,
                b.BookingDate, b.NetBV, b.IsCancelled, b.FiscalYearID, b.Quarter);
        }

        public void DeleteBrokerEnquiry(string emplID, string emplContID)
        {
            DBHelper.GetDataSet("DELETE FROM tblBrokerEnquiry WHERE EmplID = @p0 AND EmplContID = @p1", emplID, emplContID);
        }

        public void AddBrokerEnquiry(mBrokerEnquiry e)
        {
            DBHelper.GetDataSet(@"INSERT INTO tblBrokerEnquiry (EmplID, EmplContID, EnquiryNo, SFDCProjectID, ProjectName, Location, CustomerName,
                WalkinDate, EnquiryStatus, FiscalYearID, Quarter) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                e.EmplID, e.EmplContID, e.EnquiryNo, e.SFDCProjectID, e.ProjectName, e.Location, e.CustomerName,
                e.WalkinDate, e.EnquiryStatus, e.FiscalYearID, e.Quarter);
        }

        /// <summary>
        /// Lists the distinct fiscal years found in tblBrokerBooking for the contact.
        /// </summary>
        public DataSet GetBrokerBookingFiscalYear(string userid) { return FiscalYears("tblBrokerBooking", userid); }

        public DataSet GetBrokerEnquiryFiscalYear(string userid) { return FiscalYears("tblBrokerEnquiry", userid); }

        /// <summary>
        /// The quarters of fiscal year fiscalYearID, or of every year when it is empty.
        /// </summary>
        public DataSet GetBrokerBookingQuarter(string userid, string fiscalYearID) { return Quarters("tblBrokerBooking", userid, fiscalYearID); }

        /// <summary>
        /// Works like the booking variant. An empty or null fiscalYearID lists the quarters of
        /// every year.
        /// </summary>
        public DataSet GetBrokerEnquiryQuarter(string userid, string fiscalYearID) { return Quarters("tblBrokerEnquiry", userid, fiscalYearID); }

        /// <summary>
        /// Returns active bookings only, matched by project name, while the cancel list below
        /// matches by SFDCProjectID.
        /// </summary>
        public DataSet GetBrokerBookingData(string userid, string quarter, string projectName)
        {
            return DBHelper.GetDataSet("SELECT " + BookingColumns + Bookings + " AND Quarter = @p1 AND ProjectName = @p2 ORDER BY BookingDate", userid, quarter, projectName);
        }

        public DataSet GetBrokerBookingCancelData(string userid, string quarter, string projectID)
        {
            return DBHelper.GetDataSet("SELECT " + BookingColumns + Cancelled + " AND Quarter = @p1 AND SFDCProjectID = @p2 ORDER BY BookingDate", userid, quarter, projectID);
        }

        public DataSet GetBrokerEnquiryData(string userid, string quarter, string projectName)
        {
            return DBHelper.GetDataSet("SELECT " + EnquiryColumns + Enquiries + " AND Quarter = @p1 AND ProjectName = @p2 ORDER BY WalkinDate", userid, quarter, projectName);
        }

        public DataSet GetBrokerBookingCancelSummary(string userid, string quarter)
        {
            return Summary(Cancelled, "COUNT(*) AS BookingCount, SUM(NetBV) AS NetBV", "", userid, quarter, "");
        }

        /// <summary>
        /// Gives the same totals split per project within one location. Pass "" to select rows
        /// whose Location is null or empty.
        /// </summary>
        public DataSet GetBrokerBookingCancelSummaryDetail(string userid, string quarter, string location)
        {
            return Summary(Cancelled, "COUNT(*) AS BookingCount, SUM(NetBV) AS NetBV", "SFDCProjectID, ProjectName, ", userid, quarter, location);
        }

        public DataSet GetBrokerEnquirySummary(string userid, string quarter)
        {
            return Summary(Enquiries, "COUNT(*) AS EnquiryCount", "", userid, quarter, "");
        }

        public DataSet GetBrokerEnquirySummaryDetail(string userid, string quarter, string location)
        {
            return Summary(Enquiries, "COUNT(*) AS EnquiryCount", "SFDCProjectID, ProjectName, ", userid, quarter, location);
        }

        public DataSet GetBrokerBookingExcel(string userid, string fiscalYearID)
        {
            return DBHelper.GetDataSet("SELECT " + BookingColumns + Bookings + " AND FiscalYearID = @p1 ORDER BY BookingDate" + ExcelMailTo, userid, fiscalYearID);
        }

        public DataSet GetBrokerBookingCancelExcel(string userid, string fiscalYearID)
        {
            return DBHelper.GetDataSet("SELECT " + BookingColumns + Cancelled + " AND FiscalYearID = @p1 ORDER BY BookingDate" + ExcelMailTo, userid, fiscalYearID);
        }

        public DataSet GetBrokerEnquiryExcel(string userid, string fiscalYearID)
        {
            return DBHelper.GetDataSet("SELECT " + EnquiryColumns + Enquiries + " AND FiscalYearID = @p1 ORDER BY WalkinDate" + ExcelMailTo, userid, fiscalYearID);
        }

        /// <summary>
        /// table is spliced into the SQL text; the callers here pass tblBrokerBooking or
        /// tblBrokerEnquiry. FiscalYearName is built in SQL, so 2023 yields "2023-2024", and years
        /// come newest first.
        /// </summary>
        private static DataSet FiscalYears(string table, string userid)
        {
            return DBHelper.GetDataSet("SELECT DISTINCT FiscalYearID, CONCAT(FiscalYearID, '-', FiscalYearID + 1) AS FiscalYearName FROM " + table
                + " WHERE EmplContID = @p0 ORDER BY FiscalYearID DESC", userid);
        }

        private static DataSet Quarters(string table, string userid, string fiscalYearID)
        {
            // The @p1 = '' test makes the year filter optional. A null fiscalYearID is turned into
            // "" first, because it would otherwise bind as NULL, and both comparisons against NULL
            // are unknown, so no row would match.
            return DBHelper.GetDataSet("SELECT DISTINCT FiscalYearID, Quarter FROM " + table
                + " WHERE EmplContID = @p0 AND (@p1 = '' OR FiscalYearID = @p1) ORDER BY FiscalYearID DESC, Quarter", userid, fiscalYearID ?? "");
        }

        /// <summary>
        /// Per location (per project of location @p2, when byProject is given) of quarter @p1; an empty location is "".
        /// </summary>
        private static DataSet Summary(string rows, string totals, string byProject, string userid, string quarter, string location)
        {
            // With byProject empty, the location filter is left out and rows group per location.
            // With "SFDCProjectID, ProjectName, " that text goes into both SELECT and GROUP BY,
            // and @p2 keeps one location. IFNULL puts null and empty locations together in one
            // group named "".
            string where = byProject == "" ? "" : " AND IFNULL(Location, '') = @p2";
            return DBHelper.GetDataSet("SELECT EmplID, EmplContID, " + byProject + "IFNULL(Location, '') AS Location, " + totals + " FROM " + rows
                + " AND Quarter = @p1" + where + " GROUP BY EmplID, EmplContID, " + byProject + "IFNULL(Location, '')", userid, quarter, location);
        }
    }
}
