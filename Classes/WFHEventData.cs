using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

/// <summary>
/// What the clubbing engine found for an employee's WFH dates.
/// </summary>
public class WFHClubbingResult
{
    public bool WarningGenerated;
    public string WarningMessage = string.Empty;
    public int ClubbedDays;
}

/// <summary>
/// Work From Home entries (WFH_Entry) and their dates (WFH_Dates), and the project-visit (PRO)
/// entries that a WFH date must not clash with. A live entry is one that is not withdrawn,
/// deleted or rejected.
/// </summary>
public class WFHEventData
{
    const string LiveEntry = "e.WFH_Status NOT IN ('Withdrawn', 'Deleted', 'Rejected')";
    const string LiveDates = "FROM WFH_Dates d JOIN WFH_Entry e ON e.WFH_Id = d.WFH_Id WHERE " + LiveEntry + " AND e.WFH_EmployeeID = @code ";
    const string LivePRO = "FROM PRO_Entry WHERE Status NOT IN ('Withdrawn', 'Deleted', 'Rejected') AND Employee_Code_Id = @code ";

    /// <summary>
    /// The id of the year setting that covers the date, 0 where none does.
    /// </summary>
    public int GetYearSettingsIdForDate(DateTime date)
    {
        return Convert.ToInt32(DataAccess.Scalar(
            "SELECT COALESCE((SELECT YearSettings_Id FROM YearSetting WHERE @date BETWEEN FromDate AND ToDate LIMIT 1), 0)", "@date", date.Date));
    }

    /// <summary>
    /// The sessions of the employee's PRO entries on that date (EffectiveSession): a PRO of
    /// several days is "Full day" on each of them.
    /// </summary>
    public DataTable GetPROSessionForDate(string employeeCode, DateTime date)
    {
        return DataAccess.Fill("SELECT CASE WHEN FromDate = ToDate THEN Session ELSE 'Full day' END AS EffectiveSession " + LivePRO +
            "AND @date BETWEEN FromDate AND ToDate", "@code", employeeCode, "@date", date.Date).Tables[0];
    }

