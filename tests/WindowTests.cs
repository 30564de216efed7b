/*
 * Exercises the windows: a DatabaseSettingsPanel round trip, validation on each settings panel,
 * MainForm's load, read and save cycle against a TestDatabase, and opening the help page.
 * MainForm's controls are reached through private field names via reflection and through button
 * text, so renaming either breaks these tests. The help test puts a fake xdg-open first on PATH
 * and waits for the file it writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class WindowTests
{
    [Fact]
    public void TheConnectionPanelGivesBackTheKindAndValuesItWasGiven()
    {
        var settings = new ConnectionSettings();
        settings.SetAccessType(DatabaseKind.MySql);
        // SetServer is read back under ServerKey, while Port stays a plain parameter entry.
        settings.SetServer("db.local");
        settings.Parameters["Port"] = "3307";
        var panel = new DatabaseSettingsPanel();
        panel.ApplySettings(settings);
        ConnectionSettings read = panel.ReadSettings();
        Assert.Equal(DatabaseKind.MySql, read.GetAccessType());
        Assert.Equal("db.local", read.Parameters[ConnectionSettings.ServerKey]);
        Assert.Equal("3307", read.Parameters["Port"]);
        Assert.IsType<MySqlProvider>(panel.CreateProvider());
    }

    [Fact]
    public void ValidateInputListsEachMissingOrWrongInput()
    {
        // The same list goes to every call and is never cleared, so each count is cumulative. The
        // empty MySQL panel adds three messages, SQL Server with only a host adds one, and an
        // Access path that does not exist adds one.
        var messages = new List<string>();
        Assert.False(new MySqlSettingsPanel().ValidateInput(ref messages));
        Assert.Equal(3, messages.Count);

        var sql = new SqlSettingsPanel();
        sql.SetServer("host");
        Assert.False(sql.ValidateInput(ref messages));
        Assert.Equal(4, messages.Count);
        sql.SetAuthenticationType(SqlSettingsPanel.SqlLoginType.Windows);
        Assert.True(sql.ValidateInput(ref messages));

        var access = new AccessSettingsPanel();
        access.SetDatabase(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".accdb"));
        Assert.False(access.ValidateInput(ref messages));
        Assert.Equal(5, messages.Count);
    }

    private static T Field<T>(object form, string name)
    {
        // Throws if no private instance field has that name, because GetField then returns null.
        return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    /// <summary>
    /// The window loads the settings that a test wrote, reads the database's structure into the
    /// tree, and saves its changed inputs when it closes.
    /// </summary>
    [Fact]
    public void TheWindowShowsReadsAndSavesTheSettings()
    {
        // Mono takes the per-user data folder from XDG_DATA_HOME.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
        using (var db = new TestDatabase("CREATE TABLE customers (id INT PRIMARY KEY, name VARCHAR(50)); CREATE TABLE log (msg TEXT);"))
        {
            var config = new SearchConfig();
            config.SetFindText("Oslo");
            config.SetMatchMode(TextMatcher.MatchMode.Contains);
            config.SetWholeWord(true);
            config.GetDatabase().SetAccessType(DatabaseKind.MySql);
            // Copies the test database's connection values, including its generated name, into the
            // settings the window is expected to show.
            foreach (KeyValuePair<string, string> value in db.Parameters())
                config.GetDatabase().Parameters[value.Key] = value.Value;
            config.SaveDefault();

            var form = new MainForm();
            form.Show();
            Assert.Equal("Oslo", Field<TextBox>(form, "findBox").Text);
            Assert.Equal(TextMatcher.MatchMode.Contains, Field<ComboBox>(form, "matchModeBox").SelectedItem);
            Assert.True(Field<CheckBox>(form, "wholeWordBox").Checked);
            Assert.Equal(db.Name, Field<DatabaseSettingsPanel>(form, "databasePanel").ReadSettings().Parameters[ConnectionSettings.DatabaseKey]);

            form.Controls.OfType<Button>().Single(b => b.Text == "Read structure").PerformClick();
            TreeView tree = Field<SelectionTreeControl>(form, "tree").Controls.OfType<TreeView>().Single();
            // With one database, its tables sit at the root. log appears here because its msg
            // column is text.
            Assert.Equal(new[] { "customers", "log" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));

            // Checks msg, the first child of log, so after Close the saved rules must hold it
            // enabled under the empty schema key.
            tree.Nodes[1].Nodes[0].Checked = true;
            Field<TextBox>(form, "replaceBox").Text = "Bergen";
            form.Close();

            var saved = new SearchConfig();
            saved.LoadDefault();
            Assert.Equal("Bergen", saved.GetReplaceText());
            Assert.Equal("Oslo", saved.GetFindText());
            Assert.Equal(DatabaseKind.MySql, saved.GetDatabase().GetAccessType());
            Assert.True(saved.GetTables()[db.Name].GetColumns()[""].GetTargets()["log"].GetValues()["msg"].IsEnabled());
        }
    }

    /// <summary>
    /// Outside Windows the help page goes to xdg-open: one on PATH that writes down what it got.
    /// </summary>
    [Fact]
    public void TheHelpPageIsHandedToXdgOpen()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string log = Path.Combine(folder, "opened");
        // The script writes to a .part file and then renames it, so the polling loop never reads a
        // half-written file.
        File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + log + ".part && mv " + log + ".part " + log + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(folder, "xdg-open")).WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH");
        // The colon is the Unix PATH separator. The old value is restored in finally even if the
        // launch throws.
        Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
        try
        {
            HelpLauncher.OpenHelpPage();
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
        // Waits at most 100 tries of 100 ms, about ten seconds, for the script to run.
        for (int i = 0; i < 100 && !File.Exists(log); i++)
            System.Threading.Thread.Sleep(100);
        Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help.html"), File.ReadAllText(log).Trim());
    }
}
