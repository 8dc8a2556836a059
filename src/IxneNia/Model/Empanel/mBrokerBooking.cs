/*
 * Holds models for broker bookings and enquiries at three stages: as the partner API sends them
 * (the SFDC classes, named like its fields), as stored rows, and as all-text copies (the Moblie
 * classes). The conversion methods copy the API fields across and derive IsCancelled, FiscalYearID
 * and Quarter from the record's date through mFiscalYear. The summary classes carry per-location
 * totals read back from the database, with detail lists for the per-project rows.
 */
using System;
using System.Collections.Generic;

namespace IxneNia.Model.Empanel
{
    /// <summary>
    /// A booking as the partner API (getViewBookings) answers it.
    /// </summary>
    public class mBrokerBookingSFDC
    {
        public string Name { get; set; }
        public string Project_ID__c { get; set; }
        public string Project_Name__c { get; set; }
        public string Location__c { get; set; }
        public string Customer_Name__c { get; set; }
        public string Unit_No__c { get; set; }
        /// <summary>
        /// Both FiscalYearID and Quarter of the stored booking are derived from this date.
        /// </summary>
        public DateTime Booking_Date__c { get; set; }
        public decimal Net_Booking_Value__c { get; set; }
        public string Status__c { get; set; }

        /// <summary>
        /// EmplID and EmplContID are not set here and stay null unless the caller fills them before
        /// storing.
        /// </summary>
        public mBrokerBooking ToBrokerBooking()
        {
            // Any status other than exactly "Cancelled" becomes "N", so a missing status counts as
            // active. For example, a booking dated 2024-02-10 gets FiscalYearID 2023 and Quarter
            // "Q4-2023-24".
            return new mBrokerBooking
            {
                BookingNo = Name, SFDCProjectID = Project_ID__c, ProjectName = Project_Name__c, Location = Location__c,
                CustomerName = Customer_Name__c, UnitNo = Unit_No__c, BookingDate = Booking_Date__c, NetBV = Net_Booking_Value__c,
                IsCancelled = Status__c == "Cancelled" ? "Y" : "N",
                FiscalYearID = mFiscalYear.FiscalYearOf(Booking_Date__c), Quarter = mFiscalYear.QuarterOf(Booking_Date__c)
            };
        }
    }

    public class mBrokerBooking
    {
        public string EmplID { get; set; }
        public string EmplContID { get; set; }
        public string BookingNo { get; set; }
        public string SFDCProjectID { get; set; }
        public string ProjectName { get; set; }
        public string Location { get; set; }
        public string CustomerName { get; set; }
        public string UnitNo { get; set; }
        public DateTime BookingDate { get; set; }
        public decimal NetBV { get; set; }
        /// <summary>
        /// Holds 'Y' or 'N', the two values on which the Bookings and Cancelled filters select.
        /// </summary>
        public string IsCancelled { get; set; }
        public int FiscalYearID { get; set; }
        public string Quarter { get; set; }
    }

    public class mBrokerBookingMoblie
    {
        public string BookingNo { get; set; }
        public string SFDCProjectID { get; set; }
        public string ProjectName { get; set; }
        public string Location { get; set; }
        public string CustomerName { get; set; }
        public string UnitNo { get; set; }
        public string BookingDate { get; set; }
        public string NetBV { get; set; }
        public string Quarter { get; set; }
    }

    /// <summary>
    /// An enquiry (walk-in) as the partner API (getViewEnquirys) answers it.
    /// </summary>
    public class mBrokerEnquirySFDC
    {
        public string Name { get; set; }
        public string Project_ID__c { get; set; }
        public string Project_Name__c { get; set; }
        public string Location__c { get; set; }
        public string Customer_Name__c { get; set; }
        public DateTime Walkin_Date__c { get; set; }
        public string Status__c { get; set; }

        /// <summary>
        /// The status text is copied unchanged into EnquiryStatus, while bookings reduce it to Y or
        /// N. EmplID and EmplContID are left unset.
        /// </summary>
        public mBrokerEnquiry ToBrokerEnquiry()
        {
            return new mBrokerEnquiry
            {
                EnquiryNo = Name, SFDCProjectID = Project_ID__c, ProjectName = Project_Name__c, Location = Location__c,
                CustomerName = Customer_Name__c, WalkinDate = Walkin_Date__c, EnquiryStatus = Status__c,
                FiscalYearID = mFiscalYear.FiscalYearOf(Walkin_Date__c), Quarter = mFiscalYear.QuarterOf(Walkin_Date__c)
            };
        }
    }

