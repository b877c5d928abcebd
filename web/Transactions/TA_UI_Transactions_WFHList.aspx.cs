/*
 * Lists work-from-home requests in a DevExpress grid, filtered by employee name, employee ID, date
 * range, reason and status, and lets users withdraw, delete or edit a request. Every load reads
 * the user's identity and group from session, sets button and column visibility from the rights
 * row for menu 339, and rebinds the grid. The first non-postback load also redirects away when
 * that rights row is missing. BindGrid picks one of three queries by role and adds
 * session-formatted display columns before binding. Withdraw and delete read the request before
 * changing its status, so the email sent afterwards can still describe it to the reporting-to
 * person.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Resources;
using System.Globalization;
using System.Threading;
using System.Text;
using System.Data.SqlClient;
using System.Configuration.Assemblies;
using System.Net.Mail;
using System.Reflection;
using DevExpress.Web;

public partial class Transactions_TA_UI_Transactions_WFHList : Base.BasePage
{
    /// <summary>
    /// Built on every load from the active-language session value and used only for the localized
    /// email subject and labels.
    /// </summary>
    private ResourceManager rm;
    private CultureInfo ci;
    /// <summary>
    /// Convert.ToInt32 of a missing session value gives 0, so an absent EmpAutoID becomes user id
    /// 0.
    /// </summary>
    private int gintUserId;
    private string gstrUserGroupName;
    private bool gblnIsSuperAdmin;
    private bool gblnIsIndividualUser;
    /// <summary>
    /// These three rights start false and are set by LoadGridActionRights on every request, because
    /// page fields do not survive postbacks.
    /// </summary>
    private bool gblnRightView;
    private bool gblnRightDelete;
    private bool gblnRightModify;

    /// <summary>
    /// Data-access helpers, created fresh for each request along with the page instance.
    /// </summary>
    private WFHEventData objWFH = new WFHEventData();
    private cls_Common objCommon = new cls_Common();
    private Cls_CheckUser objCheckUser = new Cls_CheckUser();
    private PermissionEventData objPermission = new PermissionEventData();
    private LeaveApplicationEventData objLeaveApplicationEventData = new LeaveApplicationEventData();

    protected override void Page_Load(object sender, EventArgs e)
    {
        // Base page load runs before any session value is read here.
        base.Page_Load(sender, e);

        gintUserId = Convert.ToInt32(Session["EmpAutoID"]);
        gstrUserGroupName = Convert.ToString(Session["UserGroupName"]);
        // The group name must match exactly, including case, to count as super admin.
        gblnIsSuperAdmin = gstrUserGroupName == "SuperAdmin";
        gblnIsIndividualUser = Convert.ToString(Session["IndividualUsers"]) == "True";

        // Rights must load before BindGrid, because column visibility and CanShowWFHViewIcon
        // depend on the rights fields.
        LoadGridActionRights();

        // The session language value is used as the resource base name, looked up in the
        // App_GlobalResources assembly.
        rm = new ResourceManager(Convert.ToString(Session["Session_ActiveLanguage"]),
            Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        grv_WFH.Styles.CssFilePath = Convert.ToString(Session["GridCSS"]);

        // Only super admin and non-individual users see the Employee ID / Employee Name columns and filters.
        bool blnShowEmpColumns = (gblnIsSuperAdmin || !gblnIsIndividualUser);
        // Columns are addressed by position, so reordering grid columns in the markup changes
        // which ones are hidden.
        grv_WFH.Columns[0].Visible = blnShowEmpColumns;
        grv_WFH.Columns[1].Visible = blnShowEmpColumns;
        if (blnShowEmpColumns)
        {
            // The header is only overwritten here; otherwise it keeps its markup text.
            lbl_Header.Text = "Work From Home";
        }
        trEmployeeDetails.Visible = blnShowEmpColumns;

        Hidden1.Value = Convert.ToString(Session["IDateFormat"]);

        // The menu setup and the redirecting rights check run only on the first load, not on
        // postbacks.
        if (!Page.IsPostBack)
        {
            objCommon.menu("WFH", "339");
            UserRights();
        }
        // The grid binds on every load, including postbacks, before any button handler runs;
        // handlers that change filters or data bind again.
        BindGrid();
    }

    private void UserRights()
    {
        // Zero rows means the user's group has no entry for menu 339. Response.Redirect then ends
        // the request.
        DataSet dsRights = objCheckUser.checkRights(339, Convert.ToInt32(Session["userGroup_Id"]), "");
        if (dsRights.Tables[0].Rows.Count == 0)
        {
            Response.Redirect("TransactionLandingPage.aspx");
        }
    }

    private void LoadGridActionRights()
    {
        // Reset first, so an exception in the lookup below leaves every right false.
        gblnRightView = false;
        gblnRightDelete = false;
        gblnRightModify = false;

        bool blnAddPrv = false;
        try
        {
            DataSet dsRights = objCheckUser.checkRights(339,
                Convert.ToInt32(Session["userGroup_Id"]), "");
            if (dsRights != null && dsRights.Tables.Count > 0 && dsRights.Tables[0].Rows.Count > 0)
            {
                // viewPrv only needs to convert to true, while addPrv, deletePrv and modifyPrv
                // must equal exactly 1. For example, a deletePrv of 2 gives no delete right.
                gblnRightView = dsRights.Tables[0].Rows[0]["viewPrv"] != DBNull.Value &&
                    Convert.ToBoolean(dsRights.Tables[0].Rows[0]["viewPrv"]);
                blnAddPrv = dsRights.Tables[0].Rows[0]["addPrv"] != DBNull.Value &&
                    Convert.ToInt32(dsRights.Tables[0].Rows[0]["addPrv"]) == 1;
                gblnRightDelete = dsRights.Tables[0].Rows[0]["deletePrv"] != DBNull.Value &&
                    Convert.ToInt32(dsRights.Tables[0].Rows[0]["deletePrv"]) == 1;
                gblnRightModify = dsRights.Tables[0].Rows[0]["modifyPrv"] != DBNull.Value &&
                    Convert.ToInt32(dsRights.Tables[0].Rows[0]["modifyPrv"]) == 1;
            }
        }
        catch
        {
            // keep the safe "no rights" defaults if this pre-load lookup fails
        }

        // Columns 13 and 15 are the edit and delete columns by position, hidden unless the
        // matching right is held.
        btn_add.Visible = blnAddPrv;
        grv_WFH.Columns[13].Visible = gblnRightModify;
        grv_WFH.Columns[15].Visible = gblnRightDelete;
    }

    /// <summary>
    /// Checks run in order: super admin or special rights always see the icon; an individual user
    /// sees it on their own rows; anyone else needs viewPrv. For example, an individual user with
    /// EmpAutoID 42 sees it on rows whose employee id is 42 even without viewPrv.
    /// </summary>
    protected bool CanShowWFHViewIcon(object empIdObj)
    {
        if (gblnIsSuperAdmin || Convert.ToString(Session["HasSpecialRights"]) == "True")
            return true;
        if (gblnIsIndividualUser &&
            Convert.ToString(empIdObj) == Convert.ToString(Session["EmpAutoID"]))
            return true;
        return gblnRightView;
    }

    private void BindGrid()
    {
        // DBNull is passed when a date box is blank, so the query gets no bound on that side.
        object objFrom = DBNull.Value;
        object objTo = DBNull.Value;
        string strMDF = Convert.ToString(Session["MDateFormat"]);

        // The text is converted through DateConvertion using the session date format, then
        // Convert.ToDateTime, which throws on a result it cannot parse.
        if (txtStartDate.Text.Trim() != string.Empty)
            objFrom = Convert.ToDateTime(objCommon.DateConvertion(strMDF, txtStartDate.Text.Trim()));
        if (txtEndDate.Text.Trim() != string.Empty)
            objTo = Convert.ToDateTime(objCommon.DateConvertion(strMDF, txtEndDate.Text.Trim()));

        string strReason = ddlReason.SelectedValue;
        string strStatus = ddlStatus.SelectedValue;

        DataSet ds;
        // Super admins query all entries. Non-individual users get entries scoped by their group,
        // level rights, grade, own id and parent level, with null as the fifth argument.
        // Individual users get only their own entries.
        if (gblnIsSuperAdmin)
            ds = objWFH.SelectAllWFHEntries(txt_EmpName.Text.Trim(), txtEmployeeId.Text.Trim(), objFrom, objTo, strReason, strStatus);
        else if (!gblnIsIndividualUser)
            ds = objWFH.SelectWFHEntryForTable(txt_EmpName.Text.Trim(), txtEmployeeId.Text.Trim(), objFrom, objTo, null,
                gstrUserGroupName, Convert.ToString(Session["LevelRights"]), Convert.ToString(Session["GradeLevel"]),
                Convert.ToString(Session["EmpAutoID"]), Convert.ToInt32(Session["parentLevelId"]), strReason, strStatus);
        else
            ds = objWFH.SelectWFHEntryForEmployee(gintUserId, objFrom, objTo, strReason, strStatus);

        // When no DataSet or table comes back, DataBind is skipped.
        if (ds != null && ds.Tables.Count > 0)
        {
            AddFormattedDisplayColumns(ds.Tables[0]);
            grv_WFH.DataSource = ds.Tables[0];
            grv_WFH.DataBind();
        }
    }

    // The stored procs return raw dates / timestamps -- format them here with the user's
    // own MDateFormat / MTimeFormat session values so they are never hard-coded in the UI.
    private void AddFormattedDisplayColumns(DataTable dt)
    {
        string strMDF = Convert.ToString(Session["MDateFormat"]);
        string strMTF = Convert.ToString(Session["MTimeFormat"]);

        // Columns.Add throws if a column name already exists, so this relies on each BindGrid call
        // working on a newly fetched table.
        dt.Columns.Add("FromDateDisplay", typeof(string));
        dt.Columns.Add("ToDateDisplay", typeof(string));
        dt.Columns.Add("SubmittedOnDisplay", typeof(string));

        foreach (DataRow dr in dt.Rows)
        {
            dr["FromDateDisplay"] = dr["FromDate"] == DBNull.Value ? string.Empty :
                Convert.ToDateTime(dr["FromDate"]).ToString(strMDF);
            dr["ToDateDisplay"] = dr["ToDate"] == DBNull.Value ? string.Empty :
                Convert.ToDateTime(dr["ToDate"]).ToString(strMDF);
            // The submitted-on text is the date in MDateFormat and the time in MTimeFormat, joined
            // by one space. A DBNull source gives an empty string rather than an exception.
            dr["SubmittedOnDisplay"] = dr["TimeStamp"] == DBNull.Value ? string.Empty :
                Convert.ToDateTime(dr["TimeStamp"]).ToString(strMDF) + " " + Convert.ToDateTime(dr["TimeStamp"]).ToString(strMTF);
        }
    }

    protected void btn_Search_Click(object sender, EventArgs e)
    {
        lbl_Error.Text = string.Empty;
        // The order check runs only when both dates are given. Comparing on .Date with a strict
        // less-than allows the same day for both.
        if (txtStartDate.Text.Trim() != string.Empty && txtEndDate.Text.Trim() != string.Empty)
        {
            string strMDF = Convert.ToString(Session["MDateFormat"]);
            DateTime dtFrom = Convert.ToDateTime(objCommon.DateConvertion(strMDF, txtStartDate.Text.Trim()));
            DateTime dtTo = Convert.ToDateTime(objCommon.DateConvertion(strMDF, txtEndDate.Text.Trim()));
            if (dtTo.Date < dtFrom.Date)
            {
                Message("From Date should be lesser than To date");
                return;
            }
        }
        // Returning to page 0 keeps a smaller filtered result from opening on a page past its end.
        grv_WFH.PageIndex = 0;
        BindGrid();
    }

    protected void btn_Clear_Click(object sender, EventArgs e)
    {
        txt_EmpName.Text = string.Empty;
        txtEmployeeId.Text = string.Empty;
        txtStartDate.Text = string.Empty;
        txtEndDate.Text = string.Empty;
        // The dropdowns go back to their first item.
        ddlReason.SelectedIndex = 0;
        ddlStatus.SelectedIndex = 0;
        lbl_Error.Text = string.Empty;
        grv_WFH.PageIndex = 0;
        BindGrid();
    }

    protected void btn_add_Click(object sender, EventArgs e)
    {
        Response.Redirect("TA_UI_Transactions_WFHAdd.aspx");
    }

    // ---- Withdraw (by submitter) / Delete (by an authorized approver) ----
    // Both close the request and email the reporting-to person, copying the employee.

    protected void btnWithdraw_Click(object sender, EventArgs e)
    {
        // The grid row's CommandArgument carries the request id.
        LinkButton btn = sender as LinkButton;
        int intWFHId = Convert.ToInt32(btn.CommandArgument);

        // The request is read before it is withdrawn, so the email can still use its employee,
        // reason, remarks and dates.
        DataSet ds = objWFH.GetWFHEntryById(intWFHId);
        DataRow drHeader = GetHeaderRowFrom(ds);

        string strFromText, strToText;
        BuildWfhFromToDates(ds, out strFromText, out strToText);

        // A result above 0 means the withdrawal took effect. Zero or less shows the "may already
        // have been actioned" alert and sends no mail.
        int intResult = objWFH.WithdrawWFHEntry(intWFHId, gintUserId);

        if (intResult > 0 && drHeader != null)
        {
            SendWFHTerminalMail(intWFHId, Convert.ToInt32(drHeader["Emp_Id"]),
                Convert.ToString(drHeader["Employee_Code_Id"]), Convert.ToString(drHeader["Employee_Name"]),
                Convert.ToString(drHeader["WFH_Reason"]), Convert.ToString(drHeader["Remarks"]),
                strFromText, strToText, "Withdrawn");
        }

        string scriptMsg = intResult > 0
            ? "<script language='javascript'>alert('WFH request withdrawn successfully.');</script>"
            : "<script language='javascript'>alert('This request could not be withdrawn -- it may already have been actioned. The list has been refreshed.');</script>";
        // The same "Alert" key is used by delete, so only one of these scripts is registered per
        // response.
        ScriptManager.RegisterStartupScript(this, GetType(), "Alert", scriptMsg, false);

        // Rebinds so the grid shows the new status rather than the state bound in Page_Load.
        BindGrid();
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // Without super admin, special rights or the delete right, the handler returns silently
        // with no message.
        if (!gblnIsSuperAdmin && Convert.ToString(Session["HasSpecialRights"]) != "True" && !gblnRightDelete)
        {
            return;
        }

        LinkButton btn = sender as LinkButton;
        int intWFHId = Convert.ToInt32(btn.CommandArgument);

        // Read before deleting, for the same reason as in withdraw.
        DataSet ds = objWFH.GetWFHEntryById(intWFHId);
        DataRow drHeader = GetHeaderRowFrom(ds);

        string strFromText, strToText;
        BuildWfhFromToDates(ds, out strFromText, out strToText);

        // A result of 0 or less shows the failure alert and skips the email.
        int intResult = objWFH.DeleteWFHEntry(intWFHId, gintUserId);

        if (intResult > 0 && drHeader != null)
        {
            SendWFHTerminalMail(intWFHId, Convert.ToInt32(drHeader["Emp_Id"]),
                Convert.ToString(drHeader["Employee_Code_Id"]), Convert.ToString(drHeader["Employee_Name"]),
                Convert.ToString(drHeader["WFH_Reason"]), Convert.ToString(drHeader["Remarks"]),
                strFromText, strToText, "Deleted");
        }

        string scriptMsg = intResult > 0
            ? "<script language='javascript'>alert('WFH request deleted successfully.');</script>"
            : "<script language='javascript'>alert('This request could not be deleted -- it may already have been actioned. The list has been refreshed.');</script>";
        ScriptManager.RegisterStartupScript(this, GetType(), "Alert", scriptMsg, false);

        BindGrid();
    }

    private DataRow GetHeaderRowFrom(DataSet ds)
    {
        // Null, no tables and no rows all return null. Callers then skip the mail or treat the
        // status as empty.
        if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
        {
            return null;
        }
        return ds.Tables[0].Rows[0];
    }

    private void BuildWfhFromToDates(DataSet ds, out string fromDateText, out string toDateText)
    {
        fromDateText = string.Empty;
        toDateText = string.Empty;

        // The second table holds the per-day rows. When it is missing or empty, both texts stay
        // empty and the mail shows blank dates.
        if (ds == null || ds.Tables.Count < 2 || ds.Tables[1].Rows.Count == 0)
        {
            return;
        }

        string strMDF = Convert.ToString(Session["MDateFormat"]);
        DataRow drFirst = ds.Tables[1].Rows[0];
        // The first and last rows are taken as the range ends, so this relies on the query
        // returning days in order. For example, rows for Monday, Tuesday (First Half) and
        // Wednesday give Monday as from and Wednesday as to.
        DataRow drLast = ds.Tables[1].Rows[ds.Tables[1].Rows.Count - 1];

        fromDateText = FormatWfhDateWithSession(drFirst, strMDF);
        toDateText = FormatWfhDateWithSession(drLast, strMDF);
    }

    private string FormatWfhDateWithSession(DataRow dr, string dateFormat)
    {
        string text = Convert.ToDateTime(dr["WFHDate"]).ToString(dateFormat);
        string session = Convert.ToString(dr["Session"]);
        // An empty session or "Full Day" leaves just the date. Any other value is appended, so
        // "First Half" yields the date followed by " (First Half)".
        if (!string.IsNullOrEmpty(session) && session != "Full Day")
        {
            text = text + " (" + session + ")";
        }
        return text;
    }

    // The reporting-to person (or the sanction authority) gets the email as To,
    // with the employee the request was submitted for as CC.
    private void SendWFHTerminalMail(int WFH_ID, int TargetEmpId, string EmployeeCodeId, string EmployeeName,
        string Reason, string Remarks, string FromDateText, string ToDateText, string Status)
    {
        try
        {
            // The employee's own address becomes the CC and is also the last fallback for To.
            DataSet dsApplicant = objPermission.SelectEmployeeEmailById(TargetEmpId);
            string strCCEmail = (dsApplicant != null && dsApplicant.Tables.Count > 0 && dsApplicant.Tables[0].Rows.Count > 0)
                ? Convert.ToString(dsApplicant.Tables[0].Rows[0]["EmailId"]) : string.Empty;

            DataSet dsReport = objPermission.SelectMailIdOfReportingTo(TargetEmpId);
            string strToEmail = (dsReport != null && dsReport.Tables.Count > 0 && dsReport.Tables[0].Rows.Count > 0)
                ? Convert.ToString(dsReport.Tables[0].Rows[0]["EmailId"]) : string.Empty;

            // To falls back from the reporting-to person to the sanction authority, and then to
            // the employee. When all three are empty, no mail is sent.
            if (string.IsNullOrEmpty(strToEmail))
            {
                DataSet dsAuth = objPermission.SelectMailIdOfSanctionAuthority(TargetEmpId);
                strToEmail = (dsAuth != null && dsAuth.Tables.Count > 0 && dsAuth.Tables[0].Rows.Count > 0)
                    ? Convert.ToString(dsAuth.Tables[0].Rows[0]["EmailId"]) : string.Empty;
            }

            if (string.IsNullOrEmpty(strToEmail))
            {
                strToEmail = strCCEmail;
            }

            if (string.IsNullOrEmpty(strToEmail))
            {
                return;
            }

            // Drop the Cc when it duplicates the primary recipient.
            string strDistinctCCEmail =
                (!string.IsNullOrEmpty(strCCEmail) && strCCEmail != strToEmail) ? strCCEmail : string.Empty;

            DataTable dt = objLeaveApplicationEventData.GetEmailScripts("WFH Application Form");
            // Without the "WFH Application Form" template, nothing is sent and no error is shown.
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            string content = Convert.ToString(dt.Rows[0]["ScriptText"]);

            MailMessage mm = new MailMessage();
            // The sender is the logged-in user's address when the session has one, otherwise the
            // FromId app setting. A malformed address throws and lands in the catch below.
            if (Session["loginEmailId"] != null && Convert.ToString(Session["loginEmailId"]) != string.Empty)
            {
                mm.From = new MailAddress(Convert.ToString(Session["loginEmailId"]));
            }
            else
            {
                mm.From = new MailAddress(ConfigurationManager.AppSettings.Get("FromId"));
            }
            mm.To.Add(new MailAddress(strToEmail));
            if (!string.IsNullOrEmpty(strDistinctCCEmail))
            {
                mm.CC.Add(new MailAddress(strDistinctCCEmail));
            }

            string strMDF = Convert.ToString(Session["MDateFormat"]);
            // The application date is the current server date at withdraw or delete time, not when
            // the request was submitted.
            string ApplicationDate = DateTime.Now.ToString(strMDF);

            DataSet dsEmp = objLeaveApplicationEventData.GetEmployeeDetails(TargetEmpId);
            string LevelName = "";
            string strMailEmpName = EmployeeName;
            // The employee details supply the level and a first-plus-last name. The passed-in name
            // is kept when no details row is found or the joined name is blank.
            if (dsEmp != null && dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
            {
                LevelName = Convert.ToString(dsEmp.Tables[0].Rows[0]["levelName"]);
                strMailEmpName = (Convert.ToString(dsEmp.Tables[0].Rows[0]["Employee_FirstName"]) + " " +
                                Convert.ToString(dsEmp.Tables[0].Rows[0]["Employee_LastName"])).Trim();
                if (string.IsNullOrWhiteSpace(strMailEmpName))
                {
                    strMailEmpName = EmployeeName;
                }
            }

            // The subject reads, for example, "<localized title> - <today> | E001 - Name | Level -
            // Withdrawn", with empty parts left in place.
            mm.Subject = rm.GetString("email_WFHApplicationForm", ci) + " - " + ApplicationDate
                       + " | " + EmployeeCodeId + " - " + strMailEmpName
                       + " | " + LevelName + " - " + Status;

            // Each Replace swaps every occurrence, case-sensitively. A null localized string
            // removes the placeholder instead of inserting text.
            mm.Body = content;
            mm.Body = mm.Body.Replace("<<lblWFHForm>>", rm.GetString("email_WFHApplicationForm", ci));
            mm.Body = mm.Body.Replace("<<ltr_rtl>>", rm.GetString("Direction", ci));
            mm.Body = mm.Body.Replace("<<lblEmployeeID>>", rm.GetString("email_EmployeeId", ci));
            mm.Body = mm.Body.Replace("<<EmployeeID>>", EmployeeCodeId);
            mm.Body = mm.Body.Replace("<<lblEmployeeName>>", rm.GetString("email_EmployeeName", ci));
            mm.Body = mm.Body.Replace("<<EmployeeName>>", strMailEmpName);
            mm.Body = mm.Body.Replace("<<lblApplicationDate>>", rm.GetString("email_WFHApplicationDate", ci));
            mm.Body = mm.Body.Replace("<<ApplicationDate>>", ApplicationDate);
            mm.Body = mm.Body.Replace("<<lblWFHDate>>", rm.GetString("email_WFHDate", ci));
            mm.Body = mm.Body.Replace("<<lblFromDate>>", rm.GetString("email_FromDate", ci));
            mm.Body = mm.Body.Replace("<<lblToDate>>", rm.GetString("email_ToDate", ci));
            mm.Body = mm.Body.Replace("<<FromDate>>", FromDateText);
            mm.Body = mm.Body.Replace("<<ToDate>>", ToDateText);
            mm.Body = mm.Body.Replace("<<lblReason>>", rm.GetString("email_Reason", ci));
            mm.Body = mm.Body.Replace("<<Reason>>", Reason);
            mm.Body = mm.Body.Replace("<<lblRemarks>>", rm.GetString("email_Remarks", ci));
            mm.Body = mm.Body.Replace("<<Remarks>>", Remarks);
            mm.Body = mm.Body.Replace("<<lblStatus>>", rm.GetString("email_Status", ci));
            mm.Body = mm.Body.Replace("<<Status>>", Status);

            // A terminal withdrawn / deleted notification has no approve/reject
            // decision behind it, so the decision link row is stripped rather than
            // left dangling with a placeholder.
            string strDecisionLinkRow = "<font face=\"Arial\" size=\"2\"><a href=\"<<LinkData>>\">Click here for approval </a></font>";
            // The row must match the template text exactly, spacing and quotes included, or it
            // stays in the body. It still contains <<LinkData>> because that placeholder is never
            // replaced above.
            mm.Body = mm.Body.Replace(strDecisionLinkRow, string.Empty);

            // Sending goes through the common helper; any exception it throws is swallowed below.
            objCommon.SendMail(mm);
        }
        catch
        {
            // A mail failure must not undo the status change that already succeeded.
        }
    }

    protected void btnEdit_Click(object sender, EventArgs e)
    {
        LinkButton btn = sender as LinkButton;
        int intWFHId = Convert.ToInt32(btn.CommandArgument);

        // Without super admin, special rights or the modify right, the handler returns silently.
        if (!gblnIsSuperAdmin && Convert.ToString(Session["HasSpecialRights"]) != "True" && !gblnRightModify)
        {
            return;
        }

        // Super admins and special-rights users may open any entry regardless of its status.
        bool canEditAnyEntry = gblnIsSuperAdmin
            || Convert.ToString(Session["HasSpecialRights"]) == "True";

        if (canEditAnyEntry)
        {
            Response.Redirect("TA_UI_Transactions_WFHEntryModify.aspx?WID=" + intWFHId);
        }
        else
        {
            // Re-check the status here in case the page is stale.
            DataSet ds = objWFH.GetWFHEntryById(intWFHId);
            DataRow dr = GetHeaderRowFrom(ds);
            // A missing header row gives an empty status, so the entry is refused as already
            // actioned.
            string status = dr != null ? Convert.ToString(dr["WFH_Status"]) : string.Empty;
            // Only requests still "Pending" can be edited by other users, matched exactly.
            if (status != "Pending")
            {
                Message("This WFH request has already been actioned and can no longer be edited.");
                return;
            }
            // The modify page receives the request id in the WID query-string parameter.
            Response.Redirect("TA_UI_Transactions_WFHEntryModify.aspx?WID=" + intWFHId);
        }
    }

    protected void grv_WFH_PageIndexChanged(object sender, EventArgs e)
    {
        // The grid's page index has already changed by this point; rebinding shows that page's
        // rows.
        BindGrid();
    }
}
