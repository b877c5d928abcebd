/*
 * Drives the WFH list page, whose grid renders through the ASPxGridView stub. It checks the scope
 * of each kind of user, the filters, the withdraw, delete and edit buttons in the template cells,
 * and paging. Rows counts the data rows by the stub's dxgvDataRow class.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ListTests
{
    const string List = "Transactions/TA_UI_Transactions_WFHList.aspx";
    static readonly DateTime Jan19 = new DateTime(2027, 1, 19);

    static int Rows(Browser b)
    {
        return Regex.Matches(b.Html, "class=\"dxgvDataRow\"").Count;
    }

    static string Status(int wfhId)
    {
        return Convert.ToString(Db.Scalar("SELECT WFH_Status FROM WFH_Entry WHERE WFH_Id = @id", "@id", wfhId));
    }

    [Fact]
    public void Each_kind_of_user_sees_its_own_scope()
    {
        // The manager in unit 3 is expected to see the employees of units 3 and 6 but not unit 4.
        // A plain employee sees only their own row.
        Person north = Db.Employee(3, unit: 3), engineering = Db.Employee(3, unit: 6), south = Db.Employee(3, unit: 4);
        foreach (Person p in new[] { north, engineering, south })
        {
            Db.Entry(p, "Pending", Jan19, Jan19);
        }
        Browser admin = Db.Employee(1).LogIn();
        admin.Get(List);
        Assert.True(new[] { north, engineering, south }.All(p => admin.Html.Contains("<td>" + p.Code + "</td>")));

        Browser manager = Db.Employee(2, unit: 3).LogIn();
        manager.Get(List);
        Assert.Contains("<td>" + north.Code + "</td>", manager.Html);
        Assert.Contains("<td>" + engineering.Code + "</td>", manager.Html);
        Assert.DoesNotContain(south.Code, manager.Html);

        Browser own = north.LogIn();
        own.Get(List);
        Assert.Equal(1, Rows(own));
        Assert.DoesNotContain("<th>Employee ID</th>", own.Html);
        Assert.DoesNotContain("txt_EmpName", own.Html);
    }

    [Fact]
    public void The_filters_narrow_the_rows()
    {
        Person a = Db.Employee(3, unit: 8), b = Db.Employee(3, unit: 8);
        Db.Entry(a, "Pending", Jan19, Jan19, "Medical");
        Db.Entry(a, "Approved", new DateTime(2027, 2, 15), new DateTime(2027, 2, 16), "Personal");
        Db.Entry(b, "Pending", Jan19, Jan19);
        Browser m = Db.Employee(2, unit: 4).LogIn();
        m.Get(List);
        // Each post starts from the page's current fields. So txtEmployeeId still holds a's code
        // when only ddlReason changes, and a's two rows narrow to the Personal one.
        m.Post("btn_Search", "txtEmployeeId", a.Code);
        Assert.Equal(2, Rows(m));
        m.Post("btn_Search", "ddlReason", "Personal");
        Assert.Equal(1, Rows(m));
        m.Post("btn_Clear", "txtEmployeeId", a.Code);
        Assert.Equal("", m.Fields()["txtEmployeeId"]);
        m.Post("btn_Search", "txtEmployeeId", a.Code, "ddlStatus", "Pending");
        Assert.Contains("<td>19/01/2027</td>", m.Html);
        Assert.Equal(1, Rows(m));
        // The range 16–28 Feb overlaps the entry of 15–16 Feb, which is listed by its first date.
        m.Post("btn_Search", "txtEmployeeId", a.Code, "ddlStatus", "", "txtStartDate", "16/02/2027", "txtEndDate", "28/02/2027");
        Assert.Contains("<td>15/02/2027</td>", m.Html);
        Assert.Equal(1, Rows(m));
        m.Post("btn_Search", "txtStartDate", "28/02/2027", "txtEndDate", "01/02/2027");
        Assert.Contains("From Date should be lesser than To date", m.Alerts);
    }

    [Fact]
    public void Withdraw_closes_a_pending_entry_once_and_mails_the_reporting_to_person()
    {
        Person manager = Db.Employee(2);
        Person p = Db.Employee(3, reportingTo: manager.Id);
        int id = Db.Entry(p, "Pending", Jan19, Jan19);
        Browser b = p.LogIn();
        b.Get(List);
        string page = b.Html;
        // Buttons post under the stub's cell names, row 0 and column 14. Restoring the saved page
        // resends the same button, which must be refused once the entry is no longer pending.
        b.Post("grv_WFH$r0c14$btnWithdraw");
        Assert.Contains("WFH request withdrawn successfully.", b.Alerts);
        Assert.Equal("Withdrawn", Status(id));
        Assert.Contains("Withdrawn", Assert.Single(Mails.To(manager.Mail)));
        b.Html = page;
        b.Post("grv_WFH$r0c14$btnWithdraw");
        Assert.Contains("This request could not be withdrawn", b.Alerts);
    }

    [Fact]
    public void Without_the_delete_right_an_entry_stays()
    {
        Person p = Db.Employee(3);
        int id = Db.Entry(p, "Pending", Jan19, Jan19);
        Browser b = p.LogIn();
        b.Get(List);
        Assert.DoesNotContain("btnDelete", b.Html);
        // The button is not rendered, and posting its name anyway must leave the entry as it was.
        b.Post("grv_WFH$r0c15$btnDelete");
        Assert.Equal("Pending", Status(id));
    }

    [Fact]
    public void Edit_opens_a_pending_entry_and_refuses_one_already_actioned()
    {
        Person p = Db.Employee(3);
        int approved = Db.Entry(p, "Approved", Jan19, Jan19);
        int pending = Db.Entry(p, "Pending", new DateTime(2027, 1, 26), new DateTime(2027, 1, 26));
        Browser b = p.LogIn();
        b.Get(List);
        // Row 1 is expected to be the approved entry and row 0 the pending one. Only the pending
        // entry opens the modify page.
        b.Post("grv_WFH$r1c13$btnEdit");
        Assert.Contains("already been actioned and can no longer be edited", b.Alerts);
        b.Post("grv_WFH$r0c13$btnEdit");
        Assert.EndsWith("TA_UI_Transactions_WFHEntryModify.aspx?WID=" + pending, b.Url.PathAndQuery);
        Assert.Equal("Approved", Status(approved));
    }

    [Fact]
    public void The_pager_moves_to_the_second_page()
    {
        Person p = Db.Employee(3);
        for (int i = 0; i < 11; i++)
        {
            Db.Entry(p, "Pending", Jan19.AddDays(i), Jan19.AddDays(i));
        }
        Browser b = p.LogIn();
        b.Get(List);
        Assert.Equal(10, Rows(b));
        // Eleven entries make two pages in the stub: (11 + 9) / 10 = 2. Posting argument 1 to the
        // grid, as a pager link does, shows the one remaining row.
        b.PostArgument("grv_WFH", "1");
        Assert.Equal(1, Rows(b));
        Assert.Contains("<td>19/01/2027</td>", b.Html);
    }
}
