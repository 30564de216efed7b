using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The common base of the settings panels of the database kinds: one labelled input for each
/// connection value, read and written by its key.
/// </summary>
internal abstract class SettingsPanel : UserControl
{
    private readonly Dictionary<string, Control> inputs = new Dictionary<string, Control>();

    protected T AddInput<T>(string key, string label, T input) where T : Control
    {
        int top = 4 + this.inputs.Count * 28;
        this.Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(0, top + 3) });
        input.Location = new Point(130, top);
        input.Width = 400;
        this.Controls.Add(input);
        this.inputs.Add(key, input);
        return input;
    }

    protected string GetInput(string key)
    {
        return this.inputs[key].Text.Trim();
    }

    protected void SetInput(string key, string value)
    {
        this.inputs[key].Text = value;
    }

    public void SetServer(string value)
    {
        this.SetInput(ConnectionSettings.ServerKey, value);
    }

    public void SetDatabase(string value)
    {
        this.SetInput(ConnectionSettings.DatabaseKey, value);
    }

    public void SetUserName(string value)
    {
        this.SetInput(ConnectionSettings.UserNameKey, value);
    }

    public void SetPassword(string value)
    {
        this.SetInput("Password", value);
    }

    public CachedStringMap GetParameters()
    {
        var parameters = new CachedStringMap();
        foreach (string key in this.inputs.Keys)
        {
            parameters[key] = this.GetInput(key);
        }
        return parameters;
    }

    /// <summary>
    /// An input whose value the map does not hold stays as it is.
    /// </summary>
    public void SetParameters(CachedStringMap values)
    {
        foreach (KeyValuePair<string, Control> input in this.inputs)
        {
            string value;
            if (values.TryGetValue(input.Key, out value))
                input.Value.Text = value;
        }
    }

    public abstract DatabaseKind GetAccessType();

    /// <summary>
    /// Adds one message for each missing or wrong input; true when there is none.
    /// </summary>
    public abstract bool ValidateInput(ref List<string> messages);

    protected void RequireInput(string key, string message, List<string> messages)
    {
        if (this.GetInput(key).Length == 0)
        {
            messages.Add(message);
        }
    }
}
