/*
 * Handles the login button: looks up the user id and password through LoginListEventData and
 * refuses the login on blank input or no match. On success it copies the first row's identity,
 * group and rights columns into the session, along with display settings from AppSettings. It then
 * caches the user's current session id and the active year before redirecting to the landing page.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web.UI.WebControls;

/// <summary>
/// The login page: checks the user id and password against the Login table and fills the
/// session that the other pages read.
/// </summary>
public class Index : System.Web.UI.Page
{
    protected TextBox txtUserId;
    protected TextBox txtPassword;
    protected Label lblMessage;
    LoginListEventData objLogin = new LoginListEventData();

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        DataSet ds = objLogin.SelectLogin(txtUserId.Text.Trim(), txtPassword.Text);
        // All three failures give the same message, so it never reveals which part was wrong.
        if (txtUserId.Text.Trim() == string.Empty || txtPassword.Text == string.Empty || ds.Tables[0].Rows.Count == 0)
        {
            lblMessage.Text = "Invalid User ID or Password.";
            return;
        }

        // Only the first matching row is used.
        DataRow dr = ds.Tables[0].Rows[0];
        Session["EmployeeId"] = dr["UserId"];
        Session["EmpAutoID"] = dr["Emp_Id"];
        Session["EmployeeCodeId"] = dr["Employee_Code_Id"];
        Session["user"] = dr["Employee_Name"];
        Session["userGroup_Id"] = dr["UserGroup_Id"];
        Session["UserGroupName"] = dr["UserGroupName"];
        Session["IndividualUsers"] = Convert.ToString(dr["IndividualUsers"]);
        Session["HasSpecialRights"] = Convert.ToString(dr["HasSpecialRights"]);
        Session["LevelRights"] = dr["LevelRights"];
        Session["GradeLevel"] = dr["GradeLevel"];
        Session["parentLevelId"] = dr["OrgUnit_Id"];
        Session["loginEmailId"] = dr["EmailId"];
        Session["ReportsBasedOn"] = dr["ReportsBasedOn"];
        Session["Session_ActiveLanguage"] = "Resources.English";
        // These keys are read from AppSettings on each login; a key that is missing stores null.
        foreach (string key in new[] { "MDateFormat", "IDateFormat", "MTimeFormat", "HostServerURL", "GridCSS", "SiteMapProvider", "Demo" })
        {
            Session[key] = ConfigurationManager.AppSettings[key];
        }

        // The key is the upper-cased user id, so ids that differ only in case share one entry. The
        // value joins Emp_Id, Employee_Code_Id and the session id with commas, and a later login
        // overwrites it.
        Cache[Convert.ToString(dr["UserId"]).ToUpper()] = dr["Emp_Id"] + "," + dr["Employee_Code_Id"] + "," + Session.SessionID;
        // One cache key shared by all users, refreshed on each login.
        Cache["ActiveYearSetting"] = objLogin.SelectActiveYearSetting();
        Response.Redirect("Transactions/TransactionLandingPage.aspx");
    }
}
