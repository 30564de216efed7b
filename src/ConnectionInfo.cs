/// <summary>
/// A named level of the catalog: a database, a schema, a table or a column.
/// </summary>
public abstract class ConnectionInfo
{
    private string name;

    public string GetName()
    {
        return this.name;
    }

    public string GetRawName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    /// <summary>
    /// Returns a new key on each call, so a caller may change it.
    /// </summary>
    public abstract NodeKey GetNodeKey();
}
