/// <summary>
/// One column of a row key.
/// </summary>
public sealed class CompositeProfile
{
    private string name;

    private ItemField source;

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    public void SetSource(ItemField value)
    {
        this.source = value;
    }
}
