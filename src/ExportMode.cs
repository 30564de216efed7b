/// <summary>
/// Find lists matches; Replace writes the new values; Scan counts what Replace would change.
/// </summary>
public enum ExportMode { Find, Replace, Scan }
