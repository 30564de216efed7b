/// <summary>
/// The database kind and the connection values (server, user name, database, password...), as the
/// settings panel gives them and the settings file keeps them.
/// </summary>
public sealed class ConnectionSettings
{
    public static readonly string ServerKey = StringDecoder.Decode(49309747);

    public static readonly string UserNameKey = StringDecoder.Decode(49308385);

    public static readonly string DatabaseKey = StringDecoder.Decode(49308396);

    public CachedStringMap Parameters = new CachedStringMap();

    private DatabaseKind accessType;

    public DatabaseKind GetAccessType()
    {
        return this.accessType;
    }

    public void SetAccessType(DatabaseKind value)
    {
        this.accessType = value;
    }

    // The server, user name and database are connection values, kept in Parameters alone.
    public void SetServer(string value)
    {
        this.Parameters[ServerKey] = value;
    }

    public void SetUserName(string value)
    {
        this.Parameters[UserNameKey] = value;
    }

    public void SetDatabaseName(string value)
    {
        this.Parameters[DatabaseKey] = value;
    }
}
