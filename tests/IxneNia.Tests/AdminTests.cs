/*
 * Tests the web-forms admin area: the start pages redirect to the log-in, log-in works by posting
 * the AdminLogin.aspx form, and each admin type sees its own menu items. LogIn fetches the form,
 * replays its hidden state fields and keeps the cookies, so later requests through
 * Site.Client(cookies) are logged in. AddAdmin seeds a tblAdmin row with password 'secret' and a
 * unique name.
 */
using System.Net;
using Xunit;

namespace IxneNia.Tests
{
    public class AdminTests
    {
        static async Task<(HttpResponseMessage, string, CookieContainer)> LogIn(string user, string password)
        {
            // A fresh container per log-in keeps the sessions of different tests apart, and the
            // container is returned for reuse.
            var cookies = new CookieContainer();
            var client = Site.Client(cookies);
            string page = await client.GetStringAsync("Admin/AdminLogin.aspx");
            // A web-forms postback needs the page's __VIEWSTATE and __EVENTVALIDATION values, so
            // both are copied from the GET response.
            var response = await client.PostAsync("Admin/AdminLogin.aspx", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__VIEWSTATE"] = Site.Field(page, "__VIEWSTATE"),
                ["__EVENTVALIDATION"] = Site.Field(page, "__EVENTVALIDATION"),
                ["txtUserName"] = user, ["txtPwd"] = password, ["btnLogin"] = "Login"
            }));
            return (response, await response.Content.ReadAsStringAsync(), cookies);
        }

        static string AddAdmin(string type)
        {
            // The type prefix plus eight hex characters of a new GUID keeps admin names unique
            // across runs.
            string name = type + Guid.NewGuid().ToString("N")[..8];
            Site.Db("INSERT INTO tblAdmin (username, password, type, region) VALUES (@p0, 'secret', @p1, 'West')", name, type);
            return name;
        }

        [Fact]
        public async Task StartPageRedirectsToAdminLogIn()
        {
            foreach (string url in new[] { "", "Default.aspx" })
            {
                var response = await Site.Client().GetAsync(url);
                // Both the root and Default.aspx answer 302 Found to the admin log-in page.
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.EndsWith("Admin/AdminLogin.aspx", response.Headers.Location.ToString());
            }
        }

        [Fact]
        public async Task AdminLogsInAndSeesTheMenuWithoutTheHiddenItems()
        {
            var (response, _, cookies) = await LogIn(AddAdmin("admin"), "secret");
            Assert.Equal("/Admin/PushNotification.aspx", response.Headers.Location.ToString());
            string page = await Site.Client(cookies).GetStringAsync("Admin/PushNotification.aspx");
            Assert.Contains("Push Notification", page);
            // For type 'admin', these li IDs must not be in the rendered markup at all, not merely
            // hidden.
            Assert.DoesNotContain("Menu_UserLi", page);
            Assert.DoesNotContain("Menu_DataDetailsLi", page);
        }

        [Fact]
        public async Task SuperAdminGetsATokenAndSeesEveryMenuItem()
        {
            // Token records are counted before the log-in, so the test can require exactly one
            // more after an SA log-in.
            int tokens = Site.Records("tokens").Count;
            var (response, _, cookies) = await LogIn(AddAdmin("SA"), "secret");
            Assert.Equal("/Admin/PushNotification.aspx", response.Headers.Location.ToString());
            Assert.Equal(tokens + 1, Site.Records("tokens").Count);
            string page = await Site.Client(cookies).GetStringAsync("Admin/PushNotification.aspx");
            Assert.Contains("Menu_UserLi", page);
            Assert.Contains("Menu_DataDetailsLi", page);
        }

        [Fact]
        public async Task WrongPasswordShowsTheMismatchAlert()
        {
            var (response, page, _) = await LogIn(AddAdmin("admin"), "wrong");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // A failed log-in stays on the page with 200 and renders a script alert.
            Assert.Contains("alert('UserName and Password Mismatch')", page);
        }

        [Fact]
        public async Task AdminPagesNeedALogIn()
        {
            var response = await Site.Client().GetAsync("Admin/PushNotification.aspx");
            // Without log-in cookies, an admin page redirects to the log-in.
            Assert.Equal("/Admin/AdminLogin.aspx", response.Headers.Location.ToString());
        }
    }
}
