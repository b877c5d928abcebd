/*
 * Drives the WFH add page through Browser against the running application and checks the result in
 * the database and the mail pickup folder: whose entry was saved, its status, dates and remarks,
 * and which alerts and mails followed. Each test creates its own employees with Db.Employee, so
 * the Emp_Id queries only see rows that test made.
 */
using System;
using System.Linq;
using Xunit;

public class ApplyTests
{
    const string Add = "Transactions/TA_UI_Transactions_WFHAdd.aspx";

    /// <summary>
    /// The GET first loads a fresh form with its view state and defaults. The name, value pairs
    /// then override those defaults, and a later pair wins over an earlier one with the same name.
    /// </summary>
    static Browser Submit(Browser b, params string[] fields)
    {
        b.Get(Add);
        b.Post("btn_Submit", fields);
        return b;
    }

    /// <summary>
    /// Joins the statuses of all the person's entries with commas. With no entry string_agg gives
    /// NULL, which Convert.ToString turns into an empty string, so "" below means nothing was
    /// saved.
    /// </summary>
    static string Status(Person p)
    {
        return Convert.ToString(Db.Scalar("SELECT string_agg(WFH_Status, ',') FROM WFH_Entry WHERE Emp_Id = @id", "@id", p.Id));
    }

    [Fact]
    public void An_employee_applies_for_two_full_days()
    {
        Person p = Db.Employee(3);
        Browser b = Submit(p.LogIn(), "txt_FromDate", "19/01/2027", "txt_ToDate", "20/01/2027", "ddl_WFHReason", "Medical", "txt_Remarks", "it's flu");
        Assert.Contains("WFH request submitted successfully.", b.Alerts);
        // With the default company 1, the request is expected to be approved at once, and the
        // applicant's mail carries no approval link.
        Assert.Equal("Approved", Status(p));
        Assert.Equal("it's flu", Db.Scalar("SELECT Remarks FROM WFH_Entry WHERE Emp_Id = @id", "@id", p.Id));
        Assert.Equal("2027-01-19 Full Day,2027-01-20 Full Day", Convert.ToString(Db.Scalar(
            "SELECT string_agg(WFHDate || ' ' || Session, ',' ORDER BY WFHDate) FROM WFH_Dates JOIN WFH_Entry USING (WFH_Id) WHERE Emp_Id = @id", "@id", p.Id)));
        string mail = Assert.Single(Mails.To(p.Mail));
        Assert.Contains("Subject: Work From Home Application - ", mail);
        Assert.Contains("<td>19/01/2027</td>", mail);
        Assert.DoesNotContain("Click here for approval", mail);
    }

