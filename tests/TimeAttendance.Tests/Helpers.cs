using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A browser for the started application: keeps cookies, follows redirects, and posts forms back
/// with their view state and fields, as a browser would.
/// </summary>
public class Browser
{
    static readonly Uri Site = new Uri("http://127.0.0.1:8080/");
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    public Uri Url = Site;
    public string Html = string.Empty;

    public string Get(string path)
    {
        return Read(client.GetAsync(new Uri(Site, path)).Result);
    }

    /// <summary>
    /// Posts the form back: a click on the control named target (a LinkButton's postback), with
    /// the fields given as name, value pairs over those on the page.
    /// </summary>
    public string Post(string target, params string[] nameValues)
    {
        return PostArgument(target, string.Empty, nameValues);
    }

    public string PostArgument(string target, string argument, params string[] nameValues)
    {
        Dictionary<string, string> fields = Fields();
        fields["__EVENTTARGET"] = target ?? string.Empty;
        fields["__EVENTARGUMENT"] = argument;
        for (int i = 0; i < nameValues.Length; i += 2)
        {
            fields[nameValues[i]] = nameValues[i + 1];
        }
        string action = HttpUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
        return Read(client.PostAsync(new Uri(Url, action), new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result);
    }

    public Dictionary<string, string> Fields()
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input([^>]*)>"))
        {
            Dictionary<string, string> a = Regex.Matches(input.Groups[1].Value, "(\\w+)=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value.ToLower(), m => HttpUtility.HtmlDecode(m.Groups[2].Value));
            string type = a.ContainsKey("type") ? a["type"] : "text";
            if (a.ContainsKey("name") && type != "submit" && (type != "checkbox" || a.ContainsKey("checked")))
            {
                fields[a["name"]] = a.ContainsKey("value") ? a["value"] : type == "checkbox" ? "on" : string.Empty;
            }
        }
        foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            MatchCollection options = Regex.Matches(select.Groups[2].Value, "<option([^>]*)value=\"([^\"]*)\"");
            Match chosen = options.Cast<Match>().FirstOrDefault(o => o.Groups[1].Value.Contains("selected")) ?? options.Cast<Match>().FirstOrDefault();
            fields[select.Groups[1].Value] = chosen == null ? string.Empty : HttpUtility.HtmlDecode(chosen.Groups[2].Value);
        }
        foreach (Match area in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
        {
            fields[area.Groups[1].Value] = HttpUtility.HtmlDecode(area.Groups[2].Value).TrimStart('\r', '\n');
        }
        return fields;
    }

    public string Login(string userId, string password)
    {
        Get("index.aspx");
        return Post(null, "txtUserId", userId, "txtPassword", password, "btnLogin", "Login");
    }

    /// <summary>
    /// The text of the alerts in the page.
    /// </summary>
    public string Alerts
    {
        get { return string.Join("|", Regex.Matches(Html, "alert\\('(.*?)'\\)").Cast<Match>().Select(m => m.Groups[1].Value)); }
    }

    string Read(HttpResponseMessage response)
    {
        Url = response.RequestMessage.RequestUri;
        Html = response.Content.ReadAsStringAsync().Result;
        return Html;
    }
}

/// <summary>
/// The application's database, for setting up and checking what the pages did.
/// </summary>
public static class Db
{
    public const string Password = "secret1";

    public static object Scalar(string sql, params object[] nameValues)
    {
        using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Database=timeattendance;Username=ta;Password=ta"))
        {
            conn.Open();
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            }
            return cmd.ExecuteScalar();
        }
    }

    public static int Int(string sql, params object[] nameValues)
    {
        return Convert.ToInt32(Scalar(sql, nameValues));
    }

    /// <summary>
    /// A new company, with its clubbed-day limit and whether WFH needs approval.
    /// </summary>
    public static int Company(int limit, bool approval)
    {
        return Int("INSERT INTO Company (Company_Name, WFH_ClubbedDayLimit, WFHEntry) VALUES ('Test', @limit, @approval) RETURNING Company_Id",
            "@limit", limit, "@approval", approval);
    }

    /// <summary>
    /// A new employee with a login (its code in lower case, password Password) in user group
    /// 1 SuperAdmin, 2 Manager or 3 Employee; mail to its code in lower case @example.com.
    /// </summary>
    public static Person Employee(int group, bool eligible = true, int unit = 6, string name = "Test Person", int company = 1,
        int? reportingTo = null, int? sanction = null)
    {
        string code = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();
        int id = Int("INSERT INTO Employee (Employee_Code_Id, Employee_FirstName, EmailId, Company_Id, OrgUnit_Id, Shift_Id, WFH_Eligible, ReportingTo, " +
            "SanctionAuthority) VALUES (@code, @name, lower(@code) || '@example.com', @company, @unit, 1, @eligible, @rt, @sa) RETURNING Emp_Id",
            "@code", code, "@name", name, "@company", company, "@unit", unit, "@eligible", eligible, "@rt", reportingTo, "@sa", sanction);
        Scalar("INSERT INTO Login (UserId, Password, Emp_Id, UserGroup_Id) VALUES (lower(@code), encode(sha256(@pw::bytea), 'hex'), @id, @group)",
            "@code", code, "@pw", Password, "@id", id, "@group", group);
        return new Person { Id = id, Code = code };
    }

    /// <summary>
    /// A saved WFH entry of the employee, full days from the first date to the last.
    /// </summary>
    public static int Entry(Person p, string status, DateTime from, DateTime to, string reason = "Medical")
    {
        int id = Int("INSERT INTO WFH_Entry (Emp_Id, WFH_EmployeeID, WFH_Reason, Remarks, WFH_Status, YearSettings_Id, Company_Id, RequestedBy, TimeStamp) " +
            "VALUES (@emp, @code, @reason, 'saved', @status, 2, 1, @emp, now()) RETURNING WFH_Id",
            "@emp", p.Id, "@code", p.Code, "@reason", reason, "@status", status);
        Scalar("INSERT INTO WFH_Dates SELECT @id, d, 'Full Day' FROM generate_series(@from::date, @to::date, '1 day') d", "@id", id, "@from", from, "@to", to);
        return id;
    }
}

public class Person
{
    public int Id;
    public string Code;

    public string Mail
    {
        get { return Code.ToLower() + "@example.com"; }
    }

    public Browser LogIn()
    {
        Browser b = new Browser();
        b.Login(Code.ToLower(), Db.Password);
        return b;
    }
}

/// <summary>
/// The mails that the application wrote to its pickup folder.
/// </summary>
public static class Mails
{
    static string Folder
    {
        get
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "start.sh")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "web", "mail");
        }
    }

    /// <summary>
    /// The mails addressed To this address.
    /// </summary>
    public static List<string> To(string address)
    {
        return Directory.Exists(Folder)
            ? Directory.GetFiles(Folder, "*.eml").Select(File.ReadAllText).Where(m => Regex.IsMatch(m, "^To: .*" + Regex.Escape(address), RegexOptions.Multiline)).ToList()
            : new List<string>();
    }
}
