using System.Net;
using System.Windows.Forms;

/// <summary>
/// The list of a run's values and, below it, the old and new text of the selected one.
/// </summary>
public sealed class ResultsPanel : UserControl
{
    private readonly ListView listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };

    private readonly TextDiffPanel diffPanel = new TextDiffPanel { Dock = DockStyle.Fill };

    public ResultsPanel()
    {
        var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
        split.Panel1.Controls.Add(this.listView);
        split.Panel2.Controls.Add(this.diffPanel);
        this.Controls.Add(split);
        this.listView.SelectedIndexChanged += this.listView_SelectedIndexChanged;
    }

    public ListView GetListView()
    {
        return this.listView;
    }

    /// <summary>
    /// Find lists the text found; Replace and Scan list the old and the new text.
    /// </summary>
    public void SetMode(ExportMode mode)
    {
        this.listView.Columns.Clear();
        foreach (string title in new[] { "Database", "Table", "Column", "Row key" })
            this.listView.Columns.Add(title, 120);
        if (mode == ExportMode.Find)
            this.listView.Columns.Add("Text", 360);
        else
        {
            this.listView.Columns.Add("Old text", 180);
            this.listView.Columns.Add("New text", 180);
        }
    }

    private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        if (this.listView.SelectedItems.Count == 0)
            return;
        var texts = (Pair<string, string>)this.listView.SelectedItems[0].Tag;
        string newText = texts.Second();
        // A Find result has no new text: it is what Replace would make of the old one.
        PageExporter.ExportOptions options = ((ResultsForm)this.FindForm()).Options;
        if (newText == null)
            TextMatcher.TryMatch(texts.First(), options.FindText, options.ReplaceText, options.MatchMode, options.MatchCase, options.WholeWord, options.MatchAll, out newText, ExportMode.Replace);
        this.diffPanel.OriginalText = "<pre>" + WebUtility.HtmlEncode(texts.First()) + "</pre>";
        this.diffPanel.NewText = "<pre>" + WebUtility.HtmlEncode(newText ?? texts.First()) + "</pre>";
    }
}
