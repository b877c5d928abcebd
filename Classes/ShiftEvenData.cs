using System;
using System.Data;

/// <summary>
/// Shifts and the approval settings.
/// </summary>
public class ShiftEvenData
{
    /// <summary>
    /// The shift's times as "hh:mm tt" text: Shift_StartTime, Shift_EndTime,
    /// Shift_FirstHalf_EndTime and Shift_SecondHalf_StartTime.
    /// </summary>
    public DataSet SelectShiftById(int shiftId)
    {
        return DataAccess.Fill(
            "SELECT to_char(Shift_StartTime, 'HH12:MI AM') AS Shift_StartTime, to_char(Shift_EndTime, 'HH12:MI AM') AS Shift_EndTime, " +
            "to_char(Shift_FirstHalf_EndTime, 'HH12:MI AM') AS Shift_FirstHalf_EndTime, " +
            "to_char(Shift_SecondHalf_StartTime, 'HH12:MI AM') AS Shift_SecondHalf_StartTime FROM Shift WHERE Shift_Id = @id",
            "@id", shiftId);
    }

    /// <summary>
    /// The company's approval settings; WFHEntry tells whether WFH needs approval.
    /// </summary>
    public DataSet SelectApprovalSettings(int companyId)
    {
        return DataAccess.Fill("SELECT WFHEntry FROM Company WHERE Company_Id = @id", "@id", companyId);
    }

    /// <summary>
    /// "Approved" when the requester is the employee's approver: the reporting-to person where
    /// reportsBasedOn is true, else the sanction authority. Otherwise empty.
    /// </summary>
    public string GetApprovalStatus(int requesterId, string employeeCode, bool reportsBasedOn)
    {
        object approver = DataAccess.Scalar(
            "SELECT CASE WHEN @reports THEN ReportingTo ELSE SanctionAuthority END FROM Employee WHERE Employee_Code_Id = @code",
            "@reports", reportsBasedOn, "@code", employeeCode);
        return approver != null && approver != DBNull.Value && Convert.ToInt32(approver) == requesterId ? "Approved" : string.Empty;
    }
}
