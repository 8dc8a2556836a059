/*
 * Guards every admin page built on this master and trims the menu by role. When Session has no
 * User value, the request is redirected to AdminLogin.aspx. For the "admin" type, eleven menu
 * items are hidden, while other types keep the full menu.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace IxneNia.include
{
    public partial class admin : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect ends the response, so the block below runs only for a signed-in
            // user. The relative URL resolves against the requesting page's folder.
            if (string.IsNullOrEmpty(Convert.ToString(Session["User"]))) Response.Redirect("AdminLogin.aspx");
            {
                if (Convert.ToString(Session["type"]) == "admin")
                {
                    // Each id must exist inside the Menu control. FindControl returns null for a
                    // missing one, and setting Visible would then throw.
                    HtmlControl userLi = (HtmlControl)Menu.FindControl("UserLi");
                    userLi.Visible = false;
                    HtmlControl bannerLi = (HtmlControl)Menu.FindControl("BannerLi");
                    bannerLi.Visible = false;
                    HtmlControl masterLi = (HtmlControl)Menu.FindControl("MasterLi");
                    masterLi.Visible = false;
                    HtmlControl projectsLi = (HtmlControl)Menu.FindControl("ProjectsLi");
                    projectsLi.Visible = false;
                    HtmlControl enquiryLi = (HtmlControl)Menu.FindControl("EnquiryLi");
                    enquiryLi.Visible = false;
                    HtmlControl eventsLi = (HtmlControl)Menu.FindControl("EventsLi");
                    eventsLi.Visible = false;
                    HtmlControl newsLi = (HtmlControl)Menu.FindControl("NewsLi");
                    newsLi.Visible = false;
                    HtmlControl offersLi = (HtmlControl)Menu.FindControl("OffersLi");
                    offersLi.Visible = false;
                    HtmlControl propertyLi = (HtmlControl)Menu.FindControl("PropertyLi");
                    propertyLi.Visible = false;
                    HtmlControl subAdminLi = (HtmlControl)Menu.FindControl("SubAdminLi");
                    subAdminLi.Visible = false;
                    HtmlControl dataDetailsLi = (HtmlControl)Menu.FindControl("DataDetailsLi");
                    dataDetailsLi.Visible = false;
                }
            }
        }
    }
}
