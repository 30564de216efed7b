using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

/// <summary>
/// Reads a database's structure and rows, and writes changed values back, over ADO.NET. Each kind
/// adds its connection, its name quoting and its structure queries.
/// </summary>
public abstract class DatabaseProvider
{
    private CachedStringMap options = new CachedStringMap();

    private static readonly Dictionary<string, ColumnType> Types = new Dictionary<string, ColumnType>(StringComparer.OrdinalIgnoreCase)
    {
        { "tinyint", ColumnType.dbSignedInt1 }, { "smallint", ColumnType.dbSignedInt2 }, { "year", ColumnType.dbSignedInt2 },
        { "mediumint", ColumnType.dbSignedInt3 }, { "int", ColumnType.dbSignedInt4 }, { "integer", ColumnType.dbSignedInt4 },
        { "bigint", ColumnType.dbSignedInt8 }, { "decimal", ColumnType.dbDecimal }, { "numeric", ColumnType.dbDecimal },
        { "real", ColumnType.dbReal4 }, { "float", ColumnType.dbReal8 }, { "double", ColumnType.dbReal8 }, { "bit", ColumnType.dbBit },
        { "boolean", ColumnType.dbBoolean }, { "money", ColumnType.dbCurrency8B4D }, { "smallmoney", ColumnType.dbCurrency4B4D },
        { "date", ColumnType.dbDateYYYYMMDD }, { "datetime", ColumnType.dbDateTime17530101_99991231 },
        { "smalldatetime", ColumnType.dbDateTime19000101_20790606 }, { "datetime2", ColumnType.dbDateTime },
        { "datetimeoffset", ColumnType.dbDateTime }, { "time", ColumnType.dbTime }, { "timestamp", ColumnType.dbTimeStamp },
        { "char", ColumnType.dbChar }, { "nchar", ColumnType.dbNChar }, { "varchar", ColumnType.dbVarChar }, { "nvarchar", ColumnType.dbNVarChar },
        { "uniqueidentifier", ColumnType.dbGUID16 }, { "binary", ColumnType.dbBinary1 }, { "varbinary", ColumnType.dbBinary1 },
        { "text", ColumnType.dbText }, { "ntext", ColumnType.dbText }, { "tinytext", ColumnType.dbText }, { "mediumtext", ColumnType.dbText },
        { "longtext", ColumnType.dbText }, { "image", ColumnType.dbLongBinary }, { "blob", ColumnType.dbLongBinary },
        { "tinyblob", ColumnType.dbLongBinary }, { "mediumblob", ColumnType.dbLongBinary }, { "longblob", ColumnType.dbLongBinary },
    };

    public void SetOptions(CachedStringMap values)
    {
        this.options = values;
    }

    protected string GetOption(string key)
    {
        string value;
        return this.options.TryGetValue(key, out value) ? value : string.Empty;
    }

    protected abstract DbConnection CreateConnection();

    protected abstract string Quote(string name);

    /// <summary>
    /// The table's name as a query gives it, qualified as far as the kind needs.
    /// </summary>
    protected abstract string GetTableName(ColumnIndex table);

    /// <summary>
    /// Fills the catalog with the tables, their columns and their unique keys.
    /// </summary>
    protected abstract void ReadStructure(DbConnection connection, ItemDictionary catalog);

    /// <summary>
    /// The marker of the index-th parameter in a query.
    /// </summary>
    protected virtual string GetParameterName(int index)
    {
        return "@p" + index;
    }

    /// <summary>
    /// Whether the data provider that this kind needs can be loaded on this machine. No connection
    /// is opened.
    /// </summary>
    public virtual bool CanConnect(bool showMessage)
    {
        return true;
    }

    public bool TryOpen(ref string error)
    {
        try
        {
            using (DbConnection connection = this.Open())
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            error = ex.Message;
            return false;
        }
    }

    public DbConnection Open()
    {
        DbConnection connection = this.CreateConnection();
        connection.Open();
        return connection;
    }

    public ItemDictionary ReadCatalog()
    {
        var catalog = new ItemDictionary();
        using (DbConnection connection = this.Open())
        {
            this.ReadStructure(connection, catalog);
        }
        return catalog;
    }

    /// <summary>
    /// Reads the given columns of every row of the table, in that order.
    /// </summary>
    public List<object[]> ReadRows(DbConnection connection, DbTransaction transaction, ColumnIndex table, IList<string> columns)
    {
        var rows = new List<object[]>();
        this.ReadEach(connection, transaction, "SELECT " + string.Join(", ", columns.Select(this.Quote)) + " FROM " + this.GetTableName(table), reader =>
        {
            var row = new object[columns.Count];
            reader.GetValues(row);
            rows.Add(row);
        });
        return rows;
    }

