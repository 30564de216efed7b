/*
 * Lays out the SQL Server connection inputs and offers the local server names as choices. It
 * checks that a server is given and, unless Windows authentication is chosen, a user name too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

internal sealed class SqlSettingsPanel : SettingsPanel
{
    public const string AuthenticationKey = "AuthenticationType";

    public SqlSettingsPanel()
    {
        // The instances on this machine are read from the registry once, for every panel.
        if (DataSourceLocator.GetServerNames() == null)
        {
            DataSourceLocator.SetServerNames(DataSourceLocator.FindServers(true).Select(s => s.GetServerInfo()).ToList());
        }
        // AddInput returns the control, so its list can be filled in the same statement.
        this.AddInput(ConnectionSettings.ServerKey, "Server", new ComboBox()).Items.AddRange(DataSourceLocator.GetServerNames().ToArray());
        this.AddInput(AuthenticationKey, "Authentication", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }).Items.AddRange(Enum.GetNames(typeof(SqlLoginType)));
        this.AddInput(ConnectionSettings.UserNameKey, "User name", new TextBox());
        this.AddInput("Password", "Password", new TextBox { UseSystemPasswordChar = true });
        this.AddInput(ConnectionSettings.DatabaseKey, "Database", new TextBox());
    }

    public void SetAuthenticationType(SqlLoginType value)
    {
        this.SetInput(AuthenticationKey, value.ToString());
    }

    public override DatabaseKind GetAccessType()
    {
        return DatabaseKind.Sql;
    }

    public override bool ValidateInput(ref List<string> messages)
    {
        // Only the messages added by this call decide the result, since the list may already hold
        // others.
        int count = messages.Count;
        this.RequireInput(ConnectionSettings.ServerKey, "Enter the server.", messages);
        // An empty authentication choice is not Windows, so it asks for a user name too.
        if (this.GetInput(AuthenticationKey) != SqlLoginType.Windows.ToString())
        {
            this.RequireInput(ConnectionSettings.UserNameKey, "Enter the user name, or choose Windows authentication.", messages);
        }
        return messages.Count == count;
    }

    public enum SqlLoginType { UserID, Windows }
}
