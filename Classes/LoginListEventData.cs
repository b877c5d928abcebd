using System;
using System.Data;

/// <summary>
/// Logins and what the login reads for the session.
/// </summary>
public class LoginListEventData
{
    /// <summary>
    /// The login with this user id (any case) and password, with its employee, user group and
    /// company rows; no row when either does not match.
    /// </summary>
    public DataSet SelectLogin(string userId, string password)
    {
        return DataAccess.Fill(
            "SELECT l.UserId, l.UserGroup_Id, g.UserGroupName, g.IndividualUsers, g.HasSpecialRights, g.LevelRights, e.Emp_Id, " +
            "e.Employee_Code_Id, e.Employee_Name, e.EmailId, e.GradeLevel, e.OrgUnit_Id, c.ReportsBasedOn FROM Login l " +
            "JOIN EmployeeView e ON e.Emp_Id = l.Emp_Id JOIN UserGroup g ON g.UserGroup_Id = l.UserGroup_Id " +
            "JOIN Company c ON c.Company_Id = e.Company_Id WHERE lower(l.UserId) = lower(@id) AND l.Password = encode(sha256(convert_to(@password, 'UTF8')), 'hex')",
            "@id", userId, "@password", password);
    }

    /// <summary>
    /// The text of the active year setting, e.g. "April 2026 - March 2027"; empty when none is active.
    /// </summary>
    public string SelectActiveYearSetting()
    {
        return Convert.ToString(DataAccess.Scalar("SELECT Description FROM YearSetting WHERE IsActive LIMIT 1"));
    }
}
