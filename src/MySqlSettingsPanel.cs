/*
 * Settings inputs for a MySQL connection: server, port, user name, password and database, of which
 * the server, port and user name are checked.
 */
using System.Collections.Generic;
using System.Windows.Forms;

internal sealed class MySqlSettingsPanel : SettingsPanel
{
    public MySqlSettingsPanel()
    {
        this.AddInput(ConnectionSettings.ServerKey, "Server", new TextBox());
        this.AddInput("Port", "Port", new TextBox());
        this.AddInput(ConnectionSettings.UserNameKey, "User name", new TextBox());
        this.AddInput("Password", "Password", new TextBox { UseSystemPasswordChar = true });
        this.AddInput(ConnectionSettings.DatabaseKey, "Database", new TextBox());
    }

    public void SetPort(string value)
    {
        this.SetInput("Port", value);
    }

    public override DatabaseKind GetAccessType()
    {
        return DatabaseKind.MySql;
    }

    public override bool ValidateInput(ref List<string> messages)
    {
        // Valid only when no message was added here, so messages already in the list do not count
        // against it.
        int count = messages.Count;
        uint port;
        this.RequireInput(ConnectionSettings.ServerKey, "Enter the server.", messages);
        // A port such as 3306x or -1 fails the unsigned parse and is reported.
        if (!uint.TryParse(this.GetInput("Port"), out port))
        {
            messages.Add("Enter the port as a number.");
        }
        this.RequireInput(ConnectionSettings.UserNameKey, "Enter the user name.", messages);
        return messages.Count == count;
    }
}
