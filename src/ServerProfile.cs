using System.Collections.Generic;

/// <summary>
/// One database of a connection, with its schemas by name.
/// </summary>
public sealed class ServerProfile : ConnectionInfo
{
    private readonly Dictionary<string, Subcategory> schemaMap = new Dictionary<string, Subcategory>();

    public Dictionary<string, Subcategory> GetSchemaMap()
    {
        return this.schemaMap;
    }

    public override NodeKey GetNodeKey()
    {
        return new NodeKey(this.GetName(), null, null, null);
    }
}
