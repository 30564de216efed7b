using System.Collections.Generic;

/// <summary>
/// One schema of a database, with its tables by name.
/// </summary>
public sealed class Subcategory : ConnectionInfo
{
    private ServerProfile serverProfile;

    private readonly Dictionary<string, ColumnIndex> items = new Dictionary<string, ColumnIndex>();

    public void SetServerProfile(ServerProfile value)
    {
        this.serverProfile = value;
    }

    public Dictionary<string, ColumnIndex> GetItems()
    {
        return this.items;
    }

    public override NodeKey GetNodeKey()
    {
        return new NodeKey(this.serverProfile.GetName(), this.GetName(), null, null);
    }
}
