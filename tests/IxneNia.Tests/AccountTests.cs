/*
 * Exercises broker account flows end to end through the webapi handlers: registration, password
 * change, forgotten password, and the menu OTP. Each test registers its own broker through
 * Site.Register. It then checks the JSON answers, the rows read with Site.Db, and the mails and
 * SMS records read back per broker. A value produced by one handler, such as a mailed password or
 * a texted pin, is fed into the next handler to prove it works.
 */
using Xunit;

namespace IxneNia.Tests
{
    public class AccountTests
    {
        [Fact]
        public async Task InsertEmpanelmentRegistersTheFirmAndItsContact()
        {
            var broker = await Site.Register();
            var row = Site.Db("SELECT e.EmpanelmentName, e.Pan_No, c.Name, c.Mobile, c.Password FROM tblEmpanelmentContact c JOIN tblEmpanelment e ON e.EmplID = c.EmplID WHERE c.EmplContID = @p0", broker.EmplContID).Rows[0];
            // ItemArray follows the SELECT column order, and the stored password is the one given
            // at registration.
            Assert.Equal(new object[] { "Acme Realty", broker.Pan, "Ravi Kumar", broker.Mobile, "first-pass" }, row.ItemArray);
        }

        [Fact]
        public async Task ChangePasswordChecksTheOldOneAndMailsTheContact()
        {
            var broker = await Site.Register();
            // userid 0 matches no contact.
            Assert.Equal("Broker ID Not found", Site.Json(await Site.Get("webapi/ChangePassword.ashx?userid=0&old_password=x&new_password=y")).GetProperty("msg").GetString());
            var wrong = Site.Json(await Site.Get($"webapi/ChangePassword.ashx?userid={broker.EmplContID}&old_password=wrong&new_password=second"));
            // A wrong old password gives BadRequest and leaves the password unchanged, so the next
            // call can still use the first one.
            Assert.Equal(("BadRequest", "Please enter correct password"), (wrong.GetProperty("status").GetString(), wrong.GetProperty("msg").GetString()));

            var right = Site.Json(await Site.Get($"webapi/ChangePassword.ashx?userid={broker.EmplContID}&old_password=first-pass&new_password=second"));
            Assert.Equal("Success", right.GetProperty("status").GetString());
            Assert.Equal("second", Site.Db("SELECT Password FROM tblEmpanelmentContact WHERE EmplContID = @p0", broker.EmplContID).Rows[0][0]);
            // Exactly one mail is expected, from the successful change; the two failed attempts
            // send none.
            var mail = Assert.Single(Site.Mails(broker.Email));
            Assert.Equal("Password Changed", mail.Subject);
            Assert.Contains("Dear Ravi Kumar,", mail.HtmlBody);
        }

        [Fact]
        public async Task ForgotPasswordMailsANewPasswordThatLogsIn()
        {
            var broker = await Site.Register();
            Assert.Equal("Email ID Not found", Site.Json(await Site.Get("webapi/ForgotPassword.ashx?Email=nobody@broker.example")).GetProperty("msg").GetString());

            Assert.Equal("Success", Site.Json(await Site.Get("webapi/ForgotPassword.ashx?Email=" + broker.Email)).GetProperty("status").GetString());
            string body = Assert.Single(Site.Mails(broker.Email)).HtmlBody;
            // The new password is taken from the mail as the six word characters between "is " and
            // a dot. It then serves as old_password below.
            string password = System.Text.RegularExpressions.Regex.Match(body, "is (\\w{6})\\.").Groups[1].Value;
            Assert.Contains("Dear Ravi Kumar,", body);
            var change = Site.Json(await Site.Get($"webapi/ChangePassword.ashx?userid={broker.EmplContID}&old_password={password}&new_password=third"));
            Assert.Equal("Success", change.GetProperty("status").GetString());
        }

        [Fact]
        public async Task MenuOtpIsTextedOnceAndMailedEachTimeThenVerified()
        {
            var unknown = Site.Json(await Site.Get("webapi/GetOTPForMenu.ashx?userid=0"));
            Assert.Equal(("Error", "Broker ID Not found"), (unknown.GetProperty("status").GetString(), unknown.GetProperty("msg").GetString()));
            var broker = await Site.Register();
            // The OTP is requested twice. The assertions below expect a single SMS for the mobile
            // but two mails, and both mails hold that same pin.
            await Site.Get("webapi/GetOTPForMenu.ashx?userid=" + broker.EmplContID);
            await Site.Get("webapi/GetOTPForMenu.ashx?userid=" + broker.EmplContID);

            var sms = Assert.Single(Site.Records("sms").Where(r => r.GetProperty("to").GetString() == broker.Mobile));
            Assert.Equal("117", sms.GetProperty("template").GetString());
            // The pin is the first run of six digits in the text.
            string pin = System.Text.RegularExpressions.Regex.Match(sms.GetProperty("text").GetString(), "\\d{6}").Value;
            var mails = Site.Mails(broker.Email);
            Assert.Equal(2, mails.Count);
            Assert.All(mails, m => Assert.Contains(pin, m.HtmlBody));

            Assert.Equal("Success", Site.Json(await Site.Get($"webapi/verifyOTP.ashx?userid={broker.EmplContID}&otp={pin}")).GetProperty("msg").GetString());
            // A pin that wasn't issued answers InValid.
            Assert.Equal("InValid", Site.Json(await Site.Get($"webapi/verifyOTP.ashx?userid={broker.EmplContID}&otp=000000")).GetProperty("msg").GetString());
        }
    }
}
