/*
 * Renders the top navigation bar for a signed-in user and handles logout. Page_Load first checks
 * that the cache entry keyed by the upper-cased EmployeeId holds this session's id, and redirects
 * to the index page otherwise. It then fills the user label, builds the menu HTML through loadMenu
 * and loads the localized labels. loadMenu writes nested ul/li markup into divMenu: top-level
 * pages for the user group, their sub-pages, and report sub-menus. The WFH apply page is hidden
 * unless the employee is eligible. On logout, when the cache entry still exists, the logout time
 * is recorded, the entry is removed and the session is cleared.
 */
using System;
using System.Data;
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

public partial class UserControls_TA_uc_MainMenu : System.Web.UI.UserControl
{
    /// <summary>
    /// This is the pageId of the sub-menu entry that loadMenu leaves out when
    /// IsCurrentEmployeeWFHEligible returns false.
    /// </summary>
    const int WFHApplyPageId = 257;
    #region Declarations

    cls_Common objClsCommon = new cls_Common();
    /// <summary>
    /// Assigned in loadMenu and again in Page_Load from the session language. Every menu caption
    /// and label is looked up in it with the current thread culture.
    /// </summary>
    System.Resources.ResourceManager rm;
    CultureInfo ci;
    LoginListEventData loginList = new LoginListEventData();
    EmployeeEventData ObjEmployeeEventData = new EmployeeEventData();
    WFHEligibilityEventData objWFHEligibility = new WFHEligibilityEventData();
    #endregion

