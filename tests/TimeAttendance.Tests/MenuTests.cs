/*
 * Checks the top and left menus and the session lifecycle through logged-in browsers. Employees
 * are seeded with Db.Employee and logged in, then each test asserts on raw page HTML. The last two
 * tests follow one person across logout and across two browsers to check that the session ends or
 * is taken over.
 */
using System;
using Xunit;

public class MenuTests
{
    const string Landing = "Transactions/TransactionLandingPage.aspx";

    [Fact]
    public void The_menu_shows_three_levels_a_cut_name_and_the_short_year()
    {
        Browser b = Db.Employee(3, name: "Alexandrina Featherstonehaugh").LogIn();
        Assert.Contains("<span>Transactions</span>", b.Html);
        Assert.Contains("href='../Transactions/TA_UI_Transactions_WFHList.aspx' title='Work From Home '", b.Html);
        Assert.Contains("<span class='nav-arrow'>Reports</span>", b.Html);
        Assert.Contains(">WFH Requests Report</a>", b.Html);
        // The visible name keeps its first 15 characters plus an ellipsis ("Alexandrina Fea" is
        // 15), while the title attribute carries the full name.
        Assert.Contains("title=\"Alexandrina Featherstonehaugh\">Alexandrina Fea...</span>", b.Html);
        Assert.Contains(">Apr 2026 - Mar 2027</span>", b.Html);
    }

    [Fact]
    public void The_wfh_list_fills_the_left_menu_with_the_module_pages_the_group_may_view()
    {
        const string Left = "<div id=\"OrganizationLeft_mnu\" class=\"leftmenu\"><ul id='WFH' class='leftmenu'>" +
            "<li><a href='../Transactions/TA_UI_Transactions_WFHList.aspx'>Work From Home</a></li>" +
            "<li><a href='../Transactions/TA_UI_Transactions_WFHAdd.aspx'>Apply Work From Home</a></li><li>Reports</li></ul></div>";
        Browser b = Db.Employee(3).LogIn();
        // The left menu is absent right after login and only appears once the list page is opened.
        // It then stays on the landing page, so the module chosen on the list page carries over to
        // later requests.
        Assert.DoesNotContain(Left, b.Html);
        b.Get("Transactions/TA_UI_Transactions_WFHList.aspx");
        Assert.Contains(Left, b.Html);
        b.Get(Landing);
        Assert.Contains(Left, b.Html);
    }

    [Fact]
    public void The_apply_page_is_in_the_menu_only_for_an_eligible_employee()
    {
        Assert.Contains("TA_UI_Transactions_WFHAdd.aspx", Db.Employee(3, eligible: true).LogIn().Html);
        // Only the eligible flag differs between the two employees, so it alone decides whether
        // the apply page is linked.
        Assert.DoesNotContain("TA_UI_Transactions_WFHAdd.aspx", Db.Employee(3, eligible: false).LogIn().Html);
    }

    [Fact]
    public void Logout_records_the_time_and_ends_the_session()
    {
        Person p = Db.Employee(3);
        Browser b = p.LogIn();
        b.Post("MainMenu$lbtn_logout");
        Assert.EndsWith("/index.aspx", b.Url.AbsolutePath);
        // Exactly one Login row for this employee must have a logout time within the last minute;
        // the interval syntax is PostgreSQL.
        Assert.Equal(1, Db.Int("SELECT COUNT(*) FROM Login WHERE Emp_Id = @id AND LastLogout > now() - interval '1 minute'", "@id", p.Id));
        // After logout, even the landing page must send the browser back to login.
        b.Get(Landing);
        Assert.EndsWith("/index.aspx", b.Url.AbsolutePath);
    }

    [Fact]
    public void A_second_login_elsewhere_sends_the_first_session_to_the_login_page()
    {
        Person p = Db.Employee(3);
        Browser first = p.LogIn();
        // The second login uses its own browser; index.aspx.cs then overwrites the user's cached
        // session id with the newer one.
        p.LogIn();
        first.Get(Landing);
        Assert.EndsWith("/index.aspx", first.Url.AbsolutePath);
    }
}
