/*
 * Picks notifications that are due and not yet sent, and pushes each one through Firebase Cloud
 * Messaging to the active device tokens. GetNotificationReady returns the table that
 * SendNotification consumes. SendNotification reads the device list once, calls Push for every
 * notification and device pair, writes one tblNotificationLog row per pair, and then marks the
 * notification sent. GetNotificationLog reads back only the successful log rows of one device log.
 * All database work goes through DBHelper, with the values bound as @p0, @p1 and so on.
 */
using System.Configuration;
using System.Data;
using System.Net;
using IxneNia.CommonUtility;
using Newtonsoft.Json.Linq;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// Push notifications, sent through Firebase Cloud Messaging (settings FCMURL and FCMServerKey) to the active device logs.
    /// </summary>
    public class NotificationController
    {
        /// <summary>
        /// The notifications that are due and not sent yet.
        /// </summary>
        public DataSet GetNotificationReady()
        {
            // Both conditions are needed: IsSent 'N' skips notifications already sent, and
            // ScheduledOn <= NOW() holds back those scheduled later. Ordering by ID fixes the
            // order in which they are sent.
            return DBHelper.GetDataSet("SELECT NotificationID, Title, Message FROM tblNotification WHERE IsSent = 'N' AND ScheduledOn <= NOW() ORDER BY NotificationID");
        }

        /// <summary>
        /// Sends each notification to every active device of contact emplContID ("0": of every contact), logs each send
        /// and marks the notification sent; answers how many messages went out.
        /// </summary>
        public string SendNotification(DataTable notifications, string emplContID)
        {
            int count = 0;
            // The devices are read once, before the loops, so every notification goes to the same
            // set. With emplContID "0" the test @p0 = '0' is true and every active device matches;
            // any other value narrows the list to that contact.
            DataTable devices = DBHelper.GetDataSet("SELECT EmplContDeviceLogID, DeviceToken FROM tblEmplContDeviceLog WHERE IsActive = 'Y' AND (@p0 = '0' OR EmplContID = @p0)", emplContID).Tables[0];
            foreach (DataRow n in notifications.Rows)
            {
                foreach (DataRow d in devices.Rows)
                {
                    string response;
                    bool sent;
                    try
                    {
                        response = Push(d["DeviceToken"].ToString(), n["Title"].ToString(), n["Message"].ToString(), n["NotificationID"].ToString());
                        // The FCM reply is JSON, and a success count above zero counts as sent. If
                        // the property is missing, the cast gives null, null > 0 is false, and the
                        // send counts as failed.
                        sent = (int?)JObject.Parse(response)["success"] > 0;
                    }
                    catch (WebException ex)
                    {
                        // Only WebException is caught here, and its message is stored as the
                        // response. Any other exception, such as a reply that isn't JSON, leaves
                        // the method before the log row and the IsSent update are written.
                        response = ex.Message;
                        sent = false;
                    }
                    // One log row is written per notification and device, whether or not the send
                    // succeeded. Response holds either the FCM body or the error text.
                    DBHelper.GetDataSet("INSERT INTO tblNotificationLog (NotificationID, EmplContDeviceLogID, IsSuccess, Response) VALUES (@p0, @p1, @p2, @p3)",
                        n["NotificationID"], d["EmplContDeviceLogID"], sent ? "Y" : "N", response);
                    if (sent) count++;
                }
                // The notification is marked sent once all devices have been tried, whatever the
                // outcome. This includes the case of no devices, so GetNotificationReady won't
                // return it again.
                DBHelper.GetDataSet("UPDATE tblNotification SET IsSent = 'Y', SentOn = NOW() WHERE NotificationID = @p0", n["NotificationID"]);
            }
            // The count covers successes only. For example, 2 notifications to 3 devices with one
            // failure gives "5".
            return count.ToString();
        }

        /// <summary>
        /// The notifications sent to that device log.
        /// </summary>
        public DataSet GetNotificationLog(string devicelogid)
        {
            // Only successful sends are listed, newest log row first, with SentOn formatted as
            // text.
            return DBHelper.GetDataSet(@"SELECT l.NotificationLogID, l.NotificationID, l.EmplContDeviceLogID, n.Title, n.Message, DATE_FORMAT(l.SentOn, '%Y-%m-%d %H:%i:%s') AS SentOn
                FROM tblNotificationLog l JOIN tblNotification n ON n.NotificationID = l.NotificationID
                WHERE l.EmplContDeviceLogID = @p0 AND l.IsSuccess = 'Y' ORDER BY l.NotificationLogID DESC", devicelogid);
        }

        private static string Push(string token, string title, string message, string notificationID)
        {
            using (WebClient client = new WebClient())
            {
                // FCM authorises the call with the server key, sent in the form key=<key>.
                client.Headers[HttpRequestHeader.Authorization] = "key=" + ConfigurationManager.AppSettings["FCMServerKey"];
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString POSTs the JSON body. The data block carries NotificationID next to
                // the visible title and body.
                return client.UploadString(ConfigurationManager.AppSettings["FCMURL"], Common.JSONSerialize(new
                {
                    to = token,
                    notification = new { title = title, body = message },
                    data = new { NotificationID = notificationID }
                }));
            }
        }
    }
}
