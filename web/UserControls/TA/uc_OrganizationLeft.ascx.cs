using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Threading;
using System.Data.SqlClient;
public partial class UserControls_TA_uc_OrganizationLeft : System.Web.UI.UserControl
{
    #region Declarations
    System.Resources.ResourceManager rm;
    CultureInfo ci;
    #endregion

    #region Events

    /// <summary>
    /// This event is used to Load the labels.
    /// </summary>
    /// <param name="sender">Object Instance</param>
    /// <param name="e">Event Arguments</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without an active language the user is sent back to the index page before any resources
        // are loaded.
        if (Session["Session_ActiveLanguage"] == null)
        {
            Response.Redirect("../index.aspx");
        }
        else
        {
            rm = new System.Resources.ResourceManager(Convert.ToString(Session["Session_ActiveLanguage"]), Assembly.Load("App_GlobalResources"));
            ci = Thread.CurrentThread.CurrentCulture;

        }
        // Left organization tree menu, taken from the session value "OrgLeftMenu".
        if (Convert.ToString(Session["OrgLeftMenu"]) != "")
            mnu.InnerHtml = Convert.ToString(Session["OrgLeftMenu"]);
    }

    #endregion

}
