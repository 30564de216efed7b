/*
 * Settings inputs for an Access database: a file path and a password, of which only the path is
 * checked.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

internal sealed class AccessSettingsPanel : SettingsPanel
{
    public AccessSettingsPanel()
    {
        this.AddInput(ConnectionSettings.DatabaseKey, "Database file", new TextBox());
        this.AddInput("Password", "Password", new TextBox { UseSystemPasswordChar = true });
    }

    public override DatabaseKind GetAccessType()
    {
        return DatabaseKind.Access;
    }

    public override bool ValidateInput(ref List<string> messages)
    {
        // Fails for an empty or missing path and for a directory; the password may be left blank.
        if (File.Exists(this.GetInput(ConnectionSettings.DatabaseKey)))
        {
            return true;
        }
        messages.Add("Enter the path of an existing database file.");
        return false;
    }
}
