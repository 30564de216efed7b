/*
 * Gives each test a throwaway MariaDB database: the constructor creates it and runs setup SQL, and
 * Dispose drops it. Every statement goes through Execute on a fresh connection with no default
 * database.
 */
using System;
using MySqlConnector;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A MariaDB database that a test creates and drops, reached through the TEST_MYSQL_HOST, _PORT,
/// _USER and _PASSWORD environment variables (by default 127.0.0.1:3306, tester/tester).
/// </summary>
internal sealed class TestDatabase : IDisposable
{
    /// <summary>
    /// A fixed prefix plus 12 hex digits of a GUID, so the name can be spliced into SQL unquoted.
    /// </summary>
    public readonly string Name = "ttr_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);

    public TestDatabase(string setup)
    {
        // Setup runs in the same batch after the USE, so its tables land in the new database.
        Execute("CREATE DATABASE " + Name + "; USE " + Name + "; " + setup);
    }

    private static string Setting(string name, string fallback)
    {
        return Environment.GetEnvironmentVariable("TEST_MYSQL_" + name) ?? fallback;
    }

    public CachedStringMap Parameters(string password = null)
    {
        var parameters = new CachedStringMap();
        parameters[ConnectionSettings.ServerKey] = Setting("HOST", "127.0.0.1");
        parameters["Port"] = Setting("PORT", "3306");
        parameters[ConnectionSettings.UserNameKey] = Setting("USER", "tester");
        parameters["Password"] = password ?? Setting("PASSWORD", "tester");
        // Points the code under test at this instance's database. A given password replaces the
        // configured one.
        parameters[ConnectionSettings.DatabaseKey] = Name;
        return parameters;
    }

    public MySqlProvider Provider()
    {
        var provider = new MySqlProvider();
        provider.SetOptions(Parameters());
        return provider;
    }

    public object Scalar(string sql)
    {
        return Execute("USE " + Name + "; " + sql);
    }

    private object Execute(string sql)
    {
        var p = Parameters();
        // No database is set because it does not exist yet when the constructor runs.
        // ExecuteScalar returns the first column of the first row, or null.
        var builder = new MySqlConnectionStringBuilder { Server = p[ConnectionSettings.ServerKey], Port = uint.Parse(p["Port"]), UserID = p[ConnectionSettings.UserNameKey], Password = p["Password"] };
        using (var connection = new MySqlConnection(builder.ConnectionString))
        using (var command = new MySqlCommand(sql, connection))
        {
            connection.Open();
            return command.ExecuteScalar();
        }
    }

    public void Dispose()
    {
        Execute("DROP DATABASE " + Name);
    }
}
