namespace IxneNia.Admin.control
{
    /// <summary>
    /// The admin menu; admin.master looks its li items up by ID.
    /// </summary>
    public partial class MenuControl : System.Web.UI.UserControl
    {
    }
}
