/// <summary>
/// One column of a table and its data type.
/// </summary>
public sealed class ItemField : ConnectionInfo
{
    /// <summary>
    /// Set by DatabaseProvider.AddColumn; GetNodeKey reads it, so it must be set before a key is
    /// asked for.
    /// </summary>
    private ColumnIndex table;

    private ColumnType type;

    public void SetTable(ColumnIndex value)
    {
        this.table = value;
    }

    public ColumnType GetColumnType()
    {
        return this.type;
    }

    public void SetColumnType(ColumnType value)
    {
        this.type = value;
    }

    /// <summary>
    /// AddKeyColumn keys a row key's columns by this name.
    /// </summary>
    public string GetDisplayName()
    {
        return this.GetName();
    }

    /// <summary>
    /// Only character and text columns are searched.
    /// </summary>
    public bool IsSearchable()
    {
        // Numeric, date, binary and unknown columns return false and are not searched.
        switch (this.type)
        {
            case ColumnType.dbChar:
            case ColumnType.dbNChar:
            case ColumnType.dbVarChar:
            case ColumnType.dbVarChar2:
            case ColumnType.dbNVarChar:
            case ColumnType.dbText:
                return true;
        }
        return false;
    }

    public override NodeKey GetNodeKey()
    {
        NodeKey key = this.table.GetNodeKey();
        // Copies the table's database, schema and table parts and adds the column's own name as
        // the fourth part.
        return new NodeKey(key.GetDatabase(), key.GetSchema(), key.GetTable(), this.GetName());
    }
}
