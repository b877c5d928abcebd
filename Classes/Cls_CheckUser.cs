using System.Data;

/// <summary>
/// Page rights of the user groups.
/// </summary>
public class Cls_CheckUser
{
    /// <summary>
    /// The group's rights row for the page (viewPrv, addPrv, modifyPrv, deletePrv). With a
    /// privilege's column name, the row only where that privilege is 1.
    /// </summary>
    public DataSet checkRights(int pageId, int userGroupId, string privilege)
    {
        return DataAccess.Fill(
            "SELECT viewPrv, addPrv, modifyPrv, deletePrv FROM UserGroupRights WHERE PageId = @page AND UserGroup_Id = @group " +
            "AND CASE @privilege WHEN 'viewPrv' THEN viewPrv WHEN 'addPrv' THEN addPrv WHEN 'modifyPrv' THEN modifyPrv " +
            "WHEN 'deletePrv' THEN deletePrv ELSE 1 END = 1",
            "@page", pageId, "@group", userGroupId, "@privilege", privilege ?? string.Empty);
    }
}
