using System.Data;

/// <summary>
/// Mail addresses of an employee and of the employee's approvers (column EmailId).
/// </summary>
public class PermissionEventData
{
    public DataSet SelectEmployeeEmailById(int empId)
    {
        return DataAccess.Fill("SELECT EmailId FROM Employee WHERE Emp_Id = @id", "@id", empId);
    }

    public DataSet SelectMailIdOfReportingTo(int empId)
    {
        return DataAccess.Fill("SELECT m.EmailId FROM Employee e JOIN Employee m ON m.Emp_Id = e.ReportingTo WHERE e.Emp_Id = @id", "@id", empId);
    }

    public DataSet SelectMailIdOfSanctionAuthority(int empId)
    {
        return DataAccess.Fill("SELECT m.EmailId FROM Employee e JOIN Employee m ON m.Emp_Id = e.SanctionAuthority WHERE e.Emp_Id = @id", "@id", empId);
    }
}