    public class mBrokerEnquiry
    {
        public string EmplID { get; set; }
        public string EmplContID { get; set; }
        public string EnquiryNo { get; set; }
        public string SFDCProjectID { get; set; }
        public string ProjectName { get; set; }
        public string Location { get; set; }
        public string CustomerName { get; set; }
        public DateTime WalkinDate { get; set; }
        public string EnquiryStatus { get; set; }
        public int FiscalYearID { get; set; }
        public string Quarter { get; set; }
    }

    public class mBrokerEnquiryMoblie
    {
        public string EnquiryNo { get; set; }
        public string SFDCProjectID { get; set; }
        public string ProjectName { get; set; }
        public string Location { get; set; }
        public string CustomerName { get; set; }
        public string WalkinDate { get; set; }
        public string EnquiryStatus { get; set; }
        public string Quarter { get; set; }
    }

    /// <summary>
    /// A fiscal year runs from April to March; FiscalYearID is the year it starts in.
    /// </summary>
    public class mFiscalYear
    {
        /// <summary>
        /// This is a string here, while the stored rows hold an int. The fiscal year readers return
        /// it next to a FiscalYearName such as "2023-2024".
        /// </summary>
        public string FiscalYearID { get; set; }
        public string FiscalYearName { get; set; }
        public List<mQuarter> Quarters { get; set; }

        public static int FiscalYearOf(DateTime date)
        {
            // January to March belong to the year that began the previous April: 2024-03-31 gives
            // 2023, and 2024-04-01 gives 2024.
            return date.Month >= 4 ? date.Year : date.Year - 1;
        }

        /// <summary>
        /// Q1 (April to June) to Q4 (January to March) of the fiscal year, as "Q1-2023-24".
        /// </summary>
        public static string QuarterOf(DateTime date)
        {
            int year = FiscalYearOf(date);
            // (Month + 8) % 12 turns April into 0, so April gives 0 / 3 + 1 = 1, December gives 8
            // / 3 + 1 = 3, and March gives 11 / 3 + 1 = 4. The end year is shown in two digits:
            // fiscal 2023 ends in "24".
            return "Q" + ((date.Month + 8) % 12 / 3 + 1) + "-" + year + "-" + (year + 1) % 100;
        }
    }

    public class mQuarter
    {
        /// <summary>
        /// Quarter is the full label, such as "Q2-2023-24", so it already names its year.
        /// </summary>
        public string FiscalYearID { get; set; }
        public string Quarter { get; set; }
    }

    /// <summary>
    /// Holds one row per location from the summary readers. The counts and totals are text, so
    /// ToObject fills them through Convert.ToString of the COUNT and SUM values.
    /// </summary>
    public class mBookingSummary
    {
        public string EmplID { get; set; }
        public string EmplContID { get; set; }
        public string Location { get; set; }
        public string BookingCount { get; set; }
        public string NetBV { get; set; }
        /// <summary>
        /// This is a field, not a property, so ToObject (which uses GetProperty) never fills it. It
        /// stays an empty list until the caller adds the per-project rows.
        /// </summary>
        public List<mBookingSummaryDetail> detail = new List<mBookingSummaryDetail>();
    }

    /// <summary>
    /// Holds one row per project of a location, with the columns of
    /// GetBrokerBookingCancelSummaryDetail.
    /// </summary>
    public class mBookingSummaryDetail
    {
        public string EmplID { get; set; }
        public string SFDCProjectID { get; set; }
        public string EmplContID { get; set; }
        public string ProjectName { get; set; }
        public string Location { get; set; }
        public string BookingCount { get; set; }
        public string NetBV { get; set; }
    }

    public class mBrokerEnquirySummary
    {
        public string EmplID { get; set; }
        public string EmplContID { get; set; }
        public string Location { get; set; }
        public string EnquiryCount { get; set; }
        /// <summary>
        /// Like the booking summary, this field is never filled by ToObject and starts as an empty
        /// list.
        /// </summary>
        public List<mBrokerEnquirySummaryDetail> detail = new List<mBrokerEnquirySummaryDetail>();
    }

    public class mBrokerEnquirySummaryDetail
    {
        public string EmplID { get; set; }
        public string SFDCProjectID { get; set; }
        public string EmplContID { get; set; }
        public string ProjectName { get; set; }
        public string Location { get; set; }
        public string EnquiryCount { get; set; }
    }
}