    [Fact]
    public void Each_rule_refuses_the_request()
    {
        Person p = Db.Employee(3);
        // Seeds one clash per date: a PRO visit on 1 Feb, a pending WFH on 3 Feb, an approved WFH
        // cut to the first half on 4 Feb, a leave over both halves of 8 Feb, a permission on 9 Feb
        // and a manual entry on 10 Feb.
        Db.Scalar("INSERT INTO PRO_Entry (Employee_Code_Id, FromDate, ToDate, Status) VALUES (@c, '2027-02-01', '2027-02-01', 'Approved')", "@c", p.Code);
        Db.Entry(p, "Pending", new DateTime(2027, 2, 3), new DateTime(2027, 2, 3));
        Db.Scalar("UPDATE WFH_Dates SET Session = 'First Half' WHERE WFH_Id = @id", "@id", Db.Entry(p, "Approved", new DateTime(2027, 2, 4), new DateTime(2027, 2, 4)));
        Db.Scalar("INSERT INTO Leave_Application (Employee_Code_Id, FromDate, ToDate, Leave_SessionFrom, Leave_SessionTo, Status) " +
            "VALUES (@c, '2027-02-08', '2027-02-08', 'First Half', 'Second Half', 'Approved')", "@c", p.Code);
        Db.Scalar("INSERT INTO Permission (Employee_Code_Id, PermissionDate, StartTime, EndTime, Status) VALUES (@c, '2027-02-09', '10:00', '11:00', 'Approved')", "@c", p.Code);
        Db.Scalar("INSERT INTO ManualEntry (Employee_Code_Id, EntryTime) VALUES (@c, '2027-02-10 10:00')", "@c", p.Code);
        Browser b = p.LogIn();
        // Each case is the expected alert followed by pairs that override a one-day request for
        // 15/02/2027. For example, txt_FromDate 16/02/2027 leaves txt_ToDate at 15/02/2027, so the
        // range runs backwards and the invalid-dates alert is expected.
        string[][] cases =
        {
            new[] { "Please select at least one WFH date.", "txt_FromDate", "" },
            new[] { "Please select a Reason before submitting.", "ddl_WFHReason", "" },
            new[] { "Remarks are required when Reason is Others.", "ddl_WFHReason", "Others" },
            new[] { "Remarks cannot exceed 250 characters.", "txt_Remarks", new string('x', 251) },
            new[] { "Last Date Session must be Full Day", "txt_ToDate", "16/02/2027", "ddl_SessionTo", "First Half" },
            new[] { "Last Date Session cannot be Full Day", "txt_ToDate", "16/02/2027", "ddl_SessionFrom", "Second Half" },
            new[] { "Please enter valid dates", "txt_FromDate", "16/02/2027" },
            new[] { "no year setting is configured for 15/01/2030", "txt_FromDate", "15/01/2030", "txt_ToDate", "15/01/2030" },
            new[] { "a Project Visits (PRO) entry already exists", "txt_FromDate", "01/02/2027", "txt_ToDate", "01/02/2027" },
            new[] { "a WFH entry already exists", "txt_FromDate", "02/02/2027", "txt_ToDate", "03/02/2027" },
            new[] { "a WFH entry already exists", "txt_FromDate", "04/02/2027", "txt_ToDate", "04/02/2027", "ddl_SessionFrom", "First Half" },
            new[] { "a Leave already exists on 08/02/2027", "txt_FromDate", "08/02/2027", "txt_ToDate", "08/02/2027", "ddl_SessionFrom", "Second Half" },
            new[] { "a Permission already exists on 09/02/2027", "txt_FromDate", "09/02/2027", "txt_ToDate", "09/02/2027" },
            new[] { "a Manual Time Entry already exists on 10/02/2027", "txt_FromDate", "10/02/2027", "txt_ToDate", "10/02/2027" },
        };
        foreach (string[] c in cases)
        {
            // The base pairs come first and the case's pairs after them, so the case overrides
            // them; Skip(1) drops the message.
            Submit(b, new[] { "txt_FromDate", "15/02/2027", "txt_ToDate", "15/02/2027", "ddl_WFHReason", "Personal" }.Concat(c.Skip(1)).ToArray());
            Assert.Contains(c[0], b.Alerts);
        }
        // No refused attempt may save anything, so only the two seeded entries remain.
        Assert.Equal("Pending,Approved", Status(p));
    }

    [Fact]
    public void An_ineligible_or_unknown_employee_cannot_be_chosen_on_behalf()
    {
        Person other = Db.Employee(3, eligible: false);
        Browser b = Db.Employee(2).LogIn();
        b.Get(Add);
        // A manager (group 2) may search for another employee. An unknown code gives an alert, and
        // an ineligible one shows Not Eligible.
        b.Post("btn_Search", "txt_EmployeeId", "NOSUCHCODE");
        Assert.Contains("No employee found", b.Alerts);
        b.Post("btn_Search", "txt_EmployeeId", other.Code);
        Assert.Contains(">Not Eligible</span>", b.Html);
        // The submit still targets the ineligible employee from the last search and is expected to
        // be refused, with nothing saved.
        b.Post("btn_Submit", "txt_FromDate", "15/02/2027", "txt_ToDate", "15/02/2027", "ddl_WFHReason", "Personal");
        Assert.Contains("The selected employee is not eligible for Work From Home.", b.Alerts);
        Assert.Equal("", Status(other));
    }

