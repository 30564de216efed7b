using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// The path database / schema / table / column of one tree node. In its text a backslash escapes
/// the next character and a comma separates the parts; parts that are absent are left out.
/// </summary>
public sealed class NodeKey
{
    private readonly string database;

    private readonly string schema;

    private string table;

    private readonly string column;

    public NodeKey(string database, string schema, string table, string column)
    {
        this.database = database;
        this.schema = schema;
        this.table = table;
        this.column = column;
    }

    public string GetDatabase()
    {
        return this.database;
    }

    public string GetSchema()
    {
        return this.schema;
    }

    public string GetTable()
    {
        return this.table;
    }

    public string GetColumn()
    {
        return this.column;
    }

    /// <summary>
    /// Sets the table.
    /// </summary>
    public void SetTable(string value)
    {
        this.table = value;
    }

    public override string ToString()
    {
        return string.Join(",", new[] { this.database, this.schema, this.table, this.column }.TakeWhile(p => p != null).Select(p => p.Replace("\\", "\\\\").Replace(",", "\\,")));
    }

    public static NodeKey Parse(string text)
    {
        var parts = new List<string>();
        var part = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\\' && i + 1 < text.Length)
                part.Append(text[++i]);
            else if (text[i] == ',')
            {
                parts.Add(part.ToString());
                part.Clear();
            }
            else
                part.Append(text[i]);
        }
        parts.Add(part.ToString());
        while (parts.Count < 4)
            parts.Add(null);
        return new NodeKey(parts[0], parts[1], parts[2], parts[3]);
    }
}
