using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Web;
using System.Web.SessionState;

/// <summary>
/// Shared helpers: menus, parent levels, date conversion and mail.
/// </summary>
public class cls_Common
{
    DataSet dsParentLevels;

    /// <summary>
    /// The child pages of parentPageId that the user group may view, in order (pageId,
    /// displayName, path). An empty type means all.
    /// </summary>
    public DataSet getUserMenu(int parentPageId, int userGroupId, string type)
    {
        return DataAccess.Fill(
            "SELECT p.PageId, p.DisplayName, p.Path FROM Pages p JOIN UserGroupRights r ON r.PageId = p.PageId " +
            "WHERE p.ParentPageId = @parent AND r.UserGroup_Id = @group AND r.viewPrv = 1 AND (@type = '' OR p.Type = @type) " +
            "ORDER BY p.PageOrder",
            "@parent", parentPageId, "@group", userGroupId, "@type", type);
    }

    /// <summary>
    /// The ParentIdForSubMenu of each report group of the menu that the user group may see.
    /// </summary>
    public DataSet getReportMenu(string menuName, int userGroupId)
    {
        return DataAccess.Fill(
            "SELECT DISTINCT m.ParentIdForSubMenu FROM ReportMenu m JOIN UserGroupRights r ON r.PageId = m.ParentIdForSubMenu " +
            "WHERE m.MenuName = @menu AND r.UserGroup_Id = @group AND r.viewPrv = 1",
            "@menu", menuName, "@group", userGroupId);
    }

    /// <summary>
    /// The report links (displayName, path) of the report group under that page, in order.
    /// </summary>
    public DataSet getReportMenu(string parentIdForSubMenu, int userGroupId, string type)
    {
        return DataAccess.Fill(
            "SELECT m.DisplayName, m.Path FROM ReportMenu m JOIN UserGroupRights r ON r.PageId = m.ParentIdForSubMenu " +
            "WHERE m.ParentIdForSubMenu = @parent AND r.UserGroup_Id = @group AND r.viewPrv = 1 AND (@type = '' OR m.Type = @type) " +
            "ORDER BY m.ReportOrder",
            "@parent", Convert.ToInt32(parentIdForSubMenu), "@group", userGroupId, "@type", type);
    }

    /// <summary>
    /// Builds the left menu of the page's module: links to the pages under the module page
    /// that the user's group may view. It is kept in Session["OrgLeftMenu"].
    /// </summary>
    public void menu(string menuName, string pageId)
    {
        HttpSessionState session = HttpContext.Current.Session;
        DataTable module = DataAccess.Fill("SELECT m.PageId, m.Path FROM Pages p JOIN Pages m ON m.PageId = p.ParentPageId WHERE p.PageId = @id",
            "@id", Convert.ToInt32(pageId)).Tables[0];
        int parent = module.Rows.Count > 0 ? Convert.ToInt32(module.Rows[0]["PageId"]) : 0;
        string modulePath = module.Rows.Count > 0 ? Convert.ToString(module.Rows[0]["Path"]) : string.Empty;
        string type = Convert.ToString(session["Demo"]);
        if (type != "Standard" && type != "Express")
        {
            type = string.Empty;
        }
        ResourceManager rm = new ResourceManager(Convert.ToString(session["Session_ActiveLanguage"]), Assembly.Load("App_GlobalResources"));
        string folder = modulePath.Split('/')[0];

        string html = "<ul id='" + menuName + "' class='leftmenu'>";
        foreach (DataRow dr in getUserMenu(parent, Convert.ToInt32(session["userGroup_Id"]), type).Tables[0].Rows)
        {
            string name = HttpUtility.HtmlEncode(rm.GetString(Convert.ToString(dr["displayName"]), Thread.CurrentThread.CurrentCulture));
            html += Convert.ToString(dr["path"]) == string.Empty
                ? "<li>" + name + "</li>"
                : "<li><a href='../" + folder + "/" + dr["path"] + "'>" + name + "</a></li>";
        }
        session["OrgLeftMenu"] = html + "</ul>";
    }

    /// <summary>
    /// Keeps the levels above levelId, top first, for GetParentLevels: column 0 the level id,
    /// column 1 its name.
    /// </summary>
    public void GetParentLevels_FromLevelID(int levelId)
    {
        dsParentLevels = DataAccess.Fill(
            "SELECT Level_Id, Level_Name FROM OrgLevel WHERE Level_Order < (SELECT Level_Order FROM OrgLevel WHERE Level_Id = @id) " +
            "ORDER BY Level_Order",
            "@id", levelId);
    }

    public DataSet GetParentLevels()
    {
        return dsParentLevels;
    }

    /// <summary>
    /// A date typed in the user's format as a yyyy-MM-dd text, which Convert.ToDateTime reads
    /// the same in any culture. Text that does not fit the format throws.
    /// </summary>
    public string DateConvertion(string format, string text)
    {
        return DateTime.ParseExact(text, format, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sends the mail as HTML. When the MailPickupDirectory setting names a folder (relative to
    /// the web root or absolute), the mail is written there as an .eml file instead.
    /// </summary>
    public void SendMail(MailMessage mail)
    {
        mail.IsBodyHtml = true;
        SmtpClient client = new SmtpClient();
        string pickup = ConfigurationManager.AppSettings["MailPickupDirectory"];
        if (!string.IsNullOrEmpty(pickup))
        {
            client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
            client.PickupDirectoryLocation = Directory.CreateDirectory(Path.Combine(HttpRuntime.AppDomainAppPath, pickup)).FullName;
        }
        client.Send(mail);
    }
}
