using System.Data;

/// <summary>
/// The organization units.
/// </summary>
public class org_levelsEventData
{
    DataSet dsOrgParentLevels;

    /// <summary>
    /// Keeps the unit ids from the top down to unitId (column 0) for GetOrgParentLevels; a
    /// single 0 where unitId is 0.
    /// </summary>
    public void GetOrgParentLevels_FromID(int unitId)
    {
        dsOrgParentLevels = DataAccess.Fill(
            "WITH RECURSIVE chain AS (SELECT OrgUnit_Id, Parent_Id, 0 AS depth FROM OrgUnit WHERE OrgUnit_Id = @id " +
            "UNION ALL SELECT u.OrgUnit_Id, u.Parent_Id, c.depth + 1 FROM OrgUnit u JOIN chain c ON u.OrgUnit_Id = c.Parent_Id) " +
            "SELECT OrgUnit_Id FROM (SELECT OrgUnit_Id, depth FROM chain UNION ALL SELECT 0, 0 WHERE @id = 0) c ORDER BY depth DESC",
            "@id", unitId);
    }

    public DataSet GetOrgParentLevels()
    {
        return dsOrgParentLevels;
    }

    /// <summary>
    /// The unit's row (OrgUnit_Id, OrgUnit_Name, Level_Id, Parent_Id).
    /// </summary>
    public DataSet SelectOrgUnitById(int unitId)
    {
        return DataAccess.Fill("SELECT OrgUnit_Id, OrgUnit_Name, Level_Id, Parent_Id FROM OrgUnit WHERE OrgUnit_Id = @id", "@id", unitId);
    }

    /// <summary>
    /// The units of a level under a parent unit (OrgUnit_Id, OrgUnit_Name), by name.
    /// </summary>
    public DataSet SelectOrgUnits(int levelId, int parentId)
    {
        return DataAccess.Fill(
            "SELECT OrgUnit_Id, OrgUnit_Name FROM OrgUnit WHERE Level_Id = @level AND Parent_Id = @parent ORDER BY OrgUnit_Name",
            "@level", levelId, "@parent", parentId);
    }
}
