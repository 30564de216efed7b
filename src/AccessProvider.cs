/*
 * Connects to an Access database file through whichever OLE DB provider is registered, and reads
 * its tables, columns and unique keys into the catalog. FindOleDbProvider is used twice: by
 * CanConnect, which can warn the user when no provider is installed, and by CreateConnection,
 * which builds the connection string from the file path and an optional database password.
 * ReadStructure reads the OLE DB schema tables and translates each column's type code and flags
 * with GetColumnType. The bracket quoting and the positional "?" marker shape the queries that the
 * base class builds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

public sealed class AccessProvider : DatabaseProvider
{
    /// <summary>
    /// Searched in this order, so the ACE provider is preferred when both are registered; the list
    /// also feeds CanConnect's message.
    /// </summary>
    private static readonly string[] OleDbProviders = { "Microsoft.ACE.OLEDB.12.0", "Microsoft.Jet.OLEDB.4.0" };

    /// <summary>
    /// The first of the OLE DB providers that can open a database file which is registered here,
    /// or null.
    /// </summary>
    private static string FindOleDbProvider()
    {
        foreach (string name in OleDbProviders)
        {
            // Only the presence of the provider's key under HKEY_CLASSES_ROOT is checked, and the
            // key is closed before returning.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(name))
            {
                if (key != null)
                    return name;
            }
        }
        return null;
    }

    public override bool CanConnect(bool showMessage)
    {
        if (FindOleDbProvider() != null)
            return true;
        if (showMessage)
            MessageBox.Show("No OLE DB provider for Access databases is installed on this machine (" + string.Join(" or ", OleDbProviders) + ").", "Access", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return false;
    }

    protected override DbConnection CreateConnection()
    {
        var builder = new OleDbConnectionStringBuilder();
        builder.Provider = FindOleDbProvider();
        builder.DataSource = this.GetOption(ConnectionSettings.DatabaseKey);
        // GetOption gives an empty string for an unset password, so no password property is
        // written then.
        if (this.GetOption("Password").Length > 0)
            builder["Jet OLEDB:Database Password"] = this.GetOption("Password");
        return new OleDbConnection(builder.ConnectionString);
    }

    protected override string Quote(string name)
    {
        // Closing brackets are doubled so a name cannot end the quote early: a]b becomes [a]]b].
        return "[" + name.Replace("]", "]]") + "]";
    }

    protected override string GetTableName(ColumnIndex table)
    {
        // The name is left unqualified, since the connection opens just the one file.
        return this.Quote(table.GetName());
    }

    /// <summary>
    /// OLE DB marks every parameter with "?" and takes them by position.
    /// </summary>
    protected override string GetParameterName(int index)
    {
        return "?";
    }

    /// <summary>
    /// The file is one database, named after the file, with one schema named "".
    /// </summary>
    protected override void ReadStructure(DbConnection connection, ItemDictionary catalog)
    {
        string database = Path.GetFileNameWithoutExtension(this.GetOption(ConnectionSettings.DatabaseKey));
        // The fourth restriction is the table type, so only user tables are kept, and this set
        // drops the columns of views and other objects below.
        var tables = new HashSet<string>(connection.GetSchema("Tables", new string[] { null, null, null, "TABLE" }).Rows.Cast<DataRow>().Select(row => (string)row["TABLE_NAME"]));
        foreach (DataRow row in connection.GetSchema("Columns").Rows)
        {
            if (tables.Contains((string)row["TABLE_NAME"]))
                AddColumn(catalog, database, string.Empty, (string)row["TABLE_NAME"], (string)row["COLUMN_NAME"], GetColumnType(Convert.ToInt32(row["DATA_TYPE"]), Convert.ToInt64(row["COLUMN_FLAGS"])));
        }
        // Runs after the columns are added, because AddKeyColumn passes over any table or column
        // the catalog does not hold yet; each row names one column of one index.
        foreach (DataRow row in connection.GetSchema("Indexes").Rows)
        {
            // Only unique indexes become keys, and the primary key is recognised by its
            // PRIMARY_KEY value.
            if ((bool)row["UNIQUE"])
                AddKeyColumn(catalog, database, string.Empty, (string)row["TABLE_NAME"], (string)row["INDEX_NAME"], (bool)row["PRIMARY_KEY"], (string)row["COLUMN_NAME"]);
        }
    }

    /// <summary>
    /// Maps an OLE DB type code to the column type; a long text (memo) carries the ISLONG flag.
    /// </summary>
    private static ColumnType GetColumnType(int oleDbType, long flags)
    {
        switch ((OleDbType)oleDbType)
        {
            case OleDbType.UnsignedTinyInt: return ColumnType.dbUnsignedInt1;
            case OleDbType.SmallInt: return ColumnType.dbSignedInt2;
            case OleDbType.Integer: return ColumnType.dbSignedInt4;
            case OleDbType.BigInt: return ColumnType.dbSignedInt8;
            case OleDbType.Single: return ColumnType.dbReal4;
            case OleDbType.Double: return ColumnType.dbReal8;
            case OleDbType.Currency: return ColumnType.dbCurrency8B4D;
            case OleDbType.Numeric: return ColumnType.dbDecimal;
            case OleDbType.Date: return ColumnType.dbDateDouble18991230;
            case OleDbType.Boolean: return ColumnType.dbBoolean;
            case OleDbType.Guid: return ColumnType.dbGUID16;
            // Example: flags 0xE4 have the 0x80 bit set, giving dbLongBinary, while flags 0x64 do
            // not, giving dbBinary1.
            case OleDbType.Binary: return (flags & 0x80) != 0 ? ColumnType.dbLongBinary : ColumnType.dbBinary1;
            case OleDbType.WChar: return (flags & 0x80) != 0 ? ColumnType.dbText : ColumnType.dbNVarChar;
        }
        // Any other type code, OleDbType.Char among them, falls through to dbUnknown.
        return ColumnType.dbUnknown;
    }
}
