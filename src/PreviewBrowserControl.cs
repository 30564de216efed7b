/*
 * A WinForms user control that shows a caption label above an embedded WebBrowser, which renders
 * the HTML given through DocumentText. Each set of DocumentText first asks urlmon to turn off
 * navigation sounds for the process, then hands the HTML to the browser. InitializeComponent
 * builds both child controls and their layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public sealed class PreviewBrowserControl : UserControl
{
    /// <summary>
    /// Feature index and scope flag passed together to CoInternetSetFeatureEnabled.
    /// </summary>
    private const int FeatureDisableNavigationSounds = 21;
    private const int SetFeatureOnProcess = 2;

    private IContainer components;
    private Label label;
    private WebBrowser webBrowser;

    /// <summary>
    /// UnmanagedType.Error returns the HRESULT as an int instead of throwing.
    /// </summary>
    [DllImport("urlmon.dll", EntryPoint = "CoInternetSetFeatureEnabled")]
    [return: MarshalAs(UnmanagedType.Error)]
    private static extern int CoInternetSetFeatureEnabled(int featureEntry, [MarshalAs(UnmanagedType.U4)] int flags, bool enable);

    public PreviewBrowserControl()
    {
        InitializeComponent();
    }

    private static void DisableNavigationSounds()
    {
        CoInternetSetFeatureEnabled(FeatureDisableNavigationSounds, SetFeatureOnProcess, true);
    }

    private void PreviewBrowserControl_Load(object sender, EventArgs e)
    {
    }

    [Category("Data")]
    [Description("Test text displayed above the textbox")]
    public string LabelText
    {
        get
        {
            return label.Text;
        }
        set
        {
            label.Text = value;
        }
    }

    [Category("Data")]
    [Description("Test text displayed in the textbox")]
    public string DocumentText
    {
        get
        {
            return webBrowser.DocumentText;
        }
        set
        {
            // This runs before the assignment, so the navigation that the assignment starts is
            // already silent.
            DisableNavigationSounds();
            webBrowser.DocumentText = value;
        }
    }

    private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
    }

    protected override void Dispose(bool disposing)
    {
        // The components container is released only on an explicit dispose, and only if one
        // exists.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        label = new Label();
        webBrowser = new WebBrowser();
        this.SuspendLayout();
        // 
        // label
        // 
        label.AutoSize = true;
        label.Location = new Point(8, 0);
        label.Margin = new Padding(8, 0, 8, 0);
        label.Name = StringDecoder.Decode(49314719);
        label.Size = new Size(70, 32);
        label.TabIndex = 0;
        label.Text = StringDecoder.Decode(49314697);
        // 
        // webBrowser
        // 
        webBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        webBrowser.Location = new Point(8, 38);
        webBrowser.Margin = new Padding(8, 7, 8, 7);
        webBrowser.MinimumSize = new Size(53, 48);
        webBrowser.Name = StringDecoder.Decode(49314678);
        webBrowser.Size = new Size(1275, 250);
        webBrowser.TabIndex = 1;
        webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
        // 
        // PreviewBrowserControl
        // 
        this.AutoScaleMode = AutoScaleMode.Inherit;
        this.Controls.Add(webBrowser);
        this.Controls.Add(label);
        this.Margin = new Padding(8, 7, 8, 7);
        this.Name = StringDecoder.Decode(49314661);
        this.Size = new Size(1291, 296);
        this.Load += new EventHandler(this.PreviewBrowserControl_Load);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
