/*
 * Builds commands from SQL and name, value pairs, and runs them either on their own connection,
 * which is opened and disposed within the call, or on a connection and transaction the caller
 * owns. Command binds the parameters, and Fill, Execute and Scalar run the result as a query, a
 * statement or a single value.
 */
using System;
using System.Configuration;
using System.Data;
using Npgsql;

/// <summary>
/// Runs parameterized SQL against the PostgreSQL database named by the "TimeAttendance"
/// connection string. Parameters are given as name, value pairs: ("@id", 5, "@name", "x").
/// </summary>
public static class DataAccess
{
    public static NpgsqlConnection Open()
    {
        NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["TimeAttendance"].ConnectionString);
        conn.Open();
        return conn;
    }

    public static NpgsqlCommand Command(NpgsqlConnection conn, NpgsqlTransaction tx, string sql, object[] args)
    {
        NpgsqlCommand cmd = new NpgsqlCommand(sql, conn, tx);
        // Steps by two, reading args[i] as the name and args[i+1] as its value, so args must have
        // an even length.
        for (int i = 0; i < args.Length; i += 2)
        {
            // A null value becomes DBNull.Value (SQL NULL), e.g. an unbounded date in
            // SelectEntries.
            cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
        }
        return cmd;
    }

    public static DataSet Fill(string sql, params object[] args)
    {
        using (NpgsqlConnection conn = Open())
        {
            return Fill(conn, null, sql, args);
        }
    }

    /// <summary>
    /// Leaves the caller's connection open, so SubmitWFHEntry and RunClubbingEngine can run several
    /// steps in one transaction.
    /// </summary>
    public static DataSet Fill(NpgsqlConnection conn, NpgsqlTransaction tx, string sql, params object[] args)
    {
        DataSet ds = new DataSet();
        // Each result set becomes one table, e.g. the two SELECTs of GetWFHEntryById give tables 0
        // and 1.
        new NpgsqlDataAdapter(Command(conn, tx, sql, args)).Fill(ds);
        return ds;
    }

    public static int Execute(string sql, params object[] args)
    {
        using (NpgsqlConnection conn = Open())
        {
            return Command(conn, null, sql, args).ExecuteNonQuery();
        }
    }

    public static object Scalar(string sql, params object[] args)
    {
        using (NpgsqlConnection conn = Open())
        {
            // Null when no row returns and DBNull.Value when the column is NULL;
            // GetPermissionEndTimeForDate maps null to DBNull.Value.
            return Command(conn, null, sql, args).ExecuteScalar();
        }
    }
}
