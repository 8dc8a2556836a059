/*
 * Checks the push notification sender and the tracker endpoint through HTTP and direct database
 * reads. The first test registers a broker with two device tokens and deactivates one. It then
 * adds one due and one future notification and computes the expected push count from the whole
 * device and notification tables, since other tests leave rows there too. Finally it reads the
 * recorded pushes and the active device's log. The second test stores two tracker events and reads
 * them back from tblTracker.
 */
using Xunit;

namespace IxneNia.Tests
{
    public class NotificationTests
    {
        [Fact]
        public async Task DueNotificationsArePushedOnceToEveryActiveDeviceAndLogged()
        {
            var broker = await Site.Register();
            string active = Guid.NewGuid().ToString(), inactive = Guid.NewGuid().ToString();
            // SaveDevice returns the device log ID, which later selects this device's notification
            // log.
            string activeID = await DeviceTests.SaveDevice(broker.EmplContID, active);
            await DeviceTests.SaveDevice(broker.EmplContID, inactive);
            await Site.Post("webapi/DeactivateDevice.ashx", ("Device", "{\"DeviceToken\":\"" + inactive + "\"}"));
            string title = "Launch " + Guid.NewGuid().ToString("N")[..6];
            // Both rows are inserted here, and the Tomorrow row is then moved a day ahead so that
            // it is not yet due and stays unsent.
            Site.Db("INSERT INTO tblNotification (Title, Message) VALUES (@p0, 'Godrej Bay is open'), ('Tomorrow', 'later')", title);
            Site.Db("UPDATE tblNotification SET ScheduledOn = NOW() + INTERVAL 1 DAY WHERE Title = 'Tomorrow'");
            // The sender should push every unsent due notification to every active device. For
            // example, 3 active devices and 2 due notifications give 6, counting rows that earlier
            // tests left behind.
            long expected = (long)Site.Db("SELECT COUNT(*) FROM tblEmplContDeviceLog WHERE IsActive = 'Y'").Rows[0][0]
                * (long)Site.Db("SELECT COUNT(*) FROM tblNotification WHERE IsSent = 'N' AND ScheduledOn <= NOW()").Rows[0][0];

            Assert.Equal(expected + " Notification Send Successfully", await Site.Get("webapi/SendNotification.ashx"));
            // A second run finds nothing due, so the first run must have marked its notifications
            // sent.
            Assert.Equal("0 Notification Send Successfully", await Site.Get("webapi/SendNotification.ashx"));
            // The active token is a fresh GUID, so exactly one recorded push to it means it got
            // the new notification once. The deactivated token must get none.
            var push = Assert.Single(Site.Records("push").Where(p => p.GetProperty("to").GetString() == active));
            Assert.Equal(title, push.GetProperty("notification").GetProperty("title").GetString());
            Assert.DoesNotContain(Site.Records("push"), p => p.GetProperty("to").GetString() == inactive);

            // The log for the active device must list just the one notification sent to it.
            var log = Site.Json(await Site.Get("webapi/GetNotificationLog.ashx?devicelogid=" + activeID));
            Assert.Equal(title, Assert.Single(log.EnumerateArray()).GetProperty("Title").GetString());
        }

        [Fact]
        public async Task TrackerStoresProjectAndNotificationEvents()
        {
            // A fresh user name keeps this test's tracker rows apart from everyone else's.
            string user = Guid.NewGuid().ToString("N");
            Assert.Equal("success", Site.Json(await Site.Get($"webapi/TrackerAPI.ashx?flag=project&username={user}&jsondata=%7B%7D&identifier=P1&module=projects&region=West")).GetProperty("data").GetString());
            Assert.Equal("success", Site.Json(await Site.Get($"webapi/TrackerAPI.ashx?flag=notification&username={user}&jsondata=%7B%7D&identifier=N1&notificationId=7")).GetProperty("data").GetString());
            // A flag other than project or notification answers with an empty body.
            Assert.Equal("", await Site.Get($"webapi/TrackerAPI.ashx?flag=other&username={user}"));
            var rows = Site.Db("SELECT Flag, Module, Region, NotificationId FROM tblTracker WHERE UserName = @p0 ORDER BY TrackerID", user).Rows;
            // Each flag fills only its own columns. A project event keeps module and region and no
            // notification ID, a notification event is the reverse, and the ID comes back as the
            // string 7.
            Assert.Equal(new object[] { "project", "projects", "West", DBNull.Value }, rows[0].ItemArray);
            Assert.Equal(new object[] { "notification", DBNull.Value, DBNull.Value, "7" }, rows[1].ItemArray);
        }
    }
}
