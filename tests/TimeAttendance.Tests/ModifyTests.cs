/*
 * Checks the modify page for WFH entries. Each test seeds employees and entries with Db, opens the
 * page by WID and posts the form. It then checks alerts, the saved row and the mail that Mails
 * captured for the reporting-to person. The last test lists the requests that must be sent back to
 * the list page.
 */
using System;
using Xunit;

public class ModifyTests
{
    const string Modify = "Transactions/TA_UI_Transactions_WFHEntryModify.aspx";
    /// <summary>
    /// A fixed start date lets the day rows and mail cells be matched as literal text.
    /// </summary>
    static readonly DateTime Jan19 = new DateTime(2027, 1, 19);

    [Fact]
    public void The_owner_changes_a_pending_entry_and_the_reporting_to_person_is_told()
    {
        Person manager = Db.Employee(2);
        Person p = Db.Employee(3, name: "Owner Person", reportingTo: manager.Id);
        int id = Db.Entry(p, "Pending", Jan19, Jan19.AddDays(1));
        Browser b = p.LogIn();
        b.Get(Modify + "?WID=" + id);
        Assert.Contains(">Owner Person</span>", b.Html);
        // Db.Entry seeds the reason and remarks that the form must show before any change.
        Assert.Equal("Medical", b.Fields()["ddl_WFHReason"]);
        Assert.Equal("saved", b.Fields()["txt_Remarks"]);
        // The two-day entry lists its second day as its own row with Full Day, in day/month/year
        // order.
        Assert.Contains("<td>20/01/2027</td><td>Full Day</td>", b.Html);

        // Others with empty remarks is refused with an alert; the next post retries on the same
        // form.
        b.Post("btn_Update", "ddl_WFHReason", "Others", "txt_Remarks", "");
        Assert.Contains("Remarks are required when Reason is Others.", b.Alerts);
        b.Post("btn_Update", "ddl_WFHReason", "Others", "txt_Remarks", "it's moving house");
        Assert.Contains("WFH request updated successfully.", b.Alerts);
        // Four columns are joined with | so one scalar checks them all: the status stays Pending
        // and ModifiedBy holds the editor's id.
        Assert.Equal("Others|it's moving house|Pending|" + p.Id, Db.Scalar(
            "SELECT WFH_Reason || '|' || Remarks || '|' || WFH_Status || '|' || ModifiedBy FROM WFH_Entry WHERE WFH_Id = @id", "@id", id));
        // Exactly one mail goes to the manager's address.
        string mail = Assert.Single(Mails.To(manager.Mail));
        Assert.Contains("Modified (Pending)", mail);
        Assert.Contains("<td>19/01/2027</td>", mail);
    }

    [Fact]
    public void A_super_admin_changes_another_employees_entry_and_the_mail_names_the_owner()
    {
        Person manager = Db.Employee(2);
        Person p = Db.Employee(3, reportingTo: manager.Id);
        int id = Db.Entry(p, "Pending", Jan19, Jan19);
        Browser b = Db.Employee(1).LogIn();
        b.Get(Modify + "?WID=" + id);
        b.Post("btn_Update", "ddl_WFHReason", "Personal");
        // After another user saves, the entry still carries the owner's code, and the mail shows
        // that code.
        Assert.Equal(p.Code + "|Personal", Db.Scalar("SELECT WFH_EmployeeID || '|' || WFH_Reason FROM WFH_Entry WHERE WFH_Id = @id", "@id", id));
        Assert.Contains("<td>" + p.Code + "</td>", Assert.Single(Mails.To(manager.Mail)));
    }

    [Fact]
    public void Another_employees_entry_an_actioned_one_or_no_id_goes_back_to_the_list()
    {
        Person p = Db.Employee(3);
        int others = Db.Entry(Db.Employee(3), "Pending", Jan19, Jan19);
        int approved = Db.Entry(p, "Approved", Jan19, Jan19);
        Browser b = p.LogIn();
        // Another employee's pending entry, the user's own approved entry and a request with no
        // WID must each redirect to the list.
        foreach (string query in new[] { "?WID=" + others, "?WID=" + approved, "" })
        {
            b.Get(Modify + query);
            Assert.EndsWith("/Transactions/TA_UI_Transactions_WFHList.aspx", b.Url.AbsolutePath);
        }
    }
}
