using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Script.Serialization;

/// <summary>
/// The units of a level under a parent unit as JSON [{ "id": 3, "name": "North Office" }, ...],
/// for the levels picker: OrgUnits.ashx?level=2&amp;parent=1.
/// </summary>
public class Organization_OrgUnits : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        int levelId, parentId;
        int.TryParse(context.Request.QueryString["level"], out levelId);
        int.TryParse(context.Request.QueryString["parent"], out parentId);
        List<Dictionary<string, object>> units = new List<Dictionary<string, object>>();
        foreach (DataRow dr in new org_levelsEventData().SelectOrgUnits(levelId, parentId).Tables[0].Rows)
        {
            units.Add(new Dictionary<string, object> { { "id", dr["OrgUnit_Id"] }, { "name", dr["OrgUnit_Name"] } });
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(new JavaScriptSerializer().Serialize(units));
    }
}
