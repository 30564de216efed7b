/// <summary>Case sensitive dictionary of string keys and string values.</summary>
/// <filterpriority>1</filterpriority>
public sealed class CachedStringMap : System.Collections.Generic.Dictionary<string, string>
{
    /// <summary>
    /// Uses the default ordinal comparer, so keys differing only in case are separate entries.
    /// </summary>
    public CachedStringMap()
    {
    }
}
