/// <summary>
/// A row key: the primary key, a unique index, or a key built from all comparable columns.
/// </summary>
public sealed class RowKey
{
    private bool unique;

    private readonly OptionDictionary columns = new OptionDictionary();

    public void SetUnique(bool value)
    {
        this.unique = value;
    }

    public bool IsUnique()
    {
        return this.unique;
    }

    /// <summary>
    /// The key's columns.
    /// </summary>
    public OptionDictionary GetColumns()
    {
        return this.columns;
    }
}
