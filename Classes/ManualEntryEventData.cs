using System;
using System.Data;
using System.Globalization;

/// <summary>
/// Leaves, shifts, permissions and manual time entries that a WFH request must not clash with.
/// </summary>
public class ManualEntryEventData
{
    /// <summary>
    /// One row with the sessions (Leave_SessionFrom, Leave_SessionTo) of the employee's live
    /// leave on that date: a leave's first day runs from its from-session, its last day to its
    /// to-session, and a day in between is a whole day (First Half to Second Half).
    /// Leave_SessionFrom is "NoLeave" when no live leave covers the date.
    /// </summary>
    public DataTable CheckLeaveForOnDuty(string date, string employeeCode)
    {
        return DataAccess.Fill(
            "SELECT * FROM (SELECT CASE WHEN FromDate = @date THEN Leave_SessionFrom ELSE 'First Half' END AS Leave_SessionFrom, " +
            "CASE WHEN ToDate = @date THEN Leave_SessionTo ELSE 'Second Half' END AS Leave_SessionTo FROM Leave_Application " +
            "WHERE Employee_Code_Id = @code AND @date BETWEEN FromDate AND ToDate AND Status NOT IN ('Withdrawn', 'Deleted', 'Rejected') " +
            "UNION ALL SELECT 'NoLeave', 'NoLeave') l ORDER BY Leave_SessionFrom = 'NoLeave' LIMIT 1",
            "@date", DateTime.ParseExact(date, "MM/dd/yyyy", CultureInfo.CurrentCulture), "@code", employeeCode).Tables[0];
    }

    /// <summary>
    /// The employee's shift id for that day (ShiftId): each employee works one shift on every day.
    /// </summary>
    public DataSet SelectShiftIdforOnduty(string employeeCode, string year, string month, string day)
    {
        return DataAccess.Fill("SELECT Shift_Id AS ShiftId FROM Employee WHERE Employee_Code_Id = @code", "@code", employeeCode);
    }

    /// <summary>
    /// The end time of the employee's live permission on that date (a date as the current
    /// culture writes it), or DBNull.Value when there is none.
    /// </summary>
    public object GetPermissionEndTimeForDate(string employeeCode, string date)
    {
        object endTime = DataAccess.Scalar(
            "SELECT EndTime FROM Permission WHERE Employee_Code_Id = @code AND PermissionDate = @date " +
            "AND Status NOT IN ('Withdrawn', 'Deleted', 'Rejected') ORDER BY EndTime DESC LIMIT 1",
            "@code", employeeCode, "@date", Convert.ToDateTime(date));
        return endTime ?? DBNull.Value;
    }

    /// <summary>
    /// The number of the employee's manual time entries from fromDate fromTime to toDate toTime.
    /// </summary>
    public int CheckManualODEntry(string employeeCode, string fromDate, string fromTime, string toDate, string toTime)
    {
        return Convert.ToInt32(DataAccess.Scalar(
            "SELECT COUNT(*) FROM ManualEntry WHERE Employee_Code_Id = @code AND EntryTime BETWEEN @from AND @to",
            "@code", employeeCode, "@from", Convert.ToDateTime(fromDate + " " + fromTime), "@to", Convert.ToDateTime(toDate + " " + toTime)));
    }
}