    public bool HasPROOverlap(string employeeCode, DateTime fromDate, DateTime toDate)
    {
        return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) " + LivePRO + "AND FromDate <= @to AND ToDate >= @from",
            "@code", employeeCode, "@from", fromDate.Date, "@to", toDate.Date)) > 0;
    }

    /// <summary>
    /// The sessions of the employee's live WFH dates on that date (Session).
    /// </summary>
    public DataTable GetWFHSessionForDate(string employeeCode, DateTime date)
    {
        return DataAccess.Fill("SELECT d.Session " + LiveDates + "AND d.WFHDate = @date", "@code", employeeCode, "@date", date.Date).Tables[0];
    }

    /// <summary>
    /// Whether the employee has a live WFH date from fromDate to toDate in an entry other than excludeId.
    /// </summary>
    public bool HasWFHOverlap(string employeeCode, DateTime fromDate, DateTime toDate, int excludeId)
    {
        return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) " + LiveDates + "AND d.WFHDate BETWEEN @from AND @to AND e.WFH_Id <> @exclude",
            "@code", employeeCode, "@from", fromDate.Date, "@to", toDate.Date, "@exclude", excludeId)) > 0;
    }

    /// <summary>
    /// The company's yearly limit of clubbed WFH days.
    /// </summary>
    public int GetWFHClubbedDayLimit(int companyId)
    {
        return Convert.ToInt32(DataAccess.Scalar("SELECT WFH_ClubbedDayLimit FROM Company WHERE Company_Id = @id", "@id", companyId));
    }

    /// <summary>
    /// The clubbing engine. A WFH date is clubbed when the day before or after it is a Saturday,
    /// a Sunday or another live WFH date of the employee, saved or proposed. It counts the
    /// employee's clubbed dates, saved and proposed, within the year setting of the proposed
    /// dates, and warns when the count is over limitDays. The saved dates of entry wfhId are
    /// taken as the proposed ones; with persist, a warning is kept on that entry
    /// (WarningGenerated and the warning text as its Justification). Runs on the connection and
    /// transaction given, or on its own connection when connection is null.
    /// </summary>
    public WFHClubbingResult RunClubbingEngine(NpgsqlConnection connection, string employeeCode, List<DateTime> proposedDates,
        int limitDays, bool persist, int? wfhId, NpgsqlTransaction transaction)
    {
        WFHClubbingResult result = new WFHClubbingResult();
        NpgsqlConnection conn = connection ?? DataAccess.Open();
        try
        {
            DataTable year = DataAccess.Fill(conn, transaction, "SELECT FromDate, ToDate FROM YearSetting WHERE @date BETWEEN FromDate AND ToDate",
                "@date", proposedDates[0].Date).Tables[0];
            if (year.Rows.Count == 0)
            {
                return result;
            }
            DateTime yearFrom = Convert.ToDateTime(year.Rows[0]["FromDate"]);
            DateTime yearTo = Convert.ToDateTime(year.Rows[0]["ToDate"]);

            HashSet<DateTime> dates = new HashSet<DateTime>();
            foreach (DateTime d in proposedDates)
            {
                dates.Add(d.Date);
            }
            DataTable saved = DataAccess.Fill(conn, transaction, "SELECT d.WFHDate " + LiveDates + "AND e.WFH_Id <> @id AND d.WFHDate BETWEEN @from AND @to",
                "@code", employeeCode, "@id", wfhId ?? 0, "@from", yearFrom.AddDays(-1), "@to", yearTo.AddDays(1)).Tables[0];
            foreach (DataRow dr in saved.Rows)
            {
                dates.Add(Convert.ToDateTime(dr["WFHDate"]));
            }

            foreach (DateTime d in dates)
            {
                if (d >= yearFrom && d <= yearTo && (IsClubbingDay(d.AddDays(-1), dates) || IsClubbingDay(d.AddDays(1), dates)))
                {
                    result.ClubbedDays++;
                }
            }
            result.WarningGenerated = result.ClubbedDays > limitDays;
            if (result.WarningGenerated)
            {
                result.WarningMessage = "Clubbed WFH days in this year: " + result.ClubbedDays + ", over the annual limit of " + limitDays + ".";
                if (persist && wfhId.HasValue)
                {
                    DataAccess.Command(conn, transaction, "UPDATE WFH_Entry SET WarningGenerated = true, Justification = @text WHERE WFH_Id = @id",
                        new object[] { "@text", result.WarningMessage, "@id", wfhId.Value }).ExecuteNonQuery();
                }
            }
            return result;
        }
        finally
        {
            if (connection == null)
            {
                conn.Dispose();
            }
        }
    }

    static bool IsClubbingDay(DateTime day, HashSet<DateTime> wfhDates)
    {
        return day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday || wfhDates.Contains(day);
    }

    /// <summary>
    /// Saves one entry and one row per date with its session, in one transaction, and runs the
    /// clubbing engine on it: anyExceeded and annualUsed take its warning and count. Returns
    /// the new entry's id.
    /// </summary>
    public int SubmitWFHEntry(string employeeCode, int empId, List<KeyValuePair<DateTime, string>> dateSessions, string reason,
        string remarks, string status, int companyId, ref bool anyExceeded, ref int annualUsed, int requestedBy)
    {
        int limitDays = GetWFHClubbedDayLimit(companyId);
        using (NpgsqlConnection conn = DataAccess.Open())
        using (NpgsqlTransaction tx = conn.BeginTransaction())
        {
            int wfhId = Convert.ToInt32(DataAccess.Command(conn, tx,
                "INSERT INTO WFH_Entry (Emp_Id, WFH_EmployeeID, WFH_Reason, Remarks, WFH_Status, WarningGenerated, YearSettings_Id, " +
                "Company_Id, RequestedBy, TimeStamp) VALUES (@emp, @code, @reason, @remarks, @status, false, " +
                "(SELECT YearSettings_Id FROM YearSetting WHERE @first BETWEEN FromDate AND ToDate LIMIT 1), @company, @by, now()) RETURNING WFH_Id",
                new object[] { "@emp", empId, "@code", employeeCode, "@reason", reason, "@remarks", remarks, "@status", status,
                    "@first", dateSessions[0].Key.Date, "@company", companyId, "@by", requestedBy }).ExecuteScalar());

            List<DateTime> dates = new List<DateTime>();
            foreach (KeyValuePair<DateTime, string> entry in dateSessions)
            {
                DataAccess.Command(conn, tx, "INSERT INTO WFH_Dates (WFH_Id, WFHDate, Session) VALUES (@id, @date, @session)",
                    new object[] { "@id", wfhId, "@date", entry.Key.Date, "@session", entry.Value }).ExecuteNonQuery();
                dates.Add(entry.Key);
            }

            WFHClubbingResult result = RunClubbingEngine(conn, employeeCode, dates, limitDays, true, wfhId, tx);
            anyExceeded = result.WarningGenerated;
            annualUsed = result.ClubbedDays;
            tx.Commit();
            return wfhId;
        }
    }

    /// <summary>
    /// Every employee's entries, filtered as SelectEntries says.
    /// </summary>
    public DataSet SelectAllWFHEntries(string employeeName, string employeeCode, object fromDate, object toDate, string reason, string status)
    {
        return SelectEntries("TRUE", employeeName, employeeCode, fromDate, toDate, reason, status);
    }

    /// <summary>
    /// The entries of the employees in the organization unit parentLevelId and the units below
    /// it; levelRights "All" lifts that bound.
    /// </summary>
    public DataSet SelectWFHEntryForTable(string employeeName, string employeeCode, object fromDate, object toDate, string designation,
        string userGroupName, string levelRights, string gradeLevel, string empAutoId, int parentLevelId, string reason, string status)
    {
        return SelectEntries("(@rights = 'All' OR v.OrgUnit_Id IN (WITH RECURSIVE units AS (SELECT OrgUnit_Id FROM OrgUnit WHERE OrgUnit_Id = @unit " +
            "UNION ALL SELECT u.OrgUnit_Id FROM OrgUnit u JOIN units ON u.Parent_Id = units.OrgUnit_Id) SELECT OrgUnit_Id FROM units))",
            employeeName, employeeCode, fromDate, toDate, reason, status, "@rights", levelRights, "@unit", parentLevelId);
    }

    /// <summary>
    /// The employee's own entries.
    /// </summary>
    public DataSet SelectWFHEntryForEmployee(int empId, object fromDate, object toDate, string reason, string status)
    {
        return SelectEntries("e.Emp_Id = @emp", string.Empty, string.Empty, fromDate, toDate, reason, status, "@emp", empId);
    }

    /// <summary>
    /// The entries in scope whose employee name and code contain the texts given, whose dates
    /// overlap fromDate to toDate (DBNull.Value for no bound), with that reason and status (empty
    /// for any), newest first.
    /// </summary>
    DataSet SelectEntries(string scope, string employeeName, string employeeCode, object fromDate, object toDate, string reason,
        string status, params object[] scopeArgs)
    {
        List<object> args = new List<object> { "@name", employeeName, "@code", employeeCode, "@from", fromDate, "@to", toDate,
            "@reason", reason ?? string.Empty, "@status", status ?? string.Empty };
        args.AddRange(scopeArgs);
        return DataAccess.Fill(
            "SELECT e.WFH_Id, e.Emp_Id, v.Employee_Code_Id, v.Employee_Name, d.FromDate, d.ToDate, e.TimeStamp, e.WFH_Reason, e.Remarks, " +
            "e.WFH_Status, e.WarningGenerated FROM WFH_Entry e JOIN EmployeeView v ON v.Emp_Id = e.Emp_Id " +
            "JOIN (SELECT WFH_Id, MIN(WFHDate) AS FromDate, MAX(WFHDate) AS ToDate FROM WFH_Dates GROUP BY WFH_Id) d ON d.WFH_Id = e.WFH_Id " +
            "WHERE " + scope + " AND v.Employee_Name ILIKE '%' || @name || '%' AND v.Employee_Code_Id ILIKE '%' || @code || '%' " +
            "AND (@from::date IS NULL OR d.ToDate >= @from::date) AND (@to::date IS NULL OR d.FromDate <= @to::date) " +
            "AND (@reason = '' OR e.WFH_Reason = @reason) AND (@status = '' OR e.WFH_Status = @status) " +
            "ORDER BY e.TimeStamp DESC, e.WFH_Id DESC",
            args.ToArray());
    }

    public int WithdrawWFHEntry(int wfhId, int userId)
    {
        return ClosePendingEntry(wfhId, userId, "Withdrawn");
    }

    public int DeleteWFHEntry(int wfhId, int userId)
    {
        return ClosePendingEntry(wfhId, userId, "Deleted");
    }

    /// <summary>
    /// Sets the status while the entry is Pending, with who and when; returns the rows changed.
    /// </summary>
    int ClosePendingEntry(int wfhId, int userId, string status)
    {
        return DataAccess.Execute("UPDATE WFH_Entry SET WFH_Status = @status, ModifiedBy = @by, ModifiedOn = now() " +
            "WHERE WFH_Id = @id AND WFH_Status = 'Pending'", "@status", status, "@by", userId, "@id", wfhId);
    }

    /// <summary>
    /// Table 0 the entry, table 1 its dates (WFHDate, Session) in date order.
    /// </summary>
    public DataSet GetWFHEntryById(int wfhId)
    {
        return DataAccess.Fill(
            "SELECT e.WFH_Id, e.Emp_Id, e.WFH_EmployeeID, v.Employee_Code_Id, v.Employee_Name, e.WFH_Reason, e.Remarks, e.WFH_Status, " +
            "e.WarningGenerated, e.Justification, e.YearSettings_Id FROM WFH_Entry e JOIN EmployeeView v ON v.Emp_Id = e.Emp_Id WHERE e.WFH_Id = @id; " +
            "SELECT WFHDate, Session FROM WFH_Dates WHERE WFH_Id = @id ORDER BY WFHDate",
            "@id", wfhId);
    }

    /// <summary>
    /// Mode "U": updates the entry's reason, remarks and status, with who changed it and when.
    /// New entries are saved by SubmitWFHEntry.
    /// </summary>
    public int InsertUpdateWFHEntry(string mode, int wfhId, string employeeCode, int userId, string reason, string remarks,
        string status, int yearSettingsId)
    {
        return DataAccess.Execute("UPDATE WFH_Entry SET WFH_Reason = @reason, Remarks = @remarks, WFH_Status = @status, " +
            "ModifiedBy = @by, ModifiedOn = now() WHERE WFH_Id = @id AND @mode = 'U'",
            "@reason", reason, "@remarks", remarks, "@status", status, "@by", userId, "@id", wfhId, "@mode", mode);
    }
}
