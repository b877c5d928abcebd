/// <summary>
/// Employee records kept by the login.
/// </summary>
public class EmployeeEventData
{
    /// <summary>
    /// Records the logout time of the login with this user id.
    /// </summary>
    public void InsertUpdateLastLogout(string employeeId)
    {
        DataAccess.Execute("UPDATE Login SET LastLogout = now() WHERE UserId = @id", "@id", employeeId);
    }
}
