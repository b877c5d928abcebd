/*
 * Serves the page where a WFH request is raised, either for the logged-in user or, for a
 * SuperAdmin or when the IndividualUsers session flag is not "True", for another employee chosen
 * through the search box. Page_Load reads session values into the g-prefixed fields, loads
 * captions and checks add rights on every request, and for self-only users also checks the user's
 * own eligibility. The two date boxes are expanded into one entry per calendar day, each tagged
 * with a session, and that list feeds both the optional limit preview and the submit handler.
 * Submit runs its validation and overlap checks in a fixed order, stopping at the first failure
 * with a browser alert, then decides a status, saves through objWFH and sends notification mail.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Net.Mail;
using System.Resources;
using System.Threading;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Base;

// WFH Apply screen.

public class Transactions_TA_UI_Transactions_WFHAdd : BasePage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Data-access helpers used by the handlers below; a new page instance, and so a new set of
    /// helpers, is built for each request.
    /// </summary>
    WFHEventData objWFH = new WFHEventData();
    WFHEligibilityEventData objEligibility = new WFHEligibilityEventData();
    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    cls_Common objCommon = new cls_Common();
    ShiftEvenData objShift = new ShiftEvenData();
    LeaveApplicationEventData objLeaveApplicationEventData = new LeaveApplicationEventData();
    PermissionEventData objPermission = new PermissionEventData();
    ManualEntryEventData objManualEntry = new ManualEntryEventData();

    /// <summary>
    /// Resource lookup for captions and alert texts, rebuilt in Page_Load from the active-language
    /// session value, so any handler that calls rm.GetString depends on Page_Load having run first
    /// in the same request.
    /// </summary>
    System.Resources.ResourceManager rm;
    System.Globalization.CultureInfo ci;
    /// <summary>
    /// Session-derived values refreshed on each Page_Load: gintUserId is the logged-in user's
    /// numeric ID and the default target, gstrEmployeeCodeId is that user's code, and
    /// gstrDateFormat is used both to parse the date boxes and to print dates inside alerts.
    /// </summary>
    int gintUserId;
    string gstrEmployeeCodeId;
    string gstrDateFormat;
    string gstrUserGroupName;

    /// <summary>
    /// Holds the numeric ID of the employee picked by the search, or the user's own ID for
    /// self-only users; it is emptied when a search finds nothing, which makes
    /// ResolveTargetEmployee fall back to the logged-in user.
    /// </summary>
    protected HtmlInputHidden hdnEmployeeId;
    protected HiddenField Hidden1;
    protected Label lbl_Header;
    protected SiteMapPath site;
    protected Label lbl_IndicatesMandatoryFields;
    protected Label lblManCount;
    protected Label lbl_Employee;
    protected TextBox txt_EmployeeId;
    protected LinkButton btn_Search;
    protected HtmlGenericControl trEmployeeID;
    protected Label lbl_EmployeeName;
    protected TextBox txt_Name;
    protected Label lbl_WFHEligibilityCaption;
    protected Label lbl_WFHEligibility;
    protected HtmlGenericControl trWFHEligibility;
    protected Label lbl_FromDate;
    protected TextBox txt_FromDate;
    protected Label lbl_ToDate;
    protected TextBox txt_ToDate;
    protected Label lbl_SessionFrom;
    protected DropDownList ddl_SessionFrom;
    protected Label lbl_SessionTo;
    protected DropDownList ddl_SessionTo;
    protected Label lbl_WFHReason;
    protected DropDownList ddl_WFHReason;
    protected Label lbl_Remarks;
    protected TextBox txt_Remarks;
    protected Label lbl_WarningText;
    protected CheckBox chk_WarningAck;
    protected HtmlGenericControl div_WarningPanel;
    protected LinkButton btn_CheckLimit;
    protected LinkButton btn_Submit;
    protected LinkButton btn_Cancel;
    protected Label lblSelectEmployee;
    protected HtmlGenericControl iframePopup;

    protected override void Page_Load(object sender, EventArgs e)
    {
        // Base processing runs first; the session fields below are then read on every request,
        // postbacks included, because the click handlers rely on them.
        base.Page_Load(sender, e);

        gintUserId = Convert.ToInt32(Session["EmpAutoID"]);
        gstrEmployeeCodeId = Convert.ToString(Session["EmployeeCodeId"]);
        gstrDateFormat = Convert.ToString(Session["MDateFormat"]);
        gstrUserGroupName = Convert.ToString(Session["UserGroupName"]);
        // Hidden1 carries the IDateFormat session value to the page and is refreshed on each load.
        Hidden1.Value = Convert.ToString(Session["IDateFormat"]);

        // The resource base name comes from the session's active language and is loaded from
        // App_GlobalResources; captions and alerts then use the current thread culture.
        rm = new System.Resources.ResourceManager(Convert.ToString(Session["Session_ActiveLanguage"]), System.Reflection.Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        LoadStrings(ci);

        if (!IsPostBack)
        {
            // Menu setup is called only on the first display, not on postbacks.
            objCommon.menu("WFH", "339");
        }

        // A user may act for another employee when in the SuperAdmin group or when the
        // IndividualUsers session flag is anything other than the text "True"; a missing flag
        // converts to an empty string and so also allows it. ResolveTargetEmployee repeats this
        // exact test, so the two must change together.
        bool canRaiseForOthers = ((gstrUserGroupName == "SuperAdmin") || (Convert.ToString(Session["IndividualUsers"]) != "True"));
        if (!canRaiseForOthers)
        {
            // Self-only users never see the employee search row or the eligibility row.
            trEmployeeID.Visible = false;
            trWFHEligibility.Visible = false;
        }

        // Runs on every request, postbacks included, so rights and eligibility are rechecked
        // before any click handler runs; a failed check redirects to the landing page.
        UserRights(canRaiseForOthers);

        if (!IsPostBack && !canRaiseForOthers)
        {
            // On first load self-only users are pinned to their own code, name and ID; postbacks
            // then carry these values back in the posted form.
            txt_EmployeeId.Text = gstrEmployeeCodeId;
            txt_Name.Text = Convert.ToString(Session["user"]);
            hdnEmployeeId.Value = Convert.ToString(gintUserId);
        }
    }

    /// <summary>
    /// Decides whose request is being raised. It defaults to the logged-in user; for users allowed
    /// to act for others it switches to the ID in hdnEmployeeId when that parses to a positive
    /// number, the code box is not blank, and the employee lookup returns a row. Example:
    /// hdnEmployeeId "57" with a typed code gives targetEmpId 57 and the code from row 0's
    /// Employee_Code_Id; "0", "abc" or a blank code box keeps the user's own values.
    /// </summary>
    private void ResolveTargetEmployee(out int targetEmpId, out string targetEmpCode)
    {
        targetEmpId = gintUserId;
        targetEmpCode = gstrEmployeeCodeId;
        bool canRaiseForOthers = ((gstrUserGroupName == "SuperAdmin") || (Convert.ToString(Session["IndividualUsers"]) != "True"));
        // Self-only users always act for themselves, whatever the hidden field holds.
        if (!canRaiseForOthers) return;
        int id;
        if (int.TryParse(hdnEmployeeId.Value, out id) && id > 0 && !string.IsNullOrEmpty(txt_EmployeeId.Text.Trim()))
        {
            // The code is read with the searched employee's ID, not from the box, which may have been edited since.
            DataSet ds = objLeaveApplicationEventData.GetEmployeeDetails(id);
            // Both outputs are replaced only after the lookup succeeds, so the returned ID and
            // code always describe the same employee.
            if (ds.Tables[0].Rows.Count == 0) return;
            targetEmpId = id;
            targetEmpCode = Convert.ToString(ds.Tables[0].Rows[0]["Employee_Code_Id"]);
        }
    }

    // ---- Strings ----
    private void LoadStrings(System.Globalization.CultureInfo ci)
    {
        // Fills the captions from the resource manager set up in Page_Load; this runs on every
        // request, so the captions follow the session language.
        lbl_Header.Text = rm.GetString("WFHAdd_Header", ci);
        lbl_IndicatesMandatoryFields.Text = rm.GetString("IndicatesMandatoryFields", ci);
        lbl_Employee.Text = rm.GetString("WFHAdd_Employee", ci);
        lbl_FromDate.Text = rm.GetString("WFHAdd_FromDate", ci);
        lbl_ToDate.Text = rm.GetString("WFHAdd_ToDate", ci);
        lbl_WFHReason.Text = rm.GetString("WFHAdd_Reason", ci);
        lbl_Remarks.Text = rm.GetString("WFHAdd_Remarks", ci);
        chk_WarningAck.Text = rm.GetString("WFHAdd_WarningAck", ci);
    }

    private void UserRights(bool canRaiseForOthers)
    {
        // Looks up add rights for screen 339 and the session's user group; no matching row sends
        // the user to the landing page.
        DataSet objDataSet = objCheckUser.checkRights(339, Convert.ToInt32(Session["userGroup_Id"]), "addPrv");
        if (objDataSet.Tables[0].Rows.Count == 0)
        {
            Response.Redirect("TransactionLandingPage.aspx");
            return;
        }

        // Users who can act for others skip the own-eligibility check here; at submit the target's
        // eligibility is checked only when the target differs from the logged-in user.
        if (canRaiseForOthers) return;

        // Reads the logged-in user's WFH_Eligible flag from the first row; a null set, no table or
        // no row counts as not eligible and redirects.
        DataSet objElig = objEligibility.SelectEmployees(gstrEmployeeCodeId, string.Empty, 0);
        bool eligible = false;
        if (objElig != null && objElig.Tables.Count > 0 && objElig.Tables[0].Rows.Count > 0)
        {
            eligible = Convert.ToBoolean(objElig.Tables[0].Rows[0]["WFH_Eligible"]);
        }
        if (!eligible)
        {
            Response.Redirect("TransactionLandingPage.aspx");
        }
    }

    // ================================================================
    //  Employee search: fills the name and WFH eligibility of the typed employee code.
    // ================================================================
    protected void btn_Search_Click(object sender, EventArgs e)
    {
        // An empty code skips the lookup and is treated like a miss.
        string code = txt_EmployeeId.Text.Trim();
        DataSet ds = code == string.Empty ? null : objEligibility.SelectEmployees(code, string.Empty, 0);
        // On a miss the name, hidden ID and eligibility label are all cleared, so an ID left from
        // an earlier search cannot be picked up by ResolveTargetEmployee.
        if (ds == null || ds.Tables[0].Rows.Count == 0)
        {
            txt_Name.Text = string.Empty;
            hdnEmployeeId.Value = string.Empty;
            lbl_WFHEligibility.Text = string.Empty;
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('No employee found with this Employee ID.');", true);
            return;
        }
        DataRow dr = ds.Tables[0].Rows[0];
        txt_Name.Text = Convert.ToString(dr["Employee_Name"]);
        // The hidden ID is what later handlers use to find the target; the code box itself only
        // has to be non-blank.
        hdnEmployeeId.Value = Convert.ToString(dr["Emp_Id"]);
        // Only displays the flag; an employee shown as Not Eligible can still be selected here and
        // is rejected at submit.
        lbl_WFHEligibility.Text = Convert.ToBoolean(dr["WFH_Eligible"]) ? "Eligible" : "Not Eligible";
    }

    // ================================================================
    //  Search-icon handler: optional clubbing-limit warning preview only.
    //  Does NOT allow apply when limit exhausted (that happens on Submit).
    // ================================================================
    protected void btn_CheckLimit_Click(object sender, EventArgs e)
    {
        // Preview only: shows or hides the warning panel and never saves anything.
        ShowClubbingImpact();
    }

    // ================================================================
    //  Shared: Runs the clubbing engine for the selected employee + dates.
    //  If WarningGenerated -> populate the compact clubbing warning panel.
    // ================================================================
    private void ShowClubbingImpact()
    {
        // Does nothing, with no alert, until both date boxes have text.
        if (txt_FromDate.Text.Trim() == string.Empty || txt_ToDate.Text.Trim() == string.Empty) { return; }

        List<KeyValuePair<DateTime, string>> dateSessions = BuildDateSessionList();
        // Null means a date failed to parse or the To date is earlier than the From date.
        if (dateSessions == null)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('" + rm.GetString("Alert_WFH_InvalidDate", ci) + "');", true);
            return;
        }

        int targetEmpId;
        string targetEmpCode;
        ResolveTargetEmployee(out targetEmpId, out targetEmpCode);

        // The company is taken for the resolved target employee, not for the logged-in user, so
        // the limit matches the target's company.
        int intCompanyId = GetCompanyId(targetEmpId);
        string warningMessage;

        if (WouldExceedClubbingLimit(dateSessions, targetEmpId, targetEmpCode, 
                                     intCompanyId, out warningMessage))
        {
            // Clearing the display style shows the panel and setting none hides it, so a warning
            // left from an earlier preview disappears once the new range is within the limit.
            div_WarningPanel.Style["display"] = "";
            lbl_WarningText.Text = warningMessage;
        }
        else
        {
            div_WarningPanel.Style["display"] = "none";
        }
    }

    // ================================================================
    //  Checks whether the proposed dates would exceed the employee's
    //  annual clubbed-day limit.
    // ================================================================
    private bool WouldExceedClubbingLimit(List<KeyValuePair<DateTime, string>> dateSessions,
                                          int targetEmpId, string targetEmpCode, int intCompanyId,
                                          out string warningMessage)
    {
        // Returns true with the engine's message when the engine reports a warning; otherwise
        // returns false with an empty message.
        warningMessage = string.Empty;
        List<DateTime> proposedDates = new List<DateTime>();
        // Only the dates are handed to the engine; the session of each day is not passed on.
        foreach (var kvp in dateSessions) { proposedDates.Add(kvp.Key); }

        // The limit is looked up per company on each call; the engine then gets the employee code,
        // the dates and that limit.
        int limitDays = objWFH.GetWFHClubbedDayLimit(intCompanyId);
        var result = objWFH.RunClubbingEngine(null, targetEmpCode, proposedDates, limitDays,
                                              false, null, null);
        if (result.WarningGenerated)
        {
            warningMessage = result.WarningMessage;
            return true;
        }
        return false;
    }

    // ================================================================
    //  Date-enumeration + session mapping (shared by search-warning,
    //  engine run, and final submit).
    // ================================================================
    private List<DateTime> BuildDateList()
    {
        // Both boxes go through DateConvertion with the session date format; any exception while
        // converting yields null instead of propagating.
        DateTime fromDate; DateTime toDate;
        try
        {
            fromDate = Convert.ToDateTime(objCommon.DateConvertion(gstrDateFormat, txt_FromDate.Text.Trim()));
            toDate = Convert.ToDateTime(objCommon.DateConvertion(gstrDateFormat, txt_ToDate.Text.Trim()));
        }
        catch { return null; }
        // A reversed range also yields null; equal From and To dates give a single entry.
        if (toDate < fromDate) { return null; }

        List<DateTime> dates = new List<DateTime>();
        // One entry per calendar day, both ends included, with no skipping of any kind of day.
        // Example: day 10 to day 13 of a month gives 10, 11, 12 and 13.
        for (DateTime d = fromDate; d <= toDate; d = d.AddDays(1)) { dates.Add(d); }
        return dates;
    }

    /// <summary>
    /// Pairs each date with a session: the first day takes the From session, the last day takes the
    /// To session, and every day in between is Full Day.
    /// </summary>
    private List<KeyValuePair<DateTime, string>> BuildDateSessionList()
    {
        List<DateTime> dates = BuildDateList();
        if (dates == null) { return null; }

        List<KeyValuePair<DateTime, string>> result = new List<KeyValuePair<DateTime, string>>();
        for (int i = 0; i < dates.Count; i++)
        {
            string session = "Full Day";
            // With a single day, index 0 is both first and last and the else branch never runs, so
            // the From session alone decides it. Example: three days with From Second Half and To
            // First Half give Second Half, Full Day, First Half.
            if (i == 0) { session = ddl_SessionFrom.SelectedValue; }
            else if (i == dates.Count - 1) { session = ddl_SessionTo.SelectedValue; }
            result.Add(new KeyValuePair<DateTime, string>(dates[i], session));
        }
        return result;
    }

    // ================================================================
    //  Submit
    //   - If the clubbing limit would be exceeded AND checkbox is unchecked -> reject.
    //   - PRO, split rules, WFH/Leave/Permission/Manual Entry checks block submission.
    // ================================================================
    protected void btn_Submit_Click(object sender, EventArgs e)
    {
        // Out values filled by SubmitWFHEntry: anyExceeded later decides whether the over-limit
        // mail is sent, and annualUsed is printed in it.
        bool anyExceeded = false;
        int annualUsed = 0;
        // Checks run in this order and each failure registers a browser alert and returns before
        // anything is saved.
        if (txt_FromDate.Text.Trim() == string.Empty || txt_ToDate.Text.Trim() == string.Empty)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('Please select at least one WFH date.');", true);
            return;
        }

        string reason = ddl_WFHReason.SelectedValue;
        if (string.IsNullOrEmpty(reason))
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('Please select a Reason before submitting.');", true);
            return;
        }

        string remarks = txt_Remarks.Text.Trim();
        // Remarks become mandatory only for the Others reason; the 250-character cap applies to
        // every reason and is measured after trimming.
        if (reason == "Others" && remarks == string.Empty)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('Remarks are required when Reason is Others.');", true);
            return;
        }
        if (remarks.Length > 250)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                "alert('Remarks cannot exceed 250 characters.');", true);
            return;
        }

        // Session pairing is checked only when the two boxes differ as text. Both ends must be
        // Full Day, or both must be half-day sessions; mixing the two is rejected. Example: Full
        // Day to First Half is rejected, while Second Half to First Half passes.
        if (txt_FromDate.Text.Trim() != txt_ToDate.Text.Trim())
        {
            if (ddl_SessionFrom.SelectedValue == "Full Day" && ddl_SessionTo.SelectedValue != "Full Day")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                    "alert('Last Date Session must be Full Day when First Date Session is Full Day.');", true);
                return;
            }
            if (ddl_SessionFrom.SelectedValue != "Full Day" && ddl_SessionTo.SelectedValue == "Full Day")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                    "alert('Last Date Session cannot be Full Day unless First Date Session is also Full Day.');", true);
                return;
            }
        }

        // Dates are parsed only after the text checks; a parse failure or reversed range shows the
        // localized invalid-date alert.
        List<KeyValuePair<DateTime, string>> dateSessions = BuildDateSessionList();
        if (dateSessions == null)
        {
            ScriptManager.RegisterStartupScript(this, GetType(),
                "Alert", "alert('" + rm.GetString("Alert_WFH_InvalidDate", ci) + "');", true);
            return;
        }

        // Resolve target employee: HOD/Admin can apply on behalf of another employee.
        int targetEmpId;
        string targetEmpCode;
        ResolveTargetEmployee(out targetEmpId, out targetEmpCode);
        // Eligibility is checked again only when the target differs from the logged-in user; a
        // null set, no table, no row or a false flag all block the request.
        if (targetEmpId != gintUserId)
        {
            DataSet objTargetElig = objEligibility.SelectEmployees(targetEmpCode, string.Empty, 0);
            bool targetEligible = (objTargetElig != null && objTargetElig.Tables.Count > 0
                && objTargetElig.Tables[0].Rows.Count > 0
                && Convert.ToBoolean(objTargetElig.Tables[0].Rows[0]["WFH_Eligible"]));
            if (!targetEligible)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                    "alert('The selected employee is not eligible for Work From Home.');", true);
                return;
            }
        }

        // Company ID for the target, reused by the limit check, the approval settings and the
        // over-limit mail.
        int intCompanyId = GetCompanyId(targetEmpId);

        // Pre-checks on each date.
        foreach (KeyValuePair<DateTime, string> entry in dateSessions)
        {
            // Every date, not only the first, must fall under a configured year setting; a zero ID
            // for any date stops the submit and names that date in the alert.
            if (objWFH.GetYearSettingsIdForDate(entry.Key) == 0)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                    "alert('WFH cannot be applied - no year setting is configured for "
                    + entry.Key.ToString(gstrDateFormat) + ". Please ask an administrator to add it under Organization Settings > Year Setting.');", true);
                return;
            }
        }

        // ----- PRO overlap check -----
        // A single-day half-session WFH only clashes with a whole-day PRO or a PRO on the same session;
        // otherwise any PRO in the date range blocks the WFH.
        {
            bool proConflict;
            // A single-day half-session request compares sessions row by row; a multi-day range or
            // a single Full Day uses the range-level check from the first to the last date.
            if (dateSessions.Count == 1 && dateSessions[0].Value != "Full Day")
            {
                proConflict = false;
                DataTable dtPro = objWFH.GetPROSessionForDate(targetEmpCode,
                    dateSessions[0].Key);
                if (dtPro != null)
                {
                    foreach (DataRow pr in dtPro.Rows)
                    {
                        string eff = Convert.ToString(pr["EffectiveSession"]);
                        // PRO overlaps only if it actually contends with the WFH session: PRO is whole-day (Full day)
                        // vs any WFH, or PRO and WFH name the same half/session.
                        bool effIsFull = string.Equals(eff, "Full day",
                            StringComparison.OrdinalIgnoreCase);
                        // Both the Full day test and the session match ignore case. Example: a PRO
                        // row with First Half against a WFH Second Half does not clash; a PRO with
                        // Full day against a WFH First Half does.
                        if (effIsFull || string.Equals(eff, dateSessions[0].Value, StringComparison.OrdinalIgnoreCase))
                        {
                            proConflict = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Only the first and last dates are passed, so this call covers the whole span.
                proConflict = objWFH.HasPROOverlap(targetEmpCode,
                    dateSessions[0].Key, dateSessions[dateSessions.Count - 1].Key);
            }
            if (proConflict)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                    "alert('WFH cannot be applied - a Project Visits (PRO) entry already exists in this date range.');", true);
                return;
            }
        }

        // ----- Existing WFH overlap check -----
        {
            bool exists;
            // Same split as the PRO check: row-by-row session comparison for one half day,
            // range-level check otherwise.
            if (dateSessions.Count == 1 && dateSessions[0].Value != "Full Day")
            {
                exists = false;
                DataTable dtWfh = objWFH.GetWFHSessionForDate(targetEmpCode,
                    dateSessions[0].Key);
                if (dtWfh != null)
                {
                    foreach (DataRow ex in dtWfh.Rows)
                    {
                        string exSession = Convert.ToString(ex["Session"]);
                        // An existing Full Day WFH clashes; otherwise only the same session clashes.
                        bool existingIsFull = (exSession == "Full Day");
                        // The Full Day test is an exact, case-sensitive match, while the session
                        // match ignores case.
                        if (existingIsFull || string.Equals(exSession, dateSessions[0].Value, StringComparison.OrdinalIgnoreCase))
                        {
                            exists = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Range-level check from the first to the last date.
                exists = objWFH.HasWFHOverlap(targetEmpCode,
                    dateSessions[0].Key, dateSessions[dateSessions.Count - 1].Key, 0);
            }
            if (exists)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                    "alert('WFH cannot be applied - a WFH entry already exists in this date range.');", true);
                return;
            }
        }

        // ----- Leave overlap check -----
        foreach (KeyValuePair<DateTime, string> entry in dateSessions)
        {
            // Each day is checked separately, with the date formatted MM/dd/yyyy whatever the
            // session date format is; only the first returned row is read, and a Leave_SessionFrom
            // of NoLeave means no leave that day.
            DataTable dtLeave = objManualEntry.CheckLeaveForOnDuty(entry.Key.ToString("MM/dd/yyyy"), targetEmpCode);
            if (dtLeave != null && dtLeave.Rows.Count > 0)
            {
                string leaveSessionFrom = Convert.ToString(dtLeave.Rows[0]["Leave_SessionFrom"]);
                string leaveSessionTo = Convert.ToString(dtLeave.Rows[0]["Leave_SessionTo"]);
                if (leaveSessionFrom != "NoLeave")
                {
                    // Conflicts when existing Leave overlaps the WFH request in session terms:
                    //   - New request is Full day  -> any existing Leave clashes.
                    //   - Existing Leave spans different sessions -> clashes.
                    //   - Otherwise -> clashes only when the sessions match.
                    bool leaveSpansSessions = (leaveSessionFrom != leaveSessionTo);
                    bool newIsFullDay = (entry.Value == "Full Day");
                    // Worked cases: WFH First Half against a leave First Half to First Half
                    // clashes; against Second Half to Second Half it does not; against First Half
                    // to Second Half it clashes because the leave spans sessions; a Full Day WFH
                    // clashes with any leave row.
                    bool sessionsClash = leaveSpansSessions
                                       || string.Equals(leaveSessionFrom, entry.Value, StringComparison.OrdinalIgnoreCase);
                    if (newIsFullDay || sessionsClash)
                    {
                        ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                            "alert('WFH cannot be applied - a Leave already exists on " + entry.Key.ToString(gstrDateFormat) + ".');", true);
                        return;
                    }
                }
            }

            // ----- Shift-ID lookup -----
            //
            // Any Permission or Manual Time Entry already on the day's shift window
            // blocks the WFH request.
            DataSet dsShiftLookup = objManualEntry.SelectShiftIdforOnduty(targetEmpCode,
                entry.Key.Year.ToString(), entry.Key.Month.ToString(), entry.Key.Day.ToString());
            // The Permission and Manual Entry checks run only when a shift ID is found, is
            // positive and its shift row exists; otherwise the day passes without them.
            if (dsShiftLookup != null && dsShiftLookup.Tables.Count > 0 && dsShiftLookup.Tables[0].Rows.Count > 0
                && dsShiftLookup.Tables[0].Rows[0]["ShiftId"] != DBNull.Value)
            {
                long lShiftId = Convert.ToInt64(dsShiftLookup.Tables[0].Rows[0]["ShiftId"]);
                if (lShiftId > 0)
                {
                    DataSet dsShift = objShift.SelectShiftById(Convert.ToInt32(lShiftId));
                    if (dsShift != null && dsShift.Tables.Count > 0 && dsShift.Tables[0].Rows.Count > 0)
                    {
                        DataRow drShift = dsShift.Tables[0].Rows[0];
                        string shiftStart = Convert.ToString(drShift["Shift_StartTime"]);
                        string shiftEnd = Convert.ToString(drShift["Shift_EndTime"]);
                        // Shifts whose start text contains PM and end text contains AM skip both
                        // checks below; the test is on the stored time text, not on parsed times.
                        if (!(shiftStart.Contains("PM") && shiftEnd.Contains("AM")))
                        {
                            string eventStartTime = shiftStart;
                            string eventEndTime = shiftEnd;
                            // The window narrows for half days: First Half runs from shift start
                            // to the first-half end, Second Half from the second-half start to
                            // shift end, and Full Day keeps the whole shift.
                            if (entry.Value == "First Half")
                                eventEndTime = Convert.ToString(drShift["Shift_FirstHalf_EndTime"]);
                            else if (entry.Value == "Second Half")
                                eventStartTime = Convert.ToString(drShift["Shift_SecondHalf_StartTime"]);

                            // The date string uses the current culture's short date format.
                            string eventDate = entry.Key.ToShortDateString();

                            // 1. Active Permission on this date.
                            object activePermEnd = objManualEntry.GetPermissionEndTimeForDate(targetEmpCode, eventDate);
                            // Any non-DBNull value means a permission exists on the date, whatever
                            // its time; the shift window computed above plays no part in this
                            // check.
                            if (activePermEnd != DBNull.Value)
                            {
                                ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                                    "alert('WFH cannot be applied - a Permission already exists on " + entry.Key.ToString(gstrDateFormat) + ".');", true);
                                return;
                            }

                            // 2. Manual Time Entry / OD_Add match on the shift window.
                            int hasManualEntry = objManualEntry.CheckManualODEntry(
                                targetEmpCode, eventDate, eventStartTime, eventDate, eventEndTime);
                            // The shift window is passed as start and end on the same date; any
                            // non-zero result blocks the request.
                            if (hasManualEntry != 0)
                            {
                                ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                                    "alert('WFH cannot be applied - a Manual Time Entry already exists on " + entry.Key.ToString(gstrDateFormat) + ".');", true);
                                return;
                            }
                        }
                    }
                }
            }
        }

        // Annual clubbing warning: requires acknowledgement before submitting.
        {
            string clubbingWarning;
            // Runs the same engine call as the preview and shows the panel again, so submit
            // proceeds past an over-limit warning only when the acknowledgement box is ticked.
            bool clubbingExceeded = WouldExceedClubbingLimit(dateSessions, targetEmpId, targetEmpCode,
                                         intCompanyId, out clubbingWarning);
            if (clubbingExceeded)
            {
                div_WarningPanel.Style["display"] = "";
                lbl_WarningText.Text = clubbingWarning;
                if (!chk_WarningAck.Checked)
                {
                    ScriptManager.RegisterStartupScript(this, GetType(), "Alert",
                        "alert('Please acknowledge the annual clubbing limit warning before submitting.');", true);
                    return;
                }
            }
            {
                // Determine approval status: use approval settings when configured, otherwise Approved.
                string applicationStatus = "Approved";
                {
                    // Status starts as Approved; when the company's approval settings have
                    // WFHEntry true, the status comes from GetApprovalStatus, and an empty answer
                    // means Pending.
                    DataSet dsApprovalSettings = objShift.SelectApprovalSettings(intCompanyId);
                    if (dsApprovalSettings != null && dsApprovalSettings.Tables.Count > 0
                        && dsApprovalSettings.Tables[0].Rows.Count > 0
                        && Convert.ToBoolean(dsApprovalSettings.Tables[0].Rows[0]["WFHEntry"]))
                    {
                        string approvalStatusDb = objShift.GetApprovalStatus(gintUserId, targetEmpCode,
                            Convert.ToBoolean(Session["ReportsBasedOn"]));
                        applicationStatus = string.IsNullOrEmpty(approvalStatusDb) ? "Pending" : approvalStatusDb;
                    }
                    // Over-limit WFH needs a higher approver even when the approval matrix says Approved.
                    if (applicationStatus == "Approved")
                    {
                        // Example: approval settings off and limit exceeded give Forwarded;
                        // settings that return Pending stay Pending even when the limit is
                        // exceeded.
                        if (clubbingExceeded)
                            applicationStatus = "Forwarded";
                    }
                }

                // Save to database. Pass logged-in session user as the attributed requester.
                int wfh_id = objWFH.SubmitWFHEntry(targetEmpCode, targetEmpId,
                    dateSessions, reason, remarks,
                    applicationStatus, intCompanyId, ref anyExceeded, ref annualUsed,
                    gintUserId);

                // A session name is appended to a date only when that end is a half day, e.g. the
                // From box text followed by " (First Half)"; the raw box text is used, not the
                // parsed date.
                string firstSession = dateSessions[0].Value;
                string lastSession = dateSessions[dateSessions.Count - 1].Value;
                string fromDateText = txt_FromDate.Text.Trim() + (firstSession != "Full Day" ? " (" + firstSession + ")" : string.Empty);
                string toDateText = txt_ToDate.Text.Trim() + (lastSession != "Full Day" ? " (" + lastSession + ")" : string.Empty);

                // Build TO mail id.  For approved requests TO is the target employee
                // (the current user for self-applies).
                string toMailId = string.Empty;
                // For Approved requests the To address is the applicant: the session login email
                // for self-applies, otherwise the target's stored email, falling back to the
                // reporting manager's email when that is blank.
                if (applicationStatus == "Approved")
                {
                    if (targetEmpId == gintUserId)
                    {
                       toMailId = Convert.ToString(Session["loginEmailId"]);
                    }
                    else
                    {
                        DataSet empDs = objPermission.SelectEmployeeEmailById(targetEmpId);
                        toMailId = (empDs != null && empDs.Tables.Count > 0 && empDs.Tables[0].Rows.Count > 0) ? Convert.ToString(empDs.Tables[0].Rows[0]["EmailId"]) : string.Empty;
                        if (string.IsNullOrEmpty(toMailId))
                        {
                            DataSet reportsDs = objPermission.SelectMailIdOfReportingTo(targetEmpId);
                            toMailId = (reportsDs != null && reportsDs.Tables.Count > 0 && reportsDs.Tables[0].Rows.Count > 0) ? Convert.ToString(reportsDs.Tables[0].Rows[0]["EmailId"]) : string.Empty;
                        }
                    }
                }

                // Reporting-manager and sanction-authority addresses are each read from the first
                // row, and are blank when nothing is found.
                DataSet dsReportingEmail = objPermission.SelectMailIdOfReportingTo(targetEmpId);
                string reportingToEmailId = dsReportingEmail != null && dsReportingEmail.Tables.Count > 0 && dsReportingEmail.Tables[0].Rows.Count > 0
                    ? Convert.ToString(dsReportingEmail.Tables[0].Rows[0]["EmailId"]) : string.Empty;

                DataSet dsSanctionAuthorityEmail = objPermission.SelectMailIdOfSanctionAuthority(targetEmpId);
                string sanctionAuthorityEmailId = dsSanctionAuthorityEmail != null && dsSanctionAuthorityEmail.Tables.Count > 0
                    && dsSanctionAuthorityEmail.Tables[0].Rows.Count > 0
                    ? Convert.ToString(dsSanctionAuthorityEmail.Tables[0].Rows[0]["EmailId"]) : string.Empty;

                // Final To rule: Forwarded goes to the sanction authority, any other non-Approved
                // status such as Pending goes to the reporting manager, and Approved keeps the
                // address chosen above.
                if (applicationStatus == "Forwarded")
                    toMailId = sanctionAuthorityEmailId;
                else if (applicationStatus != "Approved")
                    toMailId = reportingToEmailId;

                // CC = the target employee, the reporting manager and the sanction authority.
                DataSet dsTargetEmailLookup = objPermission.SelectEmployeeEmailById(targetEmpId);
                string targetEmailLookupId = dsTargetEmailLookup != null && dsTargetEmailLookup.Tables.Count > 0
                    && dsTargetEmailLookup.Tables[0].Rows.Count > 0
                    ? Convert.ToString(dsTargetEmailLookup.Tables[0].Rows[0]["EmailId"]) : string.Empty;

                // CC is the three addresses joined with semicolons, blanks included; SendWFHMail
                // drops blanks and any address already in To or earlier in the list. Example:
                // target a, reporting b, sanction b with To b gives a CC of only a.
                List<string> ccParts = new List<string>();
                ccParts.Add(targetEmailLookupId);
                ccParts.Add(reportingToEmailId);
                ccParts.Add(sanctionAuthorityEmailId);
                string toMailIdcc = string.Join(";", ccParts.ToArray());

                // The name passed is the text box value; SendWFHMail prefers the name from the
                // employee record when it has one.
                SendWFHMail(wfh_id, targetEmpId, toMailId, toMailIdcc,
                    txt_Name.Text, targetEmpCode, fromDateText, toDateText, reason, remarks, applicationStatus);

                // anyExceeded comes from SubmitWFHEntry, not from the engine run above; the
                // over-limit mail goes to the sanction authority with the target employee in CC.
                if (anyExceeded)
                {
                    SendWFHOverLimitMail(wfh_id, targetEmpId, sanctionAuthorityEmailId, targetEmailLookupId,
                        txt_Name.Text, targetEmpCode, fromDateText, toDateText, reason,
                        annualUsed, objWFH.GetWFHClubbedDayLimit(intCompanyId));
                }

                {
                    // Full script tags are written with addScriptTags false; after the alert,
                    // location.replace swaps the page for the WFH list without a history entry, so
                    // Back does not return to the form.
                    string script = "<script language='javascript'>alert('WFH request submitted successfully.');location.replace('TA_UI_Transactions_WFHList.aspx');</script>";
                    ScriptManager.RegisterStartupScript(this, GetType(), "Alert", script, false);
                }
            }
        }
    }

    protected void btn_Cancel_Click(object sender, EventArgs e)
    {
        // Leaves for the WFH list without saving.
        Response.Redirect("TA_UI_Transactions_WFHList.aspx");
    }

    // ================================================================
    //  Email helpers
    // ================================================================
    private void SendWFHMail(int WFH_ID, int TargetEmpId, string ToMailId, string CCMailId,
                             string EmployeeName, string EmployeeCodeId,
                             string WFHFromDateText, string WFHToDateText,
                             string Reason, string Remarks, string Status)
    {
        // No To address means no mail and no error. Every exception inside, including a malformed
        // address, is swallowed, so a mail problem never undoes or blocks the request already
        // saved.
        if (string.IsNullOrEmpty(ToMailId)) return;
        try
        {
            MailMessage objMail = new MailMessage();
            // The body template comes from the WFH Application Form script row; no row means no
            // mail.
            DataTable dt = objLeaveApplicationEventData.GetEmailScripts("WFH Application Form");
            if (dt == null || dt.Rows.Count == 0) return;

            string mailBody = Convert.ToString(dt.Rows[0]["ScriptText"]);
            // The sender is the logged-in user's email, or the FromId app setting when the session
            // has none.
            if (Session["loginEmailId"] != null && Convert.ToString(Session["loginEmailId"]) != string.Empty)
                objMail.From = new MailAddress(Convert.ToString(Session["loginEmailId"]));
            else
                objMail.From = new MailAddress(ConfigurationManager.AppSettings.Get("FromId"));

            objMail.To.Add(new MailAddress(ToMailId));
            if (!string.IsNullOrEmpty(CCMailId))
            {
                // mailList holds addresses already used, with semicolons on both sides, so the
                // IndexOf check matches whole addresses only, ignoring case.
                string mailList = ";" + (ToMailId ?? string.Empty) + ";";
                foreach (string cc in CCMailId.Split(';'))
                {
                    string ccAddr = cc.Trim();
                    if (string.IsNullOrEmpty(ccAddr)) continue;
                    if (mailList.IndexOf(";" + ccAddr + ";", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                    objMail.CC.Add(new MailAddress(ccAddr));
                    mailList += ccAddr + ";";
                }
            }

            // The submit date is the server's current time in the session date format.
            string submitDate = DateTime.Now.ToString(Convert.ToString(Session["MDateFormat"]));
            DataSet dsEmpHeader = objLeaveApplicationEventData.GetEmployeeDetails(TargetEmpId);
            string empDesign = dsEmpHeader != null && dsEmpHeader.Tables.Count > 0 && dsEmpHeader.Tables[0].Rows.Count > 0
                ? Convert.ToString(dsEmpHeader.Tables[0].Rows[0]["levelName"]) : string.Empty;
            // The name falls back to the passed EmployeeName when the record is missing or its
            // first and last names are both blank.
            string empFullName = dsEmpHeader != null && dsEmpHeader.Tables.Count > 0 && dsEmpHeader.Tables[0].Rows.Count > 0
                ? (Convert.ToString(dsEmpHeader.Tables[0].Rows[0]["Employee_FirstName"]) + " " + Convert.ToString(dsEmpHeader.Tables[0].Rows[0]["Employee_LastName"])).Trim()
                : EmployeeName;
            if (string.IsNullOrWhiteSpace(empFullName))
                empFullName = EmployeeName;

            // Subject layout: caption - date | code - name | level - status.
            objMail.Subject = rm.GetString("email_WFHApplicationForm", ci) + " - " + submitDate + " | "
                + EmployeeCodeId + " - " + empFullName + " | " + empDesign + " - " + Status;

            // Each placeholder is swapped by plain text replacement; a placeholder not present in
            // the template changes nothing, and any placeholder not listed here stays as literal
            // text.
            objMail.Body = mailBody.Replace("<<lblWFHForm>>", rm.GetString("email_WFHApplicationForm", ci));
            objMail.Body = objMail.Body.Replace("<<ltr_rtl>>", rm.GetString("Direction", ci));
            objMail.Body = objMail.Body.Replace("<<lblEmployeeID>>", rm.GetString("email_EmployeeId", ci));
            objMail.Body = objMail.Body.Replace("<<EmployeeID>>", EmployeeCodeId);
            objMail.Body = objMail.Body.Replace("<<lblEmployeeName>>", rm.GetString("email_EmployeeName", ci));
            objMail.Body = objMail.Body.Replace("<<EmployeeName>>", empFullName);
            objMail.Body = objMail.Body.Replace("<<lblApplicationDate>>", rm.GetString("email_WFHApplicationDate", ci));
            objMail.Body = objMail.Body.Replace("<<ApplicationDate>>", submitDate);
            objMail.Body = objMail.Body.Replace("<<lblWFHDate>>", rm.GetString("email_WFHDate", ci));
            objMail.Body = objMail.Body.Replace("<<lblFromDate>>", rm.GetString("email_FromDate", ci));
            objMail.Body = objMail.Body.Replace("<<lblToDate>>", rm.GetString("email_ToDate", ci));
            objMail.Body = objMail.Body.Replace("<<FromDate>>", WFHFromDateText);
            objMail.Body = objMail.Body.Replace("<<ToDate>>", WFHToDateText);
            objMail.Body = objMail.Body.Replace("<<lblReason>>", rm.GetString("email_Reason", ci));
            objMail.Body = objMail.Body.Replace("<<Reason>>", Reason);
            objMail.Body = objMail.Body.Replace("<<lblRemarks>>", rm.GetString("email_Remarks", ci));
            objMail.Body = objMail.Body.Replace("<<Remarks>>", Remarks);
            objMail.Body = objMail.Body.Replace("<<lblStatus>>", rm.GetString("email_Status", ci));
            objMail.Body = objMail.Body.Replace("<<Status>>", Status);

            // The approval link is filled only for Pending or Forwarded; for other statuses the
            // exact anchor markup below is removed, which works only when the template holds that
            // markup character for character.
            if (Status == "Pending" || Status == "Forwarded")
            {
                objMail.Body = objMail.Body.Replace("<<LinkData>>",
                    Convert.ToString(Session["HostServerURL"]) + "?WFHID=" + WFH_ID
                    + "&Status=" + Status + "&ApprovalType=WFH");
            }
            else
            {
                string linkHtml = "<font face=\"Arial\" size=\"2\"><a href=\"<<LinkData>>\">Click here for approval </a></font>";
                objMail.Body = objMail.Body.Replace(linkHtml, string.Empty);
            }

            objCommon.SendMail(objMail);
        }
        catch { }
    }

    private void SendWFHOverLimitMail(int WFH_ID, int TargetEmpId, string ToMailId, string CcMailId,
                                      string EmployeeName, string EmployeeCodeId,
                                      string WFHFromDateText, string WFHToDateText,
                                      string Reason, int ClubbedDaysUsed, int AnnualLimit)
    {
        // Same rules as the application mail: no To address means no mail, and every exception is
        // swallowed.
        if (string.IsNullOrEmpty(ToMailId)) return;
        try
        {
            MailMessage objMail = new MailMessage();
            // Uses its own template row; the body also gets the clubbed days used and the annual
            // limit passed by the caller.
            DataTable dt = objLeaveApplicationEventData.GetEmailScripts("WFH Annual Limit Exceeded");
            if (dt == null || dt.Rows.Count == 0) return;

            string mailBody = Convert.ToString(dt.Rows[0]["ScriptText"]);
            if (Session["loginEmailId"] != null && Convert.ToString(Session["loginEmailId"]) != string.Empty)
                objMail.From = new MailAddress(Convert.ToString(Session["loginEmailId"]));
            else
                objMail.From = new MailAddress(ConfigurationManager.AppSettings.Get("FromId"));

            objMail.To.Add(new MailAddress(ToMailId));
            // A single CC address, skipped when blank or exactly equal to To; this comparison is
            // case-sensitive.
            if (!string.IsNullOrEmpty(CcMailId) && CcMailId != ToMailId)
                objMail.CC.Add(new MailAddress(CcMailId));

            string submitDate = DateTime.Now.ToString(Convert.ToString(Session["MDateFormat"]));
            DataSet dsEmpHeaderOverLimit = objLeaveApplicationEventData.GetEmployeeDetails(TargetEmpId);
            string empFullNameOverLimit = dsEmpHeaderOverLimit != null && dsEmpHeaderOverLimit.Tables.Count > 0 && dsEmpHeaderOverLimit.Tables[0].Rows.Count > 0
                ? (Convert.ToString(dsEmpHeaderOverLimit.Tables[0].Rows[0]["Employee_FirstName"]) + " " + Convert.ToString(dsEmpHeaderOverLimit.Tables[0].Rows[0]["Employee_LastName"])).Trim()
                : EmployeeName;
            if (string.IsNullOrWhiteSpace(empFullNameOverLimit))
                empFullNameOverLimit = EmployeeName;

            objMail.Subject = "WFH Annual Clubbing Limit Exceeded - " + submitDate + " | " + EmployeeCodeId + " - " + empFullNameOverLimit;

            // Only the labels and values listed here are replaced; this template has no form
            // caption or status placeholder filled.
            objMail.Body = mailBody.Replace("<<ltr_rtl>>", rm.GetString("Direction", ci));
            objMail.Body = objMail.Body.Replace("<<lblEmployeeID>>", rm.GetString("email_EmployeeId", ci));
            objMail.Body = objMail.Body.Replace("<<EmployeeID>>", EmployeeCodeId);
            objMail.Body = objMail.Body.Replace("<<lblEmployeeName>>", rm.GetString("email_EmployeeName", ci));
            objMail.Body = objMail.Body.Replace("<<EmployeeName>>", empFullNameOverLimit);
            objMail.Body = objMail.Body.Replace("<<lblApplicationDate>>", rm.GetString("email_WFHApplicationDate", ci));
            objMail.Body = objMail.Body.Replace("<<ApplicationDate>>", submitDate);
            objMail.Body = objMail.Body.Replace("<<lblFromDate>>", rm.GetString("email_FromDate", ci));
            objMail.Body = objMail.Body.Replace("<<lblToDate>>", rm.GetString("email_ToDate", ci));
            objMail.Body = objMail.Body.Replace("<<FromDate>>", WFHFromDateText);
            objMail.Body = objMail.Body.Replace("<<ToDate>>", WFHToDateText);
            objMail.Body = objMail.Body.Replace("<<lblReason>>", rm.GetString("email_Reason", ci));
            objMail.Body = objMail.Body.Replace("<<Reason>>", Reason);
            objMail.Body = objMail.Body.Replace("<<ClubbedDaysUsed>>", ClubbedDaysUsed.ToString());
            objMail.Body = objMail.Body.Replace("<<AnnualLimit>>", AnnualLimit.ToString());

            // The link is always filled here and carries no Status parameter, unlike the
            // application mail.
            objMail.Body = objMail.Body.Replace("<<LinkData>>",
                Convert.ToString(Session["HostServerURL"]) + "?WFHID=" + WFH_ID
                + "&ApprovalType=WFH");

            objCommon.SendMail(objMail);
        }
        catch { }
    }
}
