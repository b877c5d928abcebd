using System.Data;

/// <summary>
/// Mail templates and the employee details that the mails show.
/// </summary>
public class LeaveApplicationEventData
{
    /// <summary>
    /// The template with this name (ScriptText).
    /// </summary>
    public DataTable GetEmailScripts(string scriptName)
    {
        return DataAccess.Fill("SELECT ScriptText FROM EmailScripts WHERE ScriptName = @name", "@name", scriptName).Tables[0];
    }

    /// <summary>
    /// levelName (the level of the employee's organization unit), Employee_FirstName,
    /// Employee_LastName and Employee_Code_Id.
    /// </summary>
    public DataSet GetEmployeeDetails(int empId)
    {
        return DataAccess.Fill(
            "SELECT l.Level_Name AS levelName, e.Employee_FirstName, e.Employee_LastName, e.Employee_Code_Id FROM Employee e " +
            "JOIN OrgUnit u ON u.OrgUnit_Id = e.OrgUnit_Id JOIN OrgLevel l ON l.Level_Id = u.Level_Id WHERE e.Emp_Id = @id",
            "@id", empId);
    }
}
