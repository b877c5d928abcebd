using System;
using System.Data;
using System.Web.UI.WebControls;

/// <summary>
/// Shows the parent-unit picker for the organization unit in the query string (id). The unit's
/// level and parent go to Session["orgLevelid"] and Session["parentLevelId_modify"] for the
/// levels-modify control.
/// </summary>
public class Organization_TA_UI_Organization_LevelsModify : Base.BasePage
{
    protected Label lbl_UnitName;

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        int unitId;
        int.TryParse(Request.QueryString["id"], out unitId);
        DataTable dt = new org_levelsEventData().SelectOrgUnitById(unitId).Tables[0];
        Session["orgLevelid"] = dt.Rows.Count > 0 ? dt.Rows[0]["Level_Id"] : 0;
        Session["parentLevelId_modify"] = dt.Rows.Count > 0 ? dt.Rows[0]["Parent_Id"] : 0;
        lbl_UnitName.Text = dt.Rows.Count > 0 ? Convert.ToString(dt.Rows[0]["OrgUnit_Name"]) : string.Empty;
    }
}
