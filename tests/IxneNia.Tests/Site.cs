/*
 * Gives tests one way into the running site: HTTP calls, its MySQL database, the Maildir where
 * sent mail lands, and JSON-lines files of recorded SMS, push and token calls. Each call opens its
 * own HttpClient or database connection and keeps no state besides the fixed paths. Register is
 * the common setup: it posts a new firm through the empanelment endpoint with a random email,
 * mobile and PAN, and returns the IDs the site assigned. The assembly attribute turns off parallel
 * test runs, since tests share one database and read counts and latest records from shared files.
 */
using System.Data;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using MimeKit;
using MySqlConnector;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace IxneNia.Tests
{
    /// <summary>
    /// Reaches the site that ./run.sh started: HTTP, its database, its Maildir and the stand-in's records.
    /// </summary>
    public static class Site
    {
        /// <summary>
        /// Both paths climb five folders up from the test output folder. Run holds the Maildir and
        /// the record files.
        /// </summary>
        static readonly string Run = Path.Combine(AppContext.BaseDirectory, "../../../../../.run");
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../src/IxneNia"));

        /// <summary>
        /// Redirects are not followed, so a test sees the redirect response itself. Each client
        /// gets its own cookie jar unless one is passed in, and calls may take up to three minutes.
        /// </summary>
        public static HttpClient Client(CookieContainer cookies = null) =>
            new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = cookies ?? new CookieContainer() })
            { BaseAddress = new Uri("http://127.0.0.1:8080/"), Timeout = TimeSpan.FromMinutes(3) };

        /// <summary>
        /// GetStringAsync throws on a non-success status, so a failing endpoint fails the test
        /// here.
        /// </summary>
        public static async Task<string> Get(string url) => await Client().GetStringAsync(url);

        public static async Task<string> Post(string url, params (string, string)[] form)
        {
            // Unlike Get, the status is not checked, and the body is returned even for an error
            // status.
            var response = await Client().PostAsync(url, new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));
            return await response.Content.ReadAsStringAsync();
        }

        public static JsonElement Json(string text) => JsonDocument.Parse(text).RootElement;

        public static DataTable Db(string sql, params object[] values)
        {
            using var con = new MySqlConnection("Server=127.0.0.1;Port=3307;Database=ixnenia;User ID=ixnenia;Password=ixnenia;SslMode=None");
            using var cmd = new MySqlCommand(sql, con);
            // Values bind in order as @p0, @p1 and so on, matching the placeholders in the SQL
            // text.
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            con.Open();
            var table = new DataTable();
            // The tests' INSERT followed by SELECT LAST_INSERT_ID() commands read the new ID from
            // the first row of this table.
            table.Load(cmd.ExecuteReader());
            return table;
        }

        /// <summary>The messages the mail sink holds for this address, oldest first.</summary>
        public static List<MimeMessage> Mails(string to) =>
            Directory.GetFiles(Path.Combine(Run, "Maildir/new")).OrderBy(File.GetLastWriteTimeUtc).Select(f => MimeMessage.Load(f))
                .Where(m => m.To.Mailboxes.Any(a => a.Address == to)).ToList();

        /// <summary>What the stand-in recorded: sms, push or tokens.</summary>
        public static List<JsonElement> Records(string kind)
        {
            // A kind with no file yet gives an empty list instead of an error.
            string file = Path.Combine(Run, "standin", kind + ".jsonl");
            return File.Exists(file) ? File.ReadAllLines(file).Select(Json).ToList() : new List<JsonElement>();
        }

        /// <summary>Registers a new broker firm with its contact through InsertEmpanelment.</summary>
        public static async Task<Broker> Register(string pan = null)
        {
            // A random email, mobile and PAN keep each registration apart. The mobile is 98 plus
            // eight digits, ten in all, and a caller can pass a PAN to use a set one.
            var broker = new Broker { Email = Guid.NewGuid().ToString("N")[..10] + "@broker.example", Mobile = "98" + Random.Shared.Next(10000000, 99999999), Pan = pan ?? "PAN" + Random.Shared.Next(1000000, 9999999) };
            // The firm goes as JSON in the empl form field, and the first row of the data array
            // holds the new IDs.
            var data = Json(await Post("webapi/InsertEmpanelment.ashx", ("empl", JsonSerializer.Serialize(new
            {
                EmpanelmentName = "Acme Realty", Pan_No = broker.Pan, Name = "Ravi Kumar", broker.Email, broker.Mobile, Password = "first-pass",
                RegAddress = "1 Main Road", RegCity = "Pune", RegState = "MH", RegCountry = "India", RegZipCode = "411001"
            })))).GetProperty("data")[0];
            // The IDs arrive as numbers and are kept as strings because the tests paste them into
            // query strings and JSON.
            broker.EmplID = data.GetProperty("EmplID").GetInt32().ToString();
            broker.EmplContID = data.GetProperty("EmplContID").GetInt32().ToString();
            return broker;
        }

        /// <summary>
        /// Reads the value attribute of the element with this id and decodes its HTML entities. If
        /// nothing matches, the result is an empty string.
        /// </summary>
        public static string Field(string html, string name) =>
            WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value);
    }

    /// <summary>
    /// Holds the IDs the site assigned to a registered broker, together with the email, mobile and
    /// PAN it was registered with.
    /// </summary>
    public class Broker
    {
        public string EmplID, EmplContID, Email, Mobile, Pan;
    }
}
