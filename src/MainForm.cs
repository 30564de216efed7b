/*
 * Builds the main window in code, fills its inputs from the saved settings, and runs finds and
 * replacements over the chosen columns. Reading the structure creates a provider from the settings
 * panel, reads the catalog and fills the tree. The provider and catalog are stored only after all
 * of that succeeds, and a run needs that catalog. Each run button hands the inputs, the tree's
 * checked state, the provider and the catalog to a modal ProgressForm. On closing, every input is
 * written back to the config and saved.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// The program's window: the connection settings, the table/column tree, the search inputs and the
/// run buttons. The settings are loaded when it opens and saved when it closes.
/// </summary>
internal sealed class MainForm : Form
{
    private readonly SearchConfig config = new SearchConfig();
    private DatabaseProvider provider;
    /// <summary>
    /// Null until a structure read succeeds; StartRun and the closing handler use that to tell
    /// whether the tree holds real picks.
    /// </summary>
    private ItemDictionary catalog;

    private readonly DatabaseSettingsPanel databasePanel = new DatabaseSettingsPanel { Location = new Point(8, 8) };
    private readonly SelectionTreeControl tree = new SelectionTreeControl { Location = new Point(8, 420) };
    private readonly TextBox findBox = new TextBox();
    private readonly TextBox replaceBox = new TextBox();
    private readonly ComboBox matchModeBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly ComboBox replaceModeBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly CheckBox matchCaseBox = new CheckBox { Text = "Match case", AutoSize = true, Location = new Point(560, 606) };
    private readonly CheckBox wholeWordBox = new CheckBox { Text = "Whole word", AutoSize = true, Location = new Point(650, 606) };
    private readonly CheckBox matchAllBox = new CheckBox { Text = "Match all", AutoSize = true, Location = new Point(740, 606) };

    public MainForm()
    {
        // Layout is suspended while the controls are added and resumed once, before the saved
        // values are loaded.
        this.SuspendLayout();
        this.Text = AppBootstrap.AppInfo.GetTitle();
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(845, 685);
        this.Controls.AddRange(new Control[] { this.databasePanel, this.tree, this.matchCaseBox, this.wholeWordBox, this.matchAllBox });
        var readButton = new Button { Text = "Read structure", Location = new Point(8, 388), Width = 150 };
        readButton.Click += this.readButton_Click;
        this.Controls.Add(readButton);
        this.AddInput("Find", this.findBox, 420);
        this.AddInput("Replace with", this.replaceBox, 466);
        this.AddInput("Match", this.matchModeBox, 512);
        this.AddInput("Mode", this.replaceModeBox, 558);
        this.AddRunButton("Find", 560, ExportMode.Find);
        this.AddRunButton("Replace", 650, ExportMode.Replace);
        this.AddRunButton("Scan", 740, ExportMode.Scan);
        // The combo boxes hold the boxed enum values, so the saved modes can be selected by value
        // below and SelectedItem can be cast back to the enums; the items must be added before
        // those selections are made.
        this.matchModeBox.Items.AddRange(Enum.GetValues(typeof(TextMatcher.MatchMode)).Cast<object>().ToArray());
        this.replaceModeBox.Items.AddRange(Enum.GetValues(typeof(SearchConfig.ReplaceMode)).Cast<object>().ToArray());
        this.FormClosing += this.MainForm_FormClosing;
        this.ResumeLayout(false);

        // Loads the saved settings before any input is filled from them.
        this.config.LoadDefault();
        this.databasePanel.ApplySettings(this.config.GetDatabase());
        this.findBox.Text = this.config.GetFindText();
        this.replaceBox.Text = this.config.GetReplaceText();
        this.matchModeBox.SelectedItem = this.config.GetMatchMode();
        this.replaceModeBox.SelectedItem = this.config.GetReplaceMode();
        this.matchCaseBox.Checked = this.config.GetMatchCase();
        this.wholeWordBox.Checked = this.config.GetWholeWord();
        this.matchAllBox.Checked = this.config.GetMatchAll();
    }

    /// <summary>
    /// Puts the label in the right-hand column at the given top and the input 16 pixels below it,
    /// 270 wide: Find's label sits at 420 and its box at 436.
    /// </summary>
    private void AddInput(string label, Control input, int top)
    {
        this.Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(560, top) });
        input.Location = new Point(560, top + 16);
        input.Width = 270;
        this.Controls.Add(input);
    }

    private void AddRunButton(string text, int left, ExportMode mode)
    {
        var button = new Button { Text = text, Location = new Point(left, 640), Width = 85 };
        // Each button's lambda captures its own mode.
        button.Click += (sender, e) => this.StartRun(mode);
        this.Controls.Add(button);
    }

    /// <summary>
    /// Reads the database's structure into the tree, with the picks saved or made so far.
    /// </summary>
    private void readButton_Click(object sender, EventArgs e)
    {
        try
        {
            // The new provider and catalog are built into locals first, so a failure in creating
            // the provider, connecting or reading leaves the previous provider and catalog in
            // place.
            DatabaseProvider newProvider = this.databasePanel.CreateProvider();
            // Passing true makes CanConnect show its own message, so this return needs none.
            if (!newProvider.CanConnect(true))
                return;
            ItemDictionary newCatalog = newProvider.ReadCatalog();
            // On the first read there are no tree picks yet, so the ones loaded from the settings
            // are used; on later reads the current picks are stored first so the new tree keeps
            // them.
            if (this.catalog != null)
                this.config.SetTables(this.tree.GetCheckedState());
            this.tree.PopulateTreeWithSelection(newCatalog, this.config);
            this.provider = newProvider;
            this.catalog = newCatalog;
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    private void StartRun(ExportMode mode)
    {
        // Empty find text is reported before a missing structure, and either one stops the run.
        string message = this.findBox.Text.Length == 0 ? "Enter the text to find." : this.catalog == null ? "Read the database's structure first." : null;
        if (message != null)
        {
            MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        var progressForm = new ProgressForm();
        // Collects the run's inputs, with the batch size fixed at 100.
        progressForm.options = new PageExporter.ExportOptions
        {
            Mode = mode,
            FindText = this.findBox.Text,
            ReplaceText = this.replaceBox.Text,
            MatchMode = (TextMatcher.MatchMode)this.matchModeBox.SelectedItem,
            MatchCase = this.matchCaseBox.Checked,
            WholeWord = this.wholeWordBox.Checked,
            MatchAll = this.matchAllBox.Checked,
            BatchSize = 100,
        };
        progressForm.selections = this.tree.GetCheckedState();
        progressForm.source = this.provider;
        progressForm.catalog = this.catalog;
        // The dialog stays open until its run has ended, even after a cancel, so its completion
        // handler has run when ShowDialog returns.
        progressForm.ShowDialog(this);
        // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
        progressForm.Dispose();
    }

    /// <summary>
    /// Saves the inputs, and the picks when the structure has been read (else the saved ones stay).
    /// </summary>
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Every input is written to the config before the single SaveDefault call at the end.
        this.config.SetFindText(this.findBox.Text);
        this.config.SetReplaceText(this.replaceBox.Text);
        this.config.SetMatchMode((TextMatcher.MatchMode)this.matchModeBox.SelectedItem);
        this.config.SetReplaceMode((SearchConfig.ReplaceMode)this.replaceModeBox.SelectedItem);
        this.config.SetMatchCase(this.matchCaseBox.Checked);
        this.config.SetWholeWord(this.wholeWordBox.Checked);
        this.config.SetMatchAll(this.matchAllBox.Checked);
        this.config.SetDatabase(this.databasePanel.ReadSettings());
        if (this.catalog != null)
            this.config.SetTables(this.tree.GetCheckedState());
        this.config.SaveDefault();
    }
}
