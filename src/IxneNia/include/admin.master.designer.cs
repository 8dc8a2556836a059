namespace IxneNia.include
{
    public partial class admin
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::IxneNia.Admin.control.MenuControl Menu;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder body;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder footer;
    }
}