    #region Events

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["EmployeeId"] != null)
        {
            // Convert.ToString returns an empty string for a missing cache item, and that empty
            // value triggers the redirect.
            string CasheData = Convert.ToString(Cache[Session["EmployeeId"].ToString().ToUpper()]);
            if (CasheData == null || CasheData == string.Empty)
            {
                Response.Redirect("../index.aspx");
            }
            else
            {
                // The cached value is comma-separated, and its third field holds the session id
                // that owns the login, so a request from any other session is redirected. A value
                // with fewer than three fields throws IndexOutOfRangeException.
                string[] DataArray = CasheData.Split(',');
                string CacheSessionId = DataArray[2];
                if (Session.SessionID != CacheSessionId)
                {
                    Response.Redirect("../index.aspx");
                }
            }
        }

        // Names longer than 15 characters are cut to their first 15 characters plus "...". A
        // 20-character name therefore shows 15 characters and an ellipsis, while the tooltip keeps
        // the full name.
        if (Convert.ToString(Session["user"]).Length > 15)
        {
            lbl_user.Text = Convert.ToString(Session["user"]).Substring(0, 15) + "...";
            lbl_user.ToolTip = Convert.ToString(Session["user"]);
        }
        else
        {
            lbl_user.Text = Convert.ToString(Session["user"]);
            lbl_user.ToolTip = Convert.ToString(Session["user"]);
        }
        // loadMenu runs before the language check below. Both paths redirect when
        // Session_ActiveLanguage is missing, and Response.Redirect ends the request at that point.
        loadMenu();

        if (Session["Session_ActiveLanguage"] == null)
        {
            Response.Redirect("../index.aspx");
        }
        else
        {
            rm = new System.Resources.ResourceManager(Convert.ToString(Session["Session_ActiveLanguage"]), Assembly.Load("App_GlobalResources"));
            ci = Thread.CurrentThread.CurrentCulture;
            LoadStrings(ci);
        }

        // The localized message is placed inside a single-quoted JavaScript string. If the user
        // cancels the confirm dialog, it returns false and the postback does not happen.
        lbtn_logout.OnClientClick = "javascript:return confirm('" + rm.GetString("Alert_Logout", ci) + "');";

    }

    /// <summary>
    /// The logout time is written and the cache entry removed only when the cache still holds data
    /// for this employee. The redirect happens in every case.
    /// </summary>
    protected void lbtn_logout_Click(object sender, EventArgs e)
    {
        if (Session["EmployeeId"] != null)
        {
            string EmpId = Session["EmployeeId"].ToString();
            string CasheData = Convert.ToString(Cache[Session["EmployeeId"].ToString().ToUpper()]);
            if (CasheData != null && CasheData != string.Empty)
            {
                ObjEmployeeEventData.InsertUpdateLastLogout(EmpId);
                HttpContext.Current.Cache.Remove(Session["EmployeeId"].ToString().ToUpper());
                Session.Clear();
            }
        }
        HttpContext.Current.Response.Redirect("../index.aspx");
    }

    #endregion

    #region Methods

    private void loadMenu()
    {
        String LangName = string.Empty;

        if (Session["Session_ActiveLanguage"] == null)
        {
            Response.Redirect("../index.aspx");
        }
        else
        {
            LangName = Convert.ToString(Session["Session_ActiveLanguage"]);
            rm = new System.Resources.ResourceManager(LangName, Assembly.Load("App_GlobalResources"));
            ci = Thread.CurrentThread.CurrentCulture;

        }

        /*Demo has Standard and Express Version*/
        String type = string.Empty;
        // type stays empty unless Session["Demo"] is exactly "Standard" or "Express". It is passed
        // to the menu queries.
        if (Session["Demo"] != null)
        {
            if (Session["Demo"].ToString() == "Standard")
            {
                type = "Standard";
            }
            else if (Session["Demo"].ToString() == "Express")
            {
                type = "Express";
            }
        }
        cls_Common objCommon = new cls_Common();
        DataSet ds = new DataSet();
        DataSet ds_User = new DataSet();
        DataSet dsReportMenu = new DataSet();
        DataSet dsReports = new DataSet();

        int i = 0, j = 0;

        // The markup is built by concatenating strings, so every opening tag written here is
        // matched by the closing ul and div appended after the loop.
        divMenu.InnerHtml = "<div id='divMenu' class='menu'>";
        divMenu.InnerHtml += "<ul class='tabs'>";
        bool isWFHEligible = IsCurrentEmployeeWFHEligible();
        // A userGroup_Id of 0, including a missing session value, leaves the tab list empty.
        if (Convert.ToInt16(Session["userGroup_Id"]) != 0)
        {// Main Menu
            // Parent id 0 fetches the top-level pages. Each row's pageid is then passed back into
            // the same call to fetch that page's children.
            ds = objCommon.getUserMenu(0, Convert.ToInt16(Session["userGroup_Id"]), type);
            for (int m = 0; m <= ds.Tables[0].Rows.Count - 1; m++)
            {
                String DisplayName = ds.Tables[0].Rows[m]["displayName"].ToString();

                divMenu.InnerHtml += "<li class='hasmore'><a href='../" + ds.Tables[0].Rows[m]["path"] + "' title='" + rm.GetString(DisplayName, ci) + " '><span>" + rm.GetString(DisplayName, ci) + "</span> </a>";//

                ds_User = objCommon.getUserMenu(Convert.ToInt32(ds.Tables[0].Rows[m]["pageid"]), Convert.ToInt16(Session["userGroup_Id"]), type);
                divMenu.InnerHtml += "<ul class='dropdown'>";

                /*Sub Menu*/
                for (int k = 0; k <= ds_User.Tables[0].Rows.Count - 1; k++)
                {
                    // The row is skipped before any markup is written, so a hidden page leaves no
                    // empty li behind.
                    if (!isWFHEligible && Convert.ToInt32(ds_User.Tables[0].Rows[k]["pageId"]) == WFHApplyPageId)
                    {
                        continue;
                    }

                    String DisplayName_User = ds_User.Tables[0].Rows[k]["displayName"].ToString();
                    // Child links are relative to the first path segment of the parent page. For
                    // example, parent "Admin/Home.aspx" and child "Users.aspx" give href
                    // ../Admin/Users.aspx.
                    String[] ParentPath = ds.Tables[0].Rows[m]["path"].ToString().Split("/".ToCharArray());

                    if (ds_User.Tables[0].Rows[k]["path"].ToString() != string.Empty)
                    {
                        divMenu.InnerHtml += "<li class='hasmore'><a href='../" + ParentPath[0] + "/" + ds_User.Tables[0].Rows[k]["path"] + "' title='" + rm.GetString(DisplayName_User, ci) + " '>" + rm.GetString(DisplayName_User, ci) + " </a>";
                    }
                    else
                    {
                        // An entry with an empty path renders as a non-clickable header with an
                        // arrow span.
                        divMenu.InnerHtml += "<li class='hasmore'><a title='" + rm.GetString(DisplayName_User, ci) + " '><span class='nav-arrow'>" + rm.GetString(DisplayName_User, ci) + "</span> </a>";
                    }

                    // The report menu list is fetched again for every sub-menu row. A sub-page
                    // gets a nested dropdown of reports when its pageId equals a row's
                    // ParentIdForSubMenu.
                    dsReportMenu = objCommon.getReportMenu("ReportsMenu", Convert.ToInt16(Session["userGroup_Id"]));
                    for (i = 0; i <= dsReportMenu.Tables[0].Rows.Count - 1; i++)
                    {
                        if (ds_User.Tables[0].Rows[k]["pageId"].ToString() == dsReportMenu.Tables[0].Rows[i]["ParentIdForSubMenu"].ToString())
                        {
                            dsReports = objCommon.getReportMenu(dsReportMenu.Tables[0].Rows[i]["ParentIdForSubMenu"].ToString(), Convert.ToInt16(Session["userGroup_Id"]), type);
                            divMenu.InnerHtml += "<ul class='dropdown'>";
                            /*Reports SubMenu*/
                            for (j = 0; j <= dsReports.Tables[0].Rows.Count - 1; j++)
                            {
                                String DisplayNameReports = dsReports.Tables[0].Rows[j]["displayName"].ToString();
                                divMenu.InnerHtml += "<li class='hasmore'><a href='../" + ParentPath[0] + "/" + dsReports.Tables[0].Rows[j]["path"] + "' title='" + rm.GetString(DisplayNameReports, ci) + " '>" + rm.GetString(DisplayNameReports, ci) + "</a></li>";
                            }
                            divMenu.InnerHtml += "</ul>";
                        }
                    }
                    // Closing the li after any report lists keeps those nested dropdowns inside
                    // the sub-menu entry.
                    divMenu.InnerHtml += "</li>";
                }
                divMenu.InnerHtml += "</ul>";
                divMenu.InnerHtml += "</li>";
                // ds_User is reassigned on the next iteration, so this only releases the current
                // page's children.
                ds_User.Clear();
                ds_User.Dispose();
            }
        }
        divMenu.InnerHtml += "</ul>";
        divMenu.InnerHtml += "</div>";

        ds.Clear();
        ds.Dispose();

        // The active year setting comes from the application cache. Full month names in it are
        // shortened to three letters, so "April - March" displays as "Apr - Mar".
        String Year = Convert.ToString(Cache["ActiveYearSetting"]);
        if (Year != null && Year != "")
        {
            lblYear.Text = rm.GetString("Year", ci);
            lblYearData.Text = Year;
            if (lblYearData.Text.Contains("January"))
            {
                lblYearData.Text = lblYearData.Text.Replace("January", "Jan");
            }
            if (lblYearData.Text.Contains("February"))
            {
                lblYearData.Text = lblYearData.Text.Replace("February", "Feb");
            }
            if (lblYearData.Text.Contains("March"))
            {
                lblYearData.Text = lblYearData.Text.Replace("March", "Mar");
            }
            if (lblYearData.Text.Contains("April"))
            {
                lblYearData.Text = lblYearData.Text.Replace("April", "Apr");
            }
            if (lblYearData.Text.Contains("May"))
            {
                lblYearData.Text = lblYearData.Text.Replace("May", "May");
            }
            if (lblYearData.Text.Contains("June"))
            {
                lblYearData.Text = lblYearData.Text.Replace("June", "Jun");
            }
            if (lblYearData.Text.Contains("July"))
            {
                lblYearData.Text = lblYearData.Text.Replace("July", "Jul");
            }
            if (lblYearData.Text.Contains("August"))
            {
                lblYearData.Text = lblYearData.Text.Replace("August", "Aug");
            }
            if (lblYearData.Text.Contains("September"))
            {
                lblYearData.Text = lblYearData.Text.Replace("September", "Sep");
            }
            if (lblYearData.Text.Contains("October"))
            {
                lblYearData.Text = lblYearData.Text.Replace("October", "Oct");
            }
            if (lblYearData.Text.Contains("November"))
            {
                lblYearData.Text = lblYearData.Text.Replace("November", "Nov");
            }
            if (lblYearData.Text.Contains("December"))
            {
                lblYearData.Text = lblYearData.Text.Replace("December", "Dec");
            }
        }
        else
        {
            // Without a cached setting, only the value label is cleared.
            lblYearData.Text = string.Empty;
        }
    }

    /// <summary>
    /// Returns false when EmployeeCodeId is absent or when the query returns no table or no rows.
    /// Otherwise the first row's WFH_Eligible value decides, and Convert.ToBoolean throws if that
    /// value is DBNull.
    /// </summary>
    private bool IsCurrentEmployeeWFHEligible()
    {
        if (Session["EmployeeCodeId"] == null)
        {
            return false;
        }

        DataSet ds = objWFHEligibility.SelectEmployees(Convert.ToString(Session["EmployeeCodeId"]), string.Empty, 0);
        return ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && Convert.ToBoolean(ds.Tables[0].Rows[0]["WFH_Eligible"]);
    }

    /// <summary>
    /// Needs rm to be set already, so Page_Load calls this only after its language check.
    /// </summary>
    private void LoadStrings(System.Globalization.CultureInfo ci)
    {
        lbl_Login.Text = rm.GetString("Login", ci);
        lbtn_logout.Text = rm.GetString("btn_Logout", ci);
    }

    #endregion
}
