/// <summary>
/// The kinds of database that a settings panel reports through GetAccessType.
/// </summary>
public enum DatabaseKind { Sql, Access, MySql }
