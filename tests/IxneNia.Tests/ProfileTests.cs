/*
 * Exercises the profile endpoint, where each call picks one module through the query string, and
 * also the EOI OTP endpoint. Profile appends its argument right after module=, so each call passes
 * the module name and its other parameters as one string, and it returns the response's data
 * element. Tests register a fresh broker, change the contact number, email and addresses, and
 * submit RERA and GST lists. Results are checked against direct database reads, mails in the
 * Maildir and recorded SMS or token calls. LastPin reads the code from the latest SMS, so it must
 * run after the send step.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace IxneNia.Tests
{
    public class ProfileTests
    {
        static async Task<JsonElement> Profile(string query) => Site.Json(await Site.Get("godrejapi/GetProfileData.ashx?module=" + query)).GetProperty("data");

        /// <summary>
        /// Takes the last SMS to that number and the first run of six digits in its text. Last
        /// throws if no SMS went to the number.
        /// </summary>
        static string LastPin(string mobile) => Regex.Match(Site.Records("sms").Last(r => r.GetProperty("to").GetString() == mobile).GetProperty("text").GetString(), "\\d{6}").Value;

        /// <summary>
        /// Reads the mobile straight from the table, so the update is checked apart from what the
        /// endpoint answers.
        /// </summary>
        static string Mobile(Broker b) => (string)Site.Db("SELECT Mobile FROM tblEmpanelmentContact WHERE EmplContID = @p0", b.EmplContID).Rows[0][0];

        [Fact]
        public async Task BaseAndGetAllAnswerTheBrokersProfile()
        {
            var b = await Site.Register();
            // base answers an array whose first row carries the PAN given at registration.
            Assert.Equal(b.Pan, (await Profile("base&userid=" + b.EmplContID))[0].GetProperty("Pan_No").GetString());
            var all = (await Profile("get_all&userid=" + b.EmplContID))[0];
            Assert.Equal(("Acme Realty", "Pune"), (all.GetProperty("EmpanelmentName").GetString(), all.GetProperty("RegCity").GetString()));
        }

        [Fact]
        public async Task ContactNumberChangesOnlyWithTheOtpAndTheOwnLogIn()
        {
            var b = await Site.Register();
            // The new number starts with 97 while registration uses 98, so the two never match.
            // login carries the password that Register set.
            string to = "97" + Random.Shared.Next(10000000, 99999999), login = $"&input_user={b.Email}&input_pass=first-pass";
            // send_otp echoes the new number in its answer and texts a code to it.
            Assert.Contains(to, (await Profile($"send_otp&userid={b.EmplContID}&new_contact={to}")).GetString());
            string pin = LastPin(to), submit = $"submit_otp&userid={b.EmplContID}&new_contact={to}&old_contact={b.Mobile}";

            // A wrong code with the right password, then the right code with a wrong password,
            // must each be refused and leave the stored mobile unchanged. Only both right gives
            // Updated.
            Assert.NotEqual("Updated", (await Profile($"{submit}&txtVerifyOtp=000000{login}")).GetString());
            Assert.NotEqual("Updated", (await Profile($"{submit}&txtVerifyOtp={pin}&input_user={b.Email}&input_pass=wrong")).GetString());
            Assert.Equal(b.Mobile, Mobile(b));
            Assert.Equal("Updated", (await Profile($"{submit}&txtVerifyOtp={pin}{login}")).GetString());
            Assert.Equal(to, Mobile(b));
            // The change sends exactly one mail, to the broker's own address.
            Assert.Equal("Contact Number Change Request", Assert.Single(Site.Mails(b.Email)).Subject);
        }

        [Fact]
        public async Task EmailAndAddressesChangeWithAlerts()
        {
            var b = await Site.Register();
            string email = "new-" + b.Email;
            // reragst_login checks a user and password pair, and a wrong password answers Invalid.
            Assert.Equal("Invalid", (await Profile($"reragst_login&userid={b.EmplContID}&input_user={b.Email}&input_pass=wrong")).GetString());
            // The email change logs in with the old address, and its alert goes to the old address
            // and names the new one.
            Assert.Equal("Updated", (await Profile($"email&userid={b.EmplContID}&oldEmail={b.Email}&newEmail={email}&input_user={b.Email}&input_pass=first-pass")).GetString());
            Assert.Contains("will be " + email, Assert.Single(Site.Mails(b.Email)).HtmlBody);
            // After the change, the new address logs in with the same password.
            Assert.Equal("Valid", (await Profile($"reragst_login&userid={b.EmplContID}&input_user={email}&input_pass=first-pass")).GetString());

            // From here, logins use the new address, and the communication address alert goes
            // there.
            Assert.Equal("Updated", (await Profile($"comm_addr&userid={b.EmplContID}&oldCommAddress=1 Main Road&newCommAddress=9 Hill Road&newCommCity=Nashik&input_user={email}&input_pass=first-pass")).GetString());
            Assert.Contains("to 9 Hill Road, Nashik", Assert.Single(Site.Mails(email)).HtmlBody);
            // The registered address change passes a proof file name and no login pair.
            Assert.Equal("Updated", (await Profile($"reg_addr&userid={b.EmplContID}&newRegAddress=5 Park Street&newRegCity=Thane&addrProof=proof.pdf")).GetString());
            var all = (await Profile("get_all&userid=" + b.EmplContID))[0];
            // get_all must now show the new communication address, the new registered address and
            // the registered city Thane.
            Assert.Equal(("9 Hill Road", "5 Park Street", "Thane"), (all.GetProperty("CommAddress").GetString(), all.GetProperty("RegAddress").GetString(), all.GetProperty("RegCity").GetString()));
        }

        [Fact]
        public async Task ReraAndGstDocumentsAreAddedWhenFlagged()
        {
            var b = await Site.Register();
            // Only the MH RERA entry has insertflag set, so exactly one document is expected. The
            // KA entry is sent but not added.
            string rera = JsonSerializer.Serialize(new { list = new[] { new { emplid = b.EmplID, state = "MH", rerano = "R-1", insertflag = true }, new { emplid = b.EmplID, state = "KA", rerano = "R-2", insertflag = false } } });
            string gst = JsonSerializer.Serialize(new { list = new[] { new { emplid = b.EmplID, state = "MH", gstno = "G-1", insertflag = false } } });
            Assert.Equal("Added", (await Profile("rera_submit&data=" + Uri.EscapeDataString(rera))).GetString());
            // A list with no flagged entry answers no_insertflag, and no GST document is stored.
            Assert.Equal("no_insertflag", (await Profile("gst_submit&data=" + Uri.EscapeDataString(gst))).GetString());
            var docs = await Profile($"get_reragst&userid={b.EmplContID}&doctype=GET_RERA");
            // emplid comes back as a string equal to the EmplID from registration.
            Assert.Equal(("R-1", b.EmplID), (Assert.Single(docs.EnumerateArray()).GetProperty("rerano").GetString(), docs[0].GetProperty("emplid").GetString()));
            Assert.Equal(0, (await Profile($"get_reragst&userid={b.EmplContID}&doctype=GET_GST")).GetArrayLength());
        }

        [Fact]
        public async Task GetTokenAnswersTheOAuthToken()
        {
            // getToken needs no user, and its answer must match the access_token in the latest
            // recorded token call.
            string token = (await Profile("getToken")).GetString();
            Assert.Equal(Site.Records("tokens").Last().GetProperty("access_token").GetString(), token);
        }

        [Fact]
        public async Task EoiOtpIsTextedAndChecked()
        {
            var b = await Site.Register();
            // The 96 prefix keeps this number apart from the 97 and 98 numbers the other tests
            // use. The mobile is passed without its country code.
            string mobile = "96" + Random.Shared.Next(10000000, 99999999), eoi = $"webapi/GetEOIOTP.ashx?userid={b.EmplContID}&mobile={mobile}";
            Assert.Equal("OTP sent successfully", Site.Json(await Site.Get($"{eoi}&module=send_otp&countrycode=%2B91&cp_name=Acme Realty&project_name=Godrej Bay")).GetProperty("data").GetString());
            // %2B is the URL-encoded plus sign, so the SMS goes to +91 followed by the mobile, and
            // its text names the project and the firm.
            string text = Site.Records("sms").Last(r => r.GetProperty("to").GetString() == "+91" + mobile).GetProperty("text").GetString();
            Assert.Contains("Godrej Bay with our channel partner Acme Realty", text);
            // A wrong code is refused first, then the code from the same SMS is accepted.
            Assert.Equal("Invalid OTP", Site.Json(await Site.Get($"{eoi}&module=submit_otp&OTP=000000")).GetProperty("data").GetString());
            Assert.Equal("OTP verified", Site.Json(await Site.Get($"{eoi}&module=submit_otp&OTP={LastPin("+91" + mobile)}")).GetProperty("data").GetString());
        }
    }
}
