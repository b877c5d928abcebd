using System;

/// <summary>
/// The organization levels.
/// </summary>
public class cls_master_levels
{
    /// <summary>
    /// The number of levels.
    /// </summary>
    public int getNoLevel()
    {
        return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM OrgLevel"));
    }

    /// <summary>
    /// The id of the lowest level (0 when there is none).
    /// </summary>
    public int getMaxLevel()
    {
        return Convert.ToInt32(DataAccess.Scalar("SELECT COALESCE((SELECT Level_Id FROM OrgLevel ORDER BY Level_Order DESC LIMIT 1), 0)"));
    }
}
