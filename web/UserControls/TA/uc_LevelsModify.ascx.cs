/*
 * On each load, builds a client script that seeds the level-selection widget. It reads the parent
 * levels of the session's organisation level through cls_Common, and the parent organisation
 * entries for the session's parentLevelId_modify through org_levelsEventData. It joins their ids
 * and names into JavaScript array literals and registers a startup script that calls
 * chckLevel1_getOrg. Page_Load must create the resource manager before getLev runs, because the
 * script includes the localized "Select" string.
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
public partial class UserControls_TA_uc_LevelsModify : System.Web.UI.UserControl
{
    #region Declarations

    /// <summary>
    /// This is the resource set named by the session's active language. getLev reads from it, so it
    /// must be assigned before getLev is called.
    /// </summary>
    System.Resources.ResourceManager rm;
    CultureInfo ci;
    cls_Common objCommon = new cls_Common();
    #endregion

    #region Page Events

    protected void Page_Load(object sender, EventArgs e)
    {
        rm = new System.Resources.ResourceManager(Convert.ToString(Session["Session_ActiveLanguage"]), Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        getLev();
    }

    #endregion

    #region User defined functions

    private void getLev()
    {
        cls_master_levels objLevels = new cls_master_levels();
        objLevels.getNoLevel();
        objLevels.getMaxLevel();
        string levArray = "";
        string orgArray = "";
        string levNames = "";
        // A missing session value converts to 0. Ids above 32767 throw an OverflowException.
        int orgDesignation = Convert.ToInt16(Session["orgLevelid"]);
        int orgdesignationid = 0;
        int reportingTo = 0;
        int athorityTo = 0;
        objCommon.GetParentLevels_FromLevelID(orgDesignation);
        DataSet dsLevels = objCommon.GetParentLevels();
        int totLevels = 0;
        // Builds comma-joined lists. For example, rows (3,Zone) and (5,O'Neil) give levArray "3,5"
        // and levNames "'Zone','O\'Neil'". The single quotes are escaped so that each name stays a
        // valid JavaScript string literal.
        foreach (DataRow dr in dsLevels.Tables[0].Rows)
        {
            if (levArray == "")
            {
                levArray = dr[0].ToString();
                levNames = "'" + dr[1].ToString().Replace("'", "\\'") + "'";
                Convert.ToInt16(levArray);
            }
            else
            {
                levArray = levArray + "," + dr[0].ToString();
                levNames = levNames + (",'" + dr[1].ToString().Replace("'", "\\'") + "'");

            }
        }
        int Parentdesignation = Convert.ToInt16(Session["parentLevelId_modify"]);
        org_levelsEventData objorglevels = new org_levelsEventData();
        objorglevels.GetOrgParentLevels_FromID(Parentdesignation);

        DataSet dsOrgLevels = objorglevels.GetOrgParentLevels();
        totLevels = 0;
        // Counts the organisation rows and joins their ids unquoted, so the ids must be numeric to
        // form a valid array literal.
        foreach (DataRow dr in dsOrgLevels.Tables[0].Rows)
        {
            totLevels++;
            if (orgArray == "")
            {
                orgArray = dr[0].ToString();
            }
            else
            {
                orgArray = orgArray + "," + dr[0].ToString();
            }
        }
        // A single row with id 0 gives orgArray "0", which counts as no organisation levels.
        if (orgArray == "0") totLevels = 0;
        // The script is skipped when no level rows came back, or when the only row has id 0.
        if (levArray != "0" && levArray != "")
        {
            // A 0 is appended to the organisation array, so "4,9" becomes new Array( 4,9,0). The
            // three id variables are emitted as 0.
            Page.RegisterStartupScript("AjaxCall", "<script>" + "var orgArray=new Array( " + orgArray + ",0);var OrgDesignationId=" + orgdesignationid + ";  var ReportingTo=" + reportingTo + "; var AthorityTo=" + athorityTo + ";var totLevels =" + totLevels + ";var levelArray=new Array(" + levArray + "); var levelNameArray = new Array(" + levNames + "); chckLevel1_getOrg(0,0,'" + rm.GetString("Select", ci) + "');" + "</script>");
        }

    }


    #endregion
}