    /// <summary>
    /// Writes one column's new value to the rows that hold the given key values.
    /// </summary>
    public void WriteValue(DbTransaction transaction, ColumnIndex table, string column, string value, IDictionary<string, object> key)
    {
        var values = new List<object> { value };
        var conditions = new List<string>();
        foreach (KeyValuePair<string, object> part in key)
        {
            if (part.Value is DBNull)
            {
                conditions.Add(this.Quote(part.Key) + " IS NULL");
                continue;
            }
            values.Add(part.Value);
            conditions.Add(this.Quote(part.Key) + " = " + this.GetParameterName(values.Count - 1));
        }
        string sql = "UPDATE " + this.GetTableName(table) + " SET " + this.Quote(column) + " = " + this.GetParameterName(0) + " WHERE " + string.Join(" AND ", conditions);
        using (DbCommand command = this.CreateCommand(transaction.Connection, transaction, sql, values.ToArray()))
        {
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs the query and hands each row of its result to read.
    /// </summary>
    protected void ReadEach(DbConnection connection, DbTransaction transaction, string sql, Action<DbDataReader> read, params object[] values)
    {
        using (DbCommand command = this.CreateCommand(connection, transaction, sql, values))
        using (DbDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                read(reader);
            }
        }
    }

    private DbCommand CreateCommand(DbConnection connection, DbTransaction transaction, string sql, params object[] values)
    {
        DbCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        for (int i = 0; i < values.Length; i++)
        {
            DbParameter parameter = command.CreateParameter();
            // Named like the markers; OLE DB, whose markers are all "?", takes them by position.
            parameter.ParameterName = "@p" + i;
            parameter.Value = values[i];
            command.Parameters.Add(parameter);
        }
        return command;
    }

    /// <summary>
    /// Adds the columns that the query gives as rows of database, schema, table, column and type name.
    /// </summary>
    protected void AddColumns(ItemDictionary catalog, DbConnection connection, string sql, params object[] values)
    {
        this.ReadEach(connection, null, sql, reader =>
        {
            ColumnType type;
            AddColumn(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetString(3), Types.TryGetValue(reader.GetString(4), out type) ? type : ColumnType.dbUnknown);
        }, values);
    }

    /// <summary>
    /// Adds the unique keys that the query gives as rows of database, schema, table, index name,
    /// whether it is the primary key, and column, in the order of the key's columns.
    /// </summary>
    protected void AddKeys(ItemDictionary catalog, DbConnection connection, string sql, params object[] values)
    {
        this.ReadEach(connection, null, sql, reader => AddKeyColumn(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetString(3), Convert.ToBoolean(reader.GetValue(4)), reader.GetString(5)), values);
    }

    internal static void AddColumn(ItemDictionary catalog, string database, string schema, string table, string column, ColumnType type)
    {
        ServerProfile db;
        if (!catalog.TryGetValue(database, out db))
        {
            db = new ServerProfile();
            db.SetName(database);
            catalog.Add(database, db);
        }
        Subcategory sch;
        if (!db.GetSchemaMap().TryGetValue(schema, out sch))
        {
            sch = new Subcategory();
            sch.SetName(schema);
            sch.SetServerProfile(db);
            db.GetSchemaMap().Add(schema, sch);
        }
        ColumnIndex tbl;
        if (!sch.GetItems().TryGetValue(table, out tbl))
        {
            tbl = new ColumnIndex();
            tbl.SetName(table);
            tbl.SetSchema(sch);
            sch.GetItems().Add(table, tbl);
        }
        var field = new ItemField();
        field.SetName(column);
        field.SetTable(tbl);
        field.SetColumnType(type);
        tbl.fieldMap.Add(column, field);
    }

    /// <summary>
    /// Adds a column to the table's primary key or to one of its unique indexes. A table or column
    /// that the catalog does not hold is passed over.
    /// </summary>
    internal static void AddKeyColumn(ItemDictionary catalog, string database, string schema, string table, string index, bool primary, string column)
    {
        ServerProfile db;
        Subcategory sch;
        ColumnIndex tbl;
        ItemField field;
        if (!catalog.TryGetValue(database, out db) || !db.GetSchemaMap().TryGetValue(schema, out sch)
            || !sch.GetItems().TryGetValue(table, out tbl) || !tbl.fieldMap.TryGetValue(column, out field))
        {
            return;
        }
        RowKey key = primary ? tbl.GetPrimaryKey() : null;
        if (!primary)
        {
            tbl.rowIndex.TryGetValue(index, out key);
        }
        if (key == null)
        {
            key = new RowKey();
            key.SetUnique(true);
            if (primary)
                tbl.SetPrimaryKey(key);
            else
                tbl.rowIndex.Add(index, key);
        }
        var part = new CompositeProfile();
        part.SetName(column);
        part.SetSource(field);
        key.GetColumns().Add(field.GetDisplayName(), part);
    }
}
