/// <summary>
/// One column of a table and its data type.
/// </summary>
public sealed class ItemField : ConnectionInfo
{
    private ColumnIndex table;

    private cw type;

    public void SetTable(ColumnIndex value)
    {
        this.table = value;
    }

    public cw yt()
    {
        return this.type;
    }

    public void SetType(cw value)
    {
        this.type = value;
    }

    public string GetDisplayName()
    {
        return this.GetName();
    }

    /// <summary>
    /// Only character and text columns are searched.
    /// </summary>
    public bool IsSearchable()
    {
        switch (this.type)
        {
            case cw.dbChar:
            case cw.dbNChar:
            case cw.dbVarChar:
            case cw.dbVarChar2:
            case cw.dbNVarChar:
            case cw.dbText:
                return true;
        }
        return false;
    }

    public override NodeKey GetSettings()
    {
        NodeKey key = this.table.GetSettings();
        return new NodeKey(key.GetDatabase(), key.GetSchema(), key.GetTable(), this.GetName());
    }
}
