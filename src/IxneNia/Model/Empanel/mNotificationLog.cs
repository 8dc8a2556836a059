/*
 * Holds a notification log entry, linked to a device log record through EmplContDeviceLogID, and a
 * tracker record pairing user, module, region and notification id with raw JSON text.
 */
namespace IxneNia.Model.Empanel
{
    public class mNotificationLog
    {
        public string NotificationLogID { get; set; }
        public string NotificationID { get; set; }
        public string EmplContDeviceLogID { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Held as text rather than a date type.
        /// </summary>
        public string SentOn { get; set; }
    }

    public class mTracker
    {
        public string UserName { get; set; }
        public string JsonData { get; set; }
        public string Identifier { get; set; }
        public string Module { get; set; }
        public string Region { get; set; }
        public string NotificationId { get; set; }
    }
}
