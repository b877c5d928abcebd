/*
 * Checks the organization pages as a SuperAdmin (group 1): the script arrays that the modify page
 * writes to seed its level picker, and the JSON list of units that the handler returns for a level
 * and parent, ordered by name.
 */
using Xunit;

public class LevelsTests
{
    [Fact]
    public void A_third_level_unit_seeds_the_picker_with_its_levels_and_chain()
    {
        Browser b = Db.Employee(1).LogIn();
        b.Get("Organization/TA_UI_Organization_LevelsModify.aspx?id=6");
        Assert.Contains("var orgArray=new Array( 1,3,0);", b.Html);
        Assert.Contains("var totLevels =2;var levelArray=new Array(1,2);", b.Html);
        Assert.Contains("var levelNameArray = new Array('Company','Head\\'s Office');", b.Html);
        Assert.Contains("chckLevel1_getOrg(0,0,'--Select--');", b.Html);
        Assert.Contains("<script type=\"text/javascript\" src=\"../js/levels.js\">", b.Html);
    }

    [Fact]
    public void The_handler_lists_the_units_of_a_level_under_a_parent()
    {
        Browser b = Db.Employee(1).LogIn();
        Assert.Equal("[{\"id\":3,\"name\":\"North Office\"},{\"id\":4,\"name\":\"South Office\"}]", b.Get("Organization/OrgUnits.ashx?level=2&parent=1"));
    }

    [Fact]
    public void A_unit_without_a_parent_has_no_parent_levels()
    {
        // Parent_Id 0 gives the unit no parent, and the page is then expected to write a zero
        // chain and no levels.
        int unit = Db.Int("INSERT INTO OrgUnit (OrgUnit_Name, Level_Id, Parent_Id) VALUES ('Loose Office', 2, 0) RETURNING OrgUnit_Id");
        Browser b = Db.Employee(1).LogIn();
        b.Get("Organization/TA_UI_Organization_LevelsModify.aspx?id=" + unit);
        Assert.Contains("var orgArray=new Array( 0,0);", b.Html);
        Assert.Contains("var totLevels =0;var levelArray=new Array(1);", b.Html);
    }
}
