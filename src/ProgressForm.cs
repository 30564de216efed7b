/*
 * Runs one PageExporter.Run pass on a BackgroundWorker, shows overall and per-item progress, and
 * then reports the outcome. Callers must set options, source, catalog and selections before
 * showing the form, because the Shown event starts the worker at once. DoWork fills a
 * ResultsForm's list view and keeps the summary in result. RunWorkerCompleted hides this window,
 * shows a message or opens the ResultsForm, and then closes it. Closing the window while the
 * worker runs only requests cancellation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

public sealed class ProgressForm : Form
{
    /// <summary>
    /// Copied from the Cancelled flag in RunWorkerCompleted. It stays false when the run threw,
    /// because that path returns before the copy.
    /// </summary>
    public bool WasCancelled;
    public PageExporter.ExportOptions options;
    public ListView resultList;
    public SearchConfig.TableCollection selections;
    public DatabaseProvider source;
    public ItemDictionary catalog;

    private ResultsForm resultsForm;
    /// <summary>
    /// DoWork writes this and RunWorkerCompleted reads it. It is kept in a field because reading
    /// e.Result after a cancelled run throws.
    /// </summary>
    private PageExporter.ExportResult result;

    private IContainer components;
    private Label label1;
    private ProgressBar progressBar1;
    private ProgressBar progressBar2;
    private Label label2;
    private Button cancelButton;
    private StatusStrip statusStrip1;
    private ToolStripStatusLabel statusLabel;
    private BackgroundWorker worker;

    public ProgressForm()
    {
        InitializeComponent();
    }

    public BackgroundWorker GetWorker() { return worker; }
    /// <summary>
    /// Both bars keep the default range of 0 to 100, so callers pass a percentage. A value outside
    /// that range makes ProgressBar throw.
    /// </summary>
    public void SetOverallProgress(int value) { progressBar1.Value = value; }
    public void SetItemProgress(int value) { progressBar2.Value = value; }
    public void SetStatus(string value) { statusLabel.Text = value; }

    private void ProgressForm_Load(object sender, EventArgs e)
    {
    }

    private void worker_DoWork(object sender, DoWorkEventArgs e)
    {
        resultsForm = new ResultsForm();
        resultsForm.GetResultsPanel().SetMode(options.Mode);
        var summary = PageExporter.Run(source, catalog, selections, options.FindText, options.MatchMode, options.MatchCase, options.ReplaceText, options.WholeWord, options.MatchAll, options.Mode, resultsForm.GetResultsPanel().GetListView(), worker, options.BatchSize);
        // Setting e.Cancel makes RunWorkerCompleted see Cancelled. The summary is still stored
        // below, so a cancelled run can still report what it found.
        if (worker.CancellationPending)
            e.Cancel = true;

        result = summary;
    }

    private void ShowLimitNotice()
    {
        // The placeholder in the joined text is filled with the limit. Answering Yes opens the help
        // page.
        var r = MessageBox.Show(string.Format(StringDecoder.Decode(49312500) + Environment.NewLine + Environment.NewLine
                    + StringDecoder.Decode(49312463) + Environment.NewLine + Environment.NewLine
                    + StringDecoder.Decode(49312275), PageExporter.MaxListed), AppBootstrap.AppInfo.GetTitle(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (r == DialogResult.Yes)
            HelpLauncher.OpenHelpPage();
    }

    private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        var progress = (PageExporter.ExportProgress) e.UserState;

        // A zero total shows 0 instead of dividing by zero. Otherwise the ratio is truncated:
        // Current 3 of Total 8 gives 37.5, which is shown as 37.
        if (progress.Total == 0)
            SetOverallProgress(0);
        else
            SetOverallProgress((int) ((double) progress.Current / progress.Total * 100));

        if (progress.ItemTotal == 0)
            SetItemProgress(0);
        else
            SetItemProgress((int) ((double) progress.ItemCurrent / progress.ItemTotal * 100));

        SetStatus(progress.Status);
    }

    private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // The form is hidden first, so the message boxes and the results window appear without the
        // progress window behind them.
        Hide();

        // A run that threw has no summary: its error is shown instead.
        if (e.Error != null)
        {
            MessageBox.Show(this, e.Error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            Close();
            return;
        }

        bool show = true;
        bool hadAlerts = resultsForm.GetResultsPanel().GetListView().Items.Count > 0;
        WasCancelled = e.Cancelled;

        if (result.LimitReached)
        {
            ShowLimitNotice();
        }

        // An empty run gets only an information box, whether or not it was cancelled.
        if (result.Count == 0)
        {
            MessageBox.Show(this, StringDecoder.Decode(49302998), StringDecoder.Decode(49302963), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        else
        {
            if (e.Cancelled)
            {
                // After a cancel that still found results, any answer other than Yes skips the
                // results.
                if (MessageBox.Show(this, StringDecoder.Decode(49302974), StringDecoder.Decode(49302886), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    show = false;
            }

            if (show)
            {
                // A scan that found items but listed no rows gets a summary box with result.Count
                // instead of the results window.
                if (options.Mode == ExportMode.Scan && !hadAlerts)
                {
                    MessageBox.Show(this, string.Format(StringDecoder.Decode(49302878) + Environment.NewLine + Environment.NewLine
                                    + StringDecoder.Decode(49302819), result.Count), StringDecoder.Decode(49302785), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    resultsForm.Options = options;

                    if (options.Mode == ExportMode.Scan)
                    {
                        MessageBox.Show(this, StringDecoder.Decode(49302771), StringDecoder.Decode(49302745), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // In Scan mode the heading counts the listed rows; the other modes use
                        // result.Count.
                        resultsForm.SetHeading(string.Format(StringDecoder.Decode(49302731), resultsForm.GetResultsPanel().GetListView().Items.Count));
                    }
                    else
                    {
                        resultsForm.SetHeading(string.Format(StringDecoder.Decode(49302719), result.Count));
                    }

                    // The dialog is owned by this form's Owner, because this form is hidden at
                    // this point.
                    resultsForm.ShowDialog(Owner);
                }
            }
        }

        // IsBusy is already false while RunWorkerCompleted runs, so FormClosing lets this Close go
        // through.
        Close();
    }

    /// <summary>
    /// The Cancel button and closing the window both end up here. CancelAsync only raises
    /// CancellationPending; the work itself keeps running until Run returns, so the window stays
    /// open until RunWorkerCompleted closes it.
    /// </summary>
    private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (worker.IsBusy)
        {
            worker.CancelAsync();
            e.Cancel = true;
        }
    }

    private void ProgressForm_Shown(object sender, EventArgs e)
    {
        worker.RunWorkerAsync(options);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        if (disposing && resultsForm != null)
        {
            resultsForm.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The worker is set to report progress and to support cancellation, which
    /// ReportProgress and CancelAsync need.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressForm));
        label1 = new Label();
        progressBar1 = new ProgressBar();
        progressBar2 = new ProgressBar();
        label2 = new Label();
        cancelButton = new Button();
        statusStrip1 = new StatusStrip();
        statusLabel = new ToolStripStatusLabel();
        worker = new BackgroundWorker();
        statusStrip1.SuspendLayout();
        SuspendLayout();
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new Point(12, 23);
        label1.Name = StringDecoder.Decode(49311607);
        label1.Size = new Size(42, 13);
        label1.TabIndex = 0;
        label1.Text = StringDecoder.Decode(49302678);
        // 
        // progressBar1
        // 
        progressBar1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        progressBar1.Location = new Point(12, 39);
        progressBar1.Name = StringDecoder.Decode(49302656);
        progressBar1.Size = new Size(391, 16);
        progressBar1.TabIndex = 1;
        // 
        // progressBar2
        // 
        progressBar2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        progressBar2.Location = new Point(12, 74);
        progressBar2.Name = StringDecoder.Decode(49302648);
        progressBar2.Size = new Size(391, 16);
        progressBar2.TabIndex = 3;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new Point(12, 58);
        label2.Name = StringDecoder.Decode(49315698);
        label2.Size = new Size(50, 13);
        label2.TabIndex = 2;
        label2.Text = StringDecoder.Decode(49302615);
        // 
        // cancelButton
        // 
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(294, 100);
        cancelButton.Name = StringDecoder.Decode(49311541);
        cancelButton.Size = new Size(109, 34);
        cancelButton.TabIndex = 16;
        cancelButton.Text = StringDecoder.Decode(49311525);
        cancelButton.UseVisualStyleBackColor = true;
        // 
        // statusStrip1
        // 
        statusStrip1.Items.AddRange(new ToolStripItem[] { statusLabel });
        statusStrip1.Location = new Point(0, 143);
        statusStrip1.Name = StringDecoder.Decode(49312629);
        statusStrip1.Size = new Size(415, 22);
        statusStrip1.TabIndex = 17;
        statusStrip1.Text = StringDecoder.Decode(49312629);
        // 
        // statusLabel
        // 
        statusLabel.Name = StringDecoder.Decode(49302592);
        statusLabel.Size = new Size(39, 17);
        statusLabel.Text = StringDecoder.Decode(49302588);
        // 
        // worker
        // 
        worker.WorkerReportsProgress = true;
        worker.WorkerSupportsCancellation = true;
        worker.DoWork += new DoWorkEventHandler(worker_DoWork);
        worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        // 
        // ProgressForm
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new Size(415, 165);
        Controls.Add(statusStrip1);
        Controls.Add(cancelButton);
        Controls.Add(progressBar2);
        Controls.Add(label2);
        Controls.Add(progressBar1);
        Controls.Add(label1);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Icon = (Icon) resources.GetObject(StringDecoder.Decode(49311464));
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringDecoder.Decode(49302575);
        StartPosition = FormStartPosition.CenterParent;
        Text = StringDecoder.Decode(49302556);
        FormClosing += new FormClosingEventHandler(ProgressForm_FormClosing);
        Load += new EventHandler(ProgressForm_Load);
        Shown += new EventHandler(ProgressForm_Shown);
        statusStrip1.ResumeLayout(false);
        statusStrip1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
