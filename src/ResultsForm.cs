using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows a run's results under a heading.
/// </summary>
public sealed class ResultsForm : Form
{
    /// <summary>
    /// The run's options, with which the preview of a Find result is made.
    /// </summary>
    public PageExporter.ExportOptions Options;

    private readonly Label heading = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft };

    private readonly ResultsPanel resultsPanel = new ResultsPanel { Dock = DockStyle.Fill };

    public ResultsForm()
    {
        this.Text = AppBootstrap.AppInfo.GetTitle();
        this.ClientSize = new Size(900, 650);
        this.StartPosition = FormStartPosition.CenterParent;
        this.Controls.Add(this.resultsPanel);
        this.Controls.Add(this.heading);
    }

    public void SetHeading(string value)
    {
        this.heading.Text = value;
    }

    public ResultsPanel GetResultsPanel()
    {
        return this.resultsPanel;
    }
}
