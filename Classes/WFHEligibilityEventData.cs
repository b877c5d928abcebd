using System.Data;

/// <summary>
/// Work-from-home eligibility of the employees.
/// </summary>
public class WFHEligibilityEventData
{
    /// <summary>
    /// The employees with this code whose name contains employeeName (an empty code or name
    /// matches any), of the company when companyId is not 0: Emp_Id, Employee_Code_Id,
    /// Employee_Name and WFH_Eligible.
    /// </summary>
    public DataSet SelectEmployees(string employeeCode, string employeeName, int companyId)
    {
        return DataAccess.Fill(
            "SELECT Emp_Id, Employee_Code_Id, Employee_Name, WFH_Eligible FROM EmployeeView " +
            "WHERE (@code = '' OR Employee_Code_Id = @code) AND Employee_Name ILIKE '%' || @name || '%' " +
            "AND (@company = 0 OR Company_Id = @company) ORDER BY Employee_Code_Id",
            "@code", employeeCode ?? string.Empty, "@name", employeeName ?? string.Empty, "@company", companyId);
    }
}
