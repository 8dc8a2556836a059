namespace IxneNia.Admin
{
    public partial class AdminLogin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox txtUserName;

        protected global::System.Web.UI.WebControls.TextBox txtPwd;

        protected global::System.Web.UI.WebControls.CheckBox idchkRemeber;

        protected global::System.Web.UI.WebControls.Label lbl;

        protected global::System.Web.UI.WebControls.Button btnLogin;
    }
}
