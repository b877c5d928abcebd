/*
 * Lets a user change the reason and remarks of one work-from-home request, picked by the numeric
 * WID query value, and then sends a notification email about the change. Page_Load reads the
 * session identity and checks the modify right on every request, then parses the id; on the first
 * GET, LoadForEdit fills the labels and the dates grid. LoadForEdit and btn_Update_Click both go
 * through TryLoadOwnedPendingEntry, so ownership and status are checked again against the stored
 * row when the user saves. The save sends mode "U" to InsertUpdateWFHEntry, works out the email
 * recipients, and sends a templated mail whose failures are swallowed. The rm and ci fields set in
 * Page_Load are used by that mail code.
 */
using System;
using System.Data;
using System.Net.Mail;
using System.Resources;
using System.Configuration;
using System.Globalization;
using System.Web;
using System.Web.UI;

public partial class Transactions_TA_UI_Transactions_WFHEntryModify : Base.BasePage
{
    private WFHEventData objWFH = new WFHEventData();
    private Cls_CheckUser objCheckUser = new Cls_CheckUser();
    private PermissionEventData objPermission = new PermissionEventData();
    private LeaveApplicationEventData objLeaveApplicationEventData = new LeaveApplicationEventData();
    private cls_Common objCommon = new cls_Common();

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Set again in Page_Load on every request, postbacks included, so SendWFHModifyMail can read
    /// its resource strings during btn_Update_Click.
    /// </summary>
    private ResourceManager rm;
    private CultureInfo ci;
    /// <summary>
    /// Numeric login id from the session, passed to the save as the modifying user.
    /// </summary>
    private int gintUserId;
    /// <summary>
    /// Compared with the row's WFH_EmployeeID to decide ownership for users who are not super
    /// admins.
    /// </summary>
    private string gstrEmployeeCodeId;
    private int gintWFHId;
    /// <summary>
    /// When true, the owner and Pending checks in TryLoadOwnedPendingEntry are skipped.
    /// </summary>
    private bool gblnIsSuperAdmin;

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);

        gintUserId = Convert.ToInt32(Session["EmpAutoID"]);
        gstrEmployeeCodeId = Convert.ToString(Session["EmployeeCodeId"]);
        // The comparisons are exact and case-sensitive, so a HasSpecialRights value of "true" in
        // lower case does not grant the bypass.
        gblnIsSuperAdmin = Convert.ToString(Session["UserGroupName"]) == "SuperAdmin" || Convert.ToString(Session["HasSpecialRights"]) == "True";

        // The resource base name comes from the active-language session value, so labels and email
        // text follow the user's language.
        rm = new ResourceManager(Convert.ToString(Session["Session_ActiveLanguage"]),
            System.Reflection.Assembly.Load("App_GlobalResources"));
        ci = System.Threading.Thread.CurrentThread.CurrentCulture;

        objCommon.menu("WFH", "339");
        // Runs before WID is parsed, so a user without the modify right is sent to the landing
        // page whatever the query string holds.
        UserRights();

        // A missing or non-numeric WID, such as "abc", makes TryParse fail and sends the user back
        // to the list.
        if (!int.TryParse(Request.QueryString["WID"], out gintWFHId))
        {
            Response.Redirect("TA_UI_Transactions_WFHList.aspx");
            return;
        }

        // Filled only on the first load; on a postback the controls keep the posted values, so the
        // user's edits are not overwritten before btn_Update_Click reads them.
        if (!Page.IsPostBack)
        {
            LoadForEdit();
        }
    }

    private void UserRights()
    {
        // Asks for the modify privilege of screen 339, the same id passed to menu above; an empty
        // first table means the right is missing.
        DataSet dsRights = objCheckUser.checkRights(339, Convert.ToInt32(Session["userGroup_Id"]), "modifyPrv");
        if (dsRights.Tables[0].Rows.Count == 0)
        {
            Response.Redirect("TransactionLandingPage.aspx");
        }
    }

    /// <summary>
    /// Returns false when no row exists, or, for users who are not super admins, when the row
    /// belongs to someone else or its status is not exactly "Pending". A super admin gets true for
    /// any row that exists. The DataSet and first row are returned so the caller can reuse the
    /// loaded data without another query.
    /// </summary>
    private bool TryLoadOwnedPendingEntry(out DataSet ds, out DataRow row)
    {
        ds = objWFH.GetWFHEntryById(gintWFHId);
        row = null;

        if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
        {
            return false;
        }

        row = ds.Tables[0].Rows[0];

        if (!gblnIsSuperAdmin)
        {
            string strOwner = Convert.ToString(row["WFH_EmployeeID"]);
            string strCurrentStatus = Convert.ToString(row["WFH_Status"]);

            if (strOwner != gstrEmployeeCodeId || strCurrentStatus != "Pending")
            {
                return false;
            }
        }

        return true;
    }

    private void LoadForEdit()
    {
        DataSet ds;
        DataRow dr;

        // A missing request and one the user may not edit both lead to the same redirect.
        if (!TryLoadOwnedPendingEntry(out ds, out dr))
        {
            Response.Redirect("TA_UI_Transactions_WFHList.aspx");
            return;
        }

        lbl_EmployeeName.Text = Convert.ToString(dr["Employee_Name"]);
        ddl_WFHReason.SelectedValue = Convert.ToString(dr["WFH_Reason"]);
        txt_Remarks.Text = Convert.ToString(dr["Remarks"]);

        lbl_EmployeeCode.Text = Convert.ToString(dr["Employee_Code_Id"]);
        lbl_Status.Text = Convert.ToString(dr["WFH_Status"]);
        // Shows the boolean flag as Yes or No.
        lbl_WarningGenerated.Text = Convert.ToBoolean(dr["WarningGenerated"]) ? "Yes" : "No";

        lbl_Justification.Text = dr["Justification"] == DBNull.Value
            ? string.Empty : Convert.ToString(dr["Justification"]);
        // The justification row is hidden when the column is null or empty.
        trJustification.Visible = !string.IsNullOrEmpty(lbl_Justification.Text);

        // Populate WFH Dates GridView (child table index 1) directly from the SP result
        if (ds.Tables.Count > 1)
        {
            grv_Dates.DataSource = ds.Tables[1];
            grv_Dates.DataBind();

            // From Date / To Date / Session
            if (ds.Tables[1].Rows.Count > 0)
            {
                // If MDateFormat is empty, DateTime.ToString falls back to the culture's general
                // format.
                string strDateFormat = Convert.ToString(Session["MDateFormat"]);
                DataRow drFirst = ds.Tables[1].Rows[0];
                // The range comes from row order: the first row gives From and the last gives To.
                // With rows for the 3rd, 4th and 5th, From is the 3rd and To the 5th; a single row
                // gives the same date for both.
                DataRow drLast  = ds.Tables[1].Rows[ds.Tables[1].Rows.Count - 1];

                lbl_FromDate.Text     = Convert.ToDateTime(drFirst["WFHDate"]).ToString(strDateFormat);
                lbl_FromSession.Text  = Convert.ToString(drFirst["Session"]);
                lbl_ToDate.Text       = Convert.ToDateTime(drLast["WFHDate"]).ToString(strDateFormat);
                lbl_ToSession.Text    = Convert.ToString(drLast["Session"]);
            }
        }
    }

    /// <summary>
    /// From/To string layout: formatted date + " (Session)" when not full day.
    /// </summary>
    private void BuildWfhFromToDates(DataSet ds, out string fromDateText, out string toDateText)
    {
        fromDateText = string.Empty;
        toDateText = string.Empty;

        if (ds == null || ds.Tables.Count < 2 || ds.Tables[1].Rows.Count == 0)
        {
            return;
        }

        string strDateFormat = Convert.ToString(Session["MDateFormat"]);
        DataRow drFirst = ds.Tables[1].Rows[0];
        DataRow drLast = ds.Tables[1].Rows[ds.Tables[1].Rows.Count - 1];

        fromDateText = FormatWfhDateWithSession(drFirst, strDateFormat);
        toDateText = FormatWfhDateWithSession(drLast, strDateFormat);
    }

    /// <summary>
    /// "Full Day" and empty sessions give the date alone; any other session value S gives
    /// "&lt;date&gt; (S)".
    /// </summary>
    private string FormatWfhDateWithSession(DataRow dr, string dateFormat)
    {
        string wfhDate = Convert.ToDateTime(dr["WFHDate"]).ToString(dateFormat);
        string session = Convert.ToString(dr["Session"]);

        if (!string.IsNullOrEmpty(session) && session != "Full Day")
        {
            wfhDate = wfhDate + " (" + session + ")";
        }

        return wfhDate;
    }

    protected void btn_Update_Click(object sender, EventArgs e)
    {
        // Reload record to get current status and YearSettings_Id
        DataSet ds;
        DataRow dr;

        // The record is loaded again because posted data is not enough: if a request stopped being
        // Pending after the page opened, a user who is not a super admin is redirected and nothing
        // is saved.
        if (!TryLoadOwnedPendingEntry(out ds, out dr))
        {
            Response.Redirect("TA_UI_Transactions_WFHList.aspx");
            return;
        }

        // Each validation failure shows a browser alert and returns before anything is written.
        string strWFHReason = ddl_WFHReason.SelectedValue;
        if (string.IsNullOrEmpty(strWFHReason))
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('Please select a Reason before submitting.');", true);
            return;
        }

        string strRemarks = txt_Remarks.Text.Trim();
        if (strWFHReason == "Others" && strRemarks == string.Empty)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('Remarks are required when Reason is Others.');", true);
            return;
        }

        // The length is checked on the trimmed text, which is stored as typed.
        if (strRemarks.Length > 250)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('Remarks cannot exceed 250 characters.');", true);
            return;
        }

        // The stored status and owner are passed through unchanged, so a super admin's edit keeps
        // the original owner and status.
        string strCurrentStatus = Convert.ToString(dr["WFH_Status"]);
        string strOwnerCode = Convert.ToString(dr["WFH_EmployeeID"]);

        // Only the reason and remarks come from the form; YearSettings_Id and the other values
        // come from the reloaded row.
        objWFH.InsertUpdateWFHEntry(
            "U",
            gintWFHId,
            strOwnerCode,
            gintUserId,
            strWFHReason,
            strRemarks,
            strCurrentStatus,
            Convert.ToInt32(dr["YearSettings_Id"])
        );

        // --- Send modification-notification email ---
        int intTargetEmpId = Convert.ToInt32(dr["Emp_Id"]);

        // 1. Get reporting-to (currently approving) manager's email
        string strApproverMailId;
        // For users who are not super admins the status is always Pending here because of the
        // check above; other statuses can only reach this point for super admins.
        if (strCurrentStatus == "Pending")
        {
            DataSet dsReportingTo = objPermission.SelectMailIdOfReportingTo(intTargetEmpId);
            strApproverMailId = (dsReportingTo != null && dsReportingTo.Tables.Count > 0
                                 && dsReportingTo.Tables[0].Rows.Count > 0)
                ? Convert.ToString(dsReportingTo.Tables[0].Rows[0]["EmailId"])
                : string.Empty;
        }
        else
        {
            strApproverMailId = string.Empty;   // status already final — no approvals email
        }

        // Fallback: if no reporting-to email found, use employee's own email
        if (string.IsNullOrEmpty(strApproverMailId))
        {
            // When this fallback supplies the To address, the CC found below is the same address,
            // so SendWFHModifyMail leaves CC empty.
            DataSet dsEmp = objPermission.SelectEmployeeEmailById(intTargetEmpId);
            strApproverMailId = (dsEmp != null && dsEmp.Tables.Count > 0
                                 && dsEmp.Tables[0].Rows.Count > 0)
                ? Convert.ToString(dsEmp.Tables[0].Rows[0]["EmailId"])
                : string.Empty;
        }

        // 2. Build From/To date strings
        string strFromDateText, strToDateText;
        // Uses the DataSet loaded before the update; this page does not change the dates, so they
        // are still current.
        BuildWfhFromToDates(ds, out strFromDateText, out strToDateText);

        // 3. Get CC (employee's own email)
        DataSet dsOwn = objPermission.SelectEmployeeEmailById(intTargetEmpId);
        string strCCMailId = (dsOwn != null && dsOwn.Tables.Count > 0
                              && dsOwn.Tables[0].Rows.Count > 0)
            ? Convert.ToString(dsOwn.Tables[0].Rows[0]["EmailId"])
            : string.Empty;

        // The reason and remarks sent are the posted values just saved, not the ones in the old
        // row.
        SendWFHModifyMail(
            gintWFHId,
            intTargetEmpId,
            strApproverMailId,
            strCCMailId,
            Convert.ToString(dr["Employee_Name"]),
            strOwnerCode,
            strWFHReason,
            strRemarks,
            strFromDateText,
            strToDateText,
            strCurrentStatus
        );

        string strScript = "<script language='javascript'>" +
                           "alert('WFH request updated successfully.');" +
                           "location.replace('TA_UI_Transactions_WFHList.aspx');" +
                           "</script>";
        // The last argument is false because strScript already has its own script tags;
        // location.replace swaps the current history entry for the list page.
        ScriptManager.RegisterStartupScript(this, GetType(), "Alert", strScript, false);
    }

    private void SendWFHModifyMail(
        int    WFH_ID,
        int    TargetEmpId,
        string ToMailId,
        string CCMailId,
        string EmployeeName,
        string EmployeeCodeId,
        string Reason,
        string Remarks,
        string FromDateText,
        string ToDateText,
        string CurrentStatus)
    {
        // No recipient means no mail and no error.
        if (string.IsNullOrEmpty(ToMailId))
        {
            return;
        }

        // The template and employee lookups are inside the try as well, so a failure in them is
        // also swallowed.
        try
        {
            // The template is looked up by name; if none is found, nothing is sent.
            DataTable dtMailData = objLeaveApplicationEventData.GetEmailScripts("WFH Application Modify");
            if (dtMailData == null || dtMailData.Rows.Count == 0)
            {
                return;
            }

            string strMailBody = Convert.ToString(dtMailData.Rows[0]["ScriptText"]);
            using (MailMessage objMail = new MailMessage())
            {
                // The sender is the logged-in user's email when the session has one, otherwise the
                // FromId app setting.
                if (Session["loginEmailId"] != null && Convert.ToString(Session["loginEmailId"]) != string.Empty)
                {
                    objMail.From = new MailAddress(Convert.ToString(Session["loginEmailId"]));
                }
                else
                {
                    objMail.From = new MailAddress(ConfigurationManager.AppSettings.Get("FromId"));
                }

                objMail.To.Add(new MailAddress(ToMailId));

                // Add CC (employee own email) — skip if same as To
                if (!string.IsNullOrEmpty(CCMailId) && CCMailId != ToMailId)
                {
                    objMail.CC.Add(new MailAddress(CCMailId));
                }

                // The time of the change is shown as the application date.
                string strCurrentDate = DateTime.Now.ToString(Convert.ToString(Session["MDateFormat"]));

                DataSet dsEmp = objLeaveApplicationEventData.GetEmployeeDetails(TargetEmpId);
                string strLevelName = (dsEmp != null && dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    ? Convert.ToString(dsEmp.Tables[0].Rows[0]["levelName"]) : string.Empty;
                // Falls back to the passed name when no employee row is found; a blank first and
                // last name trims to "" and is replaced by the check below.
                string strEmpFullName = (dsEmp != null && dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    ? (Convert.ToString(dsEmp.Tables[0].Rows[0]["Employee_FirstName"]) + " " +
                       Convert.ToString(dsEmp.Tables[0].Rows[0]["Employee_LastName"])).Trim() : EmployeeName;

                if (string.IsNullOrWhiteSpace(strEmpFullName))
                {
                    strEmpFullName = EmployeeName;
                }

                // Gives, for example, "<form title> - <date> | E001 - Jane Doe | <level> -
                // Modified".
                objMail.Subject = rm.GetString("email_WFHApplicationForm", ci)
                    + " - " + strCurrentDate
                    + " | " + EmployeeCodeId + " - " + strEmpFullName
                    + " | " + strLevelName
                    + " - Modified";

                objMail.Body = strMailBody;

                // If a resource key is missing, GetString returns null and Replace then removes
                // the placeholder.
                objMail.Body = objMail.Body.Replace("<<lblWFHForm>>", rm.GetString("email_WFHApplicationForm", ci));
                objMail.Body = objMail.Body.Replace("<<ltr_rtl>>", rm.GetString("Direction", ci));
                objMail.Body = objMail.Body.Replace("<<lblEmployeeID>>", rm.GetString("email_EmployeeId", ci));
                objMail.Body = objMail.Body.Replace("<<EmployeeID>>", EmployeeCodeId);
                objMail.Body = objMail.Body.Replace("<<lblEmployeeName>>", rm.GetString("email_EmployeeName", ci));
                objMail.Body = objMail.Body.Replace("<<EmployeeName>>", strEmpFullName);
                objMail.Body = objMail.Body.Replace("<<lblApplicationDate>>", rm.GetString("email_WFHApplicationDate", ci));
                objMail.Body = objMail.Body.Replace("<<ApplicationDate>>", strCurrentDate);
                objMail.Body = objMail.Body.Replace("<<lblWFHDate>>", rm.GetString("email_WFHDate", ci));
                objMail.Body = objMail.Body.Replace("<<lblFromDate>>", rm.GetString("email_FromDate", ci));
                objMail.Body = objMail.Body.Replace("<<lblToDate>>", rm.GetString("email_ToDate", ci));
                objMail.Body = objMail.Body.Replace("<<FromDate>>", FromDateText);
                objMail.Body = objMail.Body.Replace("<<ToDate>>", ToDateText);
                objMail.Body = objMail.Body.Replace("<<lblReason>>", rm.GetString("email_Reason", ci));
                objMail.Body = objMail.Body.Replace("<<Reason>>", Reason);
                objMail.Body = objMail.Body.Replace("<<lblRemarks>>", rm.GetString("email_Remarks", ci));
                objMail.Body = objMail.Body.Replace("<<Remarks>>", Remarks);
                objMail.Body = objMail.Body.Replace("<<lblStatus>>", rm.GetString("email_Status", ci));
                // Gives, for example, "Modified (Pending)".
                objMail.Body = objMail.Body.Replace("<<Status>>", "Modified (" + CurrentStatus + ")");

                string strLinkData = "<font face=\"Arial\" size=\"2\"><a href=\"<<LinkData>>\">" +
                                     "Click here for approval </a></font>";
                // Removes the approval link only when the template holds exactly this markup; any
                // other spacing or attributes leave the link in place.
                objMail.Body = objMail.Body.Replace(strLinkData, string.Empty);

                objCommon.SendMail(objMail);
            }
        }
        catch
        {
            // Email failure must not break the main save flow
        }
    }

    protected void btn_Cancel_Click(object sender, EventArgs e)
    {
        // Leaves the page without saving; posted edits are discarded.
        Response.Redirect("TA_UI_Transactions_WFHList.aspx");
    }
}
