/*
 * Connects to a MySQL server and reads the base tables, columns and unique keys of its user
 * databases from information_schema. Names are quoted with backticks, and each table is qualified
 * with its database.
 */
using System.Data.Common;
using MySqlConnector;

public sealed class MySqlProvider : DatabaseProvider
{
    // The server's own databases are left out; with a database named, only that one is read.
    private const string Filter = " AND TABLE_SCHEMA NOT IN ('information_schema', 'mysql', 'performance_schema', 'sys') AND (@p0 = '' OR TABLE_SCHEMA = @p0)";

    protected override DbConnection CreateConnection()
    {
        var builder = new MySqlConnectionStringBuilder();
        builder.Server = this.GetOption(ConnectionSettings.ServerKey);
        // Throws on a port that is not an unsigned number; MySqlSettingsPanel checks with the same
        // parse.
        builder.Port = uint.Parse(this.GetOption("Port"));
        builder.UserID = this.GetOption(ConnectionSettings.UserNameKey);
        builder.Password = this.GetOption("Password");
        builder.Database = this.GetOption(ConnectionSettings.DatabaseKey);
        return new MySqlConnection(builder.ConnectionString);
    }

    protected override string Quote(string name)
    {
        return "`" + name.Replace("`", "``") + "`";
    }

    protected override string GetTableName(ColumnIndex table)
    {
        NodeKey key = table.GetNodeKey();
        // The catalog can span several databases, so each table is qualified with its own
        // database.
        return this.Quote(key.GetDatabase()) + "." + this.Quote(key.GetTable());
    }

    /// <summary>
    /// MySQL has no schemas within a database: each database holds one, named "".
    /// </summary>
    protected override void ReadStructure(DbConnection connection, ItemDictionary catalog)
    {
        string database = this.GetOption(ConnectionSettings.DatabaseKey);
        // Both queries pass the database option as the one value bound to @p0, which the filter
        // uses twice; an empty option matches every user database.
        this.AddColumns(catalog, connection, "SELECT c.TABLE_SCHEMA, '', c.TABLE_NAME, c.COLUMN_NAME, c.DATA_TYPE FROM information_schema.COLUMNS c"
            + " JOIN information_schema.TABLES t USING (TABLE_SCHEMA, TABLE_NAME) WHERE t.TABLE_TYPE = 'BASE TABLE'" + Filter, database);
        // The primary index is the one named PRIMARY, and sorting by SEQ_IN_INDEX adds each key's
        // columns in key order.
        this.AddKeys(catalog, connection, "SELECT TABLE_SCHEMA, '', TABLE_NAME, INDEX_NAME, INDEX_NAME = 'PRIMARY', COLUMN_NAME FROM information_schema.STATISTICS"
            + " WHERE NON_UNIQUE = 0" + Filter + " ORDER BY TABLE_SCHEMA, TABLE_NAME, INDEX_NAME, SEQ_IN_INDEX", database);
    }
}
