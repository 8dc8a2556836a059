/*
 * Checks an administrator's user name and password against tblAdmins and starts their session. On
 * a match, the row's userid, type and region go into Session, and the user is redirected to
 * PushNotification.aspx according to type. The "SA" type first calls getToken, which posts to a
 * URL built from AppSettings and keeps the returned access_token in Session. With no match, an
 * alert is shown instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaldebexCP;
using System.Net;
using System.Collections.Specialized;
using System.Web.Script.Serialization;
using System.Configuration;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace IxneNia.Admin
{
    public partial class AdminLogin : System.Web.UI.Page
    {
        WellenexCPDataContext dataContext = new WellenexCPDataContext();
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        protected void btnLogin_Click(object sender, EventArgs e)
        {
            // Both inputs are trimmed before matching. The query is deferred, so Count() and the
            // foreach below each run it.
            var row = from u in dataContext.tblAdmins where u.username == txtUserName.Text.Trim() && u.password == txtPwd.Text.Trim() select u;
            if (row.Count() > 0)
            {
                // Session.Add overwrites existing keys, so if several rows match, the values of
                // the last one remain.
                foreach (tblAdmin user in row)
                {
                    Session.Add("User", user.userid);
                    Session.Add("type", user.type);
                    Session.Add("region", user.region);
                }

                // Response.Redirect ends the response, so only the first matching branch runs. Any
                // other type stays on this page without a message.
                if (Convert.ToString(Session["type"]) == "SA")
                {
                    // Called before the redirect so the token is already in Session when the next
                    // page loads.
                    getToken();
                    Response.Redirect("PushNotification.aspx");  


                }
                if (Convert.ToString(Session["type"]) == "admin")
                {

                    Response.Redirect("PushNotification.aspx");

                }
                if (Convert.ToString(Session["type"]) == "subadmin")
                {
                    Response.Redirect("PushNotification.aspx");    
                }
            }
            else
                ClientScript.RegisterStartupScript(this.GetType(), "js", "<script languange='javascript'>alert('UserName and Password Mismatch');</script>");
        }
        protected void getToken()
        {
            using (WebClient wb = new WebClient())
            {
                 NameValueCollection data = new NameValueCollection();
                data["param1"] = "";
                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;               
                Uri tokenUri = new Uri(ConfigurationManager.AppSettings["SFDCURL"] + ConfigurationManager.AppSettings["GRANTSERVICE"] + "&client_id=" + ConfigurationManager.AppSettings["CLIENTID"] + "&client_secret=" + ConfigurationManager.AppSettings["CLIENTSECRET"] + "&username=" + ConfigurationManager.AppSettings["USERNAME"] + "&password=" + ConfigurationManager.AppSettings["Password"]);
                var response = wb.UploadValues(tokenUri, data);
                string responseInString = System.Text.Encoding.UTF8.GetString(response);
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // The reply must be a JSON object holding "access_token", or the cast or the key
                // lookup throws.
                var tokenResponse = (Dictionary<string, object>)serializer.DeserializeObject(responseInString);
                string val = tokenResponse["access_token"].ToString();
                Session["access_token"] = val;              
                ClientScript.RegisterStartupScript(this.GetType(), "js", "<script>console.log(val);</script>");
            }       
            }
    }
}
