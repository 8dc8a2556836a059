/*
 * Tests the device handlers, which read JSON from a posted form field: saving a device log,
 * marking it accessed or inactive, logging out, and a generic base64 file upload. SaveDevice posts
 * the Device field and returns the EmplContDeviceLogID from the answer. Log reads the device row
 * back by token. Random GUID tokens and file names keep the tests apart.
 */
using System.Text.Json;
using Xunit;

namespace IxneNia.Tests
{
    public class DeviceTests
    {
        public static async Task<string> SaveDevice(string emplContID, string token, string platform = "Android")
        {
            string answer = await Site.Post("webapi/SaveEmplContDeviceLog.ashx", ("Device", JsonSerializer.Serialize(new { EmplContID = emplContID, DeviceToken = token, MobilePlatform = platform })));
            return Site.Json(answer).GetProperty("EmplContDeviceLogID").GetString();
        }

        static System.Data.DataRow Log(string token) => Site.Db("SELECT * FROM tblEmplContDeviceLog WHERE DeviceToken = @p0", token).Rows[0];

        [Fact]
        public async Task SaveDeviceLogInsertsThenUpdatesTheSameToken()
        {
            var broker = await Site.Register();
            string token = Guid.NewGuid().ToString();
            string id = await SaveDevice(broker.EmplContID, token);
            // Saving the same token again updates the existing row: the same ID comes back and the
            // platform becomes iOS.
            Assert.Equal(id, await SaveDevice(broker.EmplContID, token, "iOS"));
            Assert.Equal(("iOS", id), ((string)Log(token)["MobilePlatform"], Log(token)["EmplContDeviceLogID"].ToString()));
            // A Device field that isn't valid JSON answers an empty body.
            Assert.Equal("", await Site.Post("webapi/SaveEmplContDeviceLog.ashx", ("Device", "{not json")));
        }

        [Fact]
        public async Task DeviceAccessedDeactivateAndLogoutAreRecorded()
        {
            var broker = await Site.Register();
            string token = Guid.NewGuid().ToString();
            await SaveDevice(broker.EmplContID, token);
            // LastAccessed is cleared first, so the next assertion proves that DeviceAccessed
            // wrote it.
            Site.Db("UPDATE tblEmplContDeviceLog SET LastAccessed = NULL WHERE DeviceToken = @p0", token);
            string device = JsonSerializer.Serialize(new { DeviceToken = token });

            Assert.Equal("Success", Site.Json(await Site.Post("webapi/DeviceAccessed.ashx", ("Device", device))).GetProperty("status").GetString());
            Assert.NotEqual(DBNull.Value, Log(token)["LastAccessed"]);
            Assert.Equal("Success", Site.Json(await Site.Post("webapi/DeactivateDevice.ashx", ("Device", device))).GetProperty("status").GetString());
            // The row stays in place and DeactivateDevice sets IsActive to 'N'.
            Assert.Equal("N", Log(token)["IsActive"]);
            Assert.Equal("Hello World", await Site.Post("webapi/EmplLogout.ashx", ("Logout", JsonSerializer.Serialize(new { EmplContID = broker.EmplContID, DeviceToken = token }))));
            // Logout is recorded as one tblEmplLogout row for this contact and token.
            Assert.Equal(1, Site.Db("SELECT * FROM tblEmplLogout WHERE DeviceToken = @p0 AND EmplContID = @p1", token, broker.EmplContID).Rows.Count);
        }

        [Fact]
        public async Task GenericFileUploadWritesEachFileAndReportsBadBase64()
        {
            string name = Guid.NewGuid().ToString("N") + ".txt";
            // "hello"u8 gives the UTF-8 bytes, which are base64-encoded the way the handler
            // expects.
            string files = JsonSerializer.Serialize(new[] { new { file_name = name, file_base64_encoded = Convert.ToBase64String("hello"u8.ToArray()) } });
            Assert.Equal("Success", Site.Json(await Site.Post("webapi/GenericFileUpload.ashx", ("Files", files))).GetProperty("status").GetString());
            // The file lands under data/attachments of the site root, with the given name.
            Assert.Equal("hello", File.ReadAllText(Path.Combine(Site.Root, "data/attachments", name)));

            var bad = Site.Json(await Site.Post("webapi/GenericFileUpload.ashx", ("Files", "[{\"file_name\":\"x.txt\",\"file_base64_encoded\":\"not base64!\"}]")));
            Assert.Equal(500, bad.GetProperty("statusCode").GetInt32());
            // Bad base64 gives statusCode 500, with the exception message, which mentions Base-64,
            // in status.
            Assert.Contains("Base-64", bad.GetProperty("status").GetString());
        }
    }
}