    [Fact]
    public void Over_the_clubbing_limit_the_request_waits_for_the_acknowledgement_and_is_forwarded()
    {
        Person sanction = Db.Employee(2);
        // The company allows one clubbed day and needs no approval, so the two-day request goes
        // over the limit.
        Person p = Db.Employee(3, company: Db.Company(1, false), sanction: sanction.Id);
        Browser b = p.LogIn();
        b.Get(Add);
        string[] dates = { "txt_FromDate", "11/01/2027", "txt_ToDate", "12/01/2027", "ddl_WFHReason", "Personal" };
        // Checking the limit must both write the warning and show its panel, so the panel's
        // opening tag must not carry display:none.
        b.Post("btn_CheckLimit", dates);
        Assert.Contains("Clubbed WFH days in this year: 2, over the annual limit of 1.", b.Html);
        Assert.DoesNotContain("display:none", System.Text.RegularExpressions.Regex.Match(b.Html, "<div id=\"div_WarningPanel\"[^>]*>").Value);
        b.Post("btn_Submit", dates);
        Assert.Contains("Please acknowledge the annual clubbing limit warning", b.Alerts);
        Assert.Equal("", Status(p));
        // Without the checkbox the submit is refused. Posting chk_WarningAck as "on", the value a
        // checked box sends, saves the request as Forwarded and keeps the warning as its
        // justification.
        b.Post("btn_Submit", dates.Concat(new[] { "chk_WarningAck", "on" }).ToArray());
        Assert.Equal("Forwarded", Status(p));
        Assert.Equal("Clubbed WFH days in this year: 2, over the annual limit of 1.", Db.Scalar(
            "SELECT Justification FROM WFH_Entry WHERE Emp_Id = @id AND WarningGenerated", "@id", p.Id));
        Assert.Contains(Mails.To(sanction.Mail), m => m.Contains("Subject: WFH Annual Clubbing Limit Exceeded") && m.Contains("<td>2</td>"));
    }

    [Fact]
    public void With_approval_settings_on_a_request_is_pending_and_mails_the_reporting_to_person()
    {
        Person manager = Db.Employee(2);
        // A limit of 5 keeps one day under the limit. Approval turned on leaves the entry Pending
        // and mails the reporting-to manager.
        Person p = Db.Employee(3, company: Db.Company(5, true), reportingTo: manager.Id);
        Submit(p.LogIn(), "txt_FromDate", "19/01/2027", "txt_ToDate", "19/01/2027", "ddl_WFHReason", "Medical");
        Assert.Equal("Pending", Status(p));
        string mail = Assert.Single(Mails.To(manager.Mail));
        Assert.Contains("Status=Pending&ApprovalType=WFH", mail);
    }

    [Fact]
    public void A_manager_applies_on_behalf_of_another_employee()
    {
        Person manager = Db.Employee(2);
        Person p = Db.Employee(3, name: "Chosen Person");
        Browser b = manager.LogIn();
        b.Get(Add);
        b.Post("btn_Search", "txt_EmployeeId", p.Code);
        Assert.Contains("value=\"Chosen Person\"", b.Html);
        b.Post("btn_Submit", "txt_FromDate", "19/01/2027", "txt_ToDate", "19/01/2027", "ddl_WFHReason", "Medical");
        // The entry takes the chosen employee's code, with the manager as RequestedBy; the manager
        // gets no entry.
        Assert.Equal(p.Code + " " + manager.Id, Db.Scalar("SELECT WFH_EmployeeID || ' ' || RequestedBy FROM WFH_Entry WHERE Emp_Id = @id", "@id", p.Id));
        Assert.Equal("", Convert.ToString(Db.Scalar("SELECT 1 FROM WFH_Entry WHERE Emp_Id = @id", "@id", manager.Id)));

        Person q = Db.Employee(3);
        b.Get(Add);
        b.Post("btn_Search", "txt_EmployeeId", q.Code);
        // txt_EmployeeId is retyped to p's code without a new search, yet the entry is expected to
        // go to q, the employee of the last search.
        b.Post("btn_Submit", "txt_EmployeeId", p.Code, "txt_FromDate", "20/01/2027", "txt_ToDate", "20/01/2027", "ddl_WFHReason", "Medical");
        Assert.Equal(q.Code, Db.Scalar("SELECT WFH_EmployeeID FROM WFH_Entry WHERE Emp_Id = @id", "@id", q.Id));
    }
}
