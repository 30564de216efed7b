/*
 * Connects to SQL Server through SqlClient and reads its catalog. One query lists the databases to
 * read; then, for each one, its base-table columns and the key columns of its unique indexes are
 * passed to AddColumns and AddKeys.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;

public sealed class SqlProvider : DatabaseProvider
{
    protected override DbConnection CreateConnection()
    {
        var builder = new SqlConnectionStringBuilder();
        builder.DataSource = this.GetOption(ConnectionSettings.ServerKey);
        builder.InitialCatalog = this.GetOption(ConnectionSettings.DatabaseKey);
        // Windows authentication is used only when the saved option equals that enum name; any
        // other value, empty included, sends the user name and password.
        builder.IntegratedSecurity = this.GetOption(SqlSettingsPanel.AuthenticationKey) == SqlSettingsPanel.SqlLoginType.Windows.ToString();
        if (!builder.IntegratedSecurity)
        {
            builder.UserID = this.GetOption(ConnectionSettings.UserNameKey);
            builder.Password = this.GetOption("Password");
        }
        return new SqlConnection(builder.ConnectionString);
    }

    protected override string Quote(string name)
    {
        // Doubling a closing bracket keeps it inside the name: a]b becomes [a]]b].
        return "[" + name.Replace("]", "]]") + "]";
    }

    protected override string GetTableName(ColumnIndex table)
    {
        NodeKey key = table.GetNodeKey();
        return this.Quote(key.GetDatabase()) + "." + this.Quote(key.GetSchema()) + "." + this.Quote(key.GetTable());
    }

    /// <summary>
    /// Reads the named database, or every database the login can open but the server's own.
    /// </summary>
    protected override void ReadStructure(DbConnection connection, ItemDictionary catalog)
    {
        var databases = new List<string>();
        string database = this.GetOption(ConnectionSettings.DatabaseKey);
        // An empty database option makes @p0 = '' true, so every database the login can open is
        // read, except the four system ones.
        this.ReadEach(connection, null, "SELECT name FROM sys.databases WHERE name NOT IN ('master', 'model', 'msdb', 'tempdb')"
            + " AND HAS_DBACCESS(name) = 1 AND (@p0 = '' OR name = @p0)", reader => databases.Add(reader.GetString(0)), database);
        foreach (string name in databases)
        {
            string db = this.Quote(name);
            // INFORMATION_SCHEMA holds no database column, so the name goes in as @p0; joining
            // TABLES leaves views out.
            this.AddColumns(catalog, connection, "SELECT @p0, c.TABLE_SCHEMA, c.TABLE_NAME, c.COLUMN_NAME, c.DATA_TYPE FROM " + db + ".INFORMATION_SCHEMA.COLUMNS c JOIN " + db
                + ".INFORMATION_SCHEMA.TABLES t ON t.TABLE_SCHEMA = c.TABLE_SCHEMA AND t.TABLE_NAME = c.TABLE_NAME WHERE t.TABLE_TYPE = 'BASE TABLE'", name);
            // Included columns are not part of a key; the ordering keeps each index's columns
            // together and in key order.
            this.AddKeys(catalog, connection, "SELECT @p0, s.name, t.name, i.name, i.is_primary_key, c.name FROM " + db + ".sys.indexes i JOIN " + db + ".sys.tables t ON t.object_id = i.object_id"
                + " JOIN " + db + ".sys.schemas s ON s.schema_id = t.schema_id JOIN " + db + ".sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id"
                + " JOIN " + db + ".sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id"
                + " WHERE i.is_unique = 1 AND ic.is_included_column = 0 ORDER BY t.object_id, i.index_id, ic.key_ordinal", name);
        }
    }
}
