/*
 * A control that shows two texts one above the other in a horizontal split, with the original in
 * the top preview control and the new text in the bottom one. OriginalText and NewText read and
 * write those controls' DocumentText directly, and nothing is cached here. The title, subtitle and
 * caption values and their visibility flags are only kept in fields; this class does not lay them
 * out.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public sealed class TextDiffPanel : UserControl
{
	public TextDiffPanel()
	{
		this.InitializeComponent();
	}

	public string GetTitle()
	{
		return this.title;
	}

	public void SetTitle(string value)
	{
		this.title = value;
	}

	public string GetSubtitle()
	{
		return this.subtitle;
	}

	public void SetSubtitle(string value)
	{
		this.subtitle = value;
	}

	public string GetCaption()
	{
		return this.caption;
	}

	public void SetCaption(string value)
	{
		this.caption = value;
	}

	public bool GetTitleVisible()
	{
		return this.titleVisible;
	}

	public void SetTitleVisible(bool value)
	{
		this.titleVisible = value;
	}

	public bool GetSubtitleVisible()
	{
		return this.subtitleVisible;
	}

	public void SetSubtitleVisible(bool value)
	{
		this.subtitleVisible = value;
	}

	public bool GetCaptionVisible()
	{
		return this.captionVisible;
	}

	public void SetCaptionVisible(bool value)
	{
		this.captionVisible = value;
	}

	private void newScriptTextBox_Load(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Category and Description place this property under Data in the designer's property grid.
	/// </summary>
	[Category("Data")]
	[Description("Original text")]
	public string OriginalText
	{
		get
		{
			return this.originalScriptTextBox.DocumentText;
		}
		set
		{
			this.originalScriptTextBox.DocumentText = value;
		}
	}

	[Category("Data")]
	[Description("New text")]
	public string NewText
	{
		get
		{
			return this.newScriptTextBox.DocumentText;
		}
		set
		{
			this.newScriptTextBox.DocumentText = value;
		}
	}

	public void Reset()
	{
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The control is 596 pixels high, the splitter sits at 278 and is 10 pixels wide, so the lower
	/// panel gets 596 - 278 - 10 = 308 pixels, which is the height given to newScriptTextBox.
	/// </summary>
	private void InitializeComponent()
	{
		this.splitContainer1 = new SplitContainer();
		this.originalScriptTextBox = new PreviewBrowserControl();
		this.newScriptTextBox = new PreviewBrowserControl();
		((ISupportInitialize)this.splitContainer1).BeginInit();
		this.splitContainer1.Panel1.SuspendLayout();
		this.splitContainer1.Panel2.SuspendLayout();
		this.splitContainer1.SuspendLayout();
		base.SuspendLayout();
		this.splitContainer1.Dock = DockStyle.Fill;
		this.splitContainer1.Location = new System.Drawing.Point(0, 0);
		this.splitContainer1.Margin = new Padding(8, 7, 8, 7);
		this.splitContainer1.Name = StringDecoder.Decode(49314809);
		this.splitContainer1.Orientation = Orientation.Horizontal;
		this.splitContainer1.Panel1.Controls.Add(this.originalScriptTextBox);
		this.splitContainer1.Panel2.Controls.Add(this.newScriptTextBox);
		this.splitContainer1.Size = new System.Drawing.Size(1333, 596);
		this.splitContainer1.SplitterDistance = 278;
		this.splitContainer1.SplitterWidth = 10;
		this.splitContainer1.TabIndex = 0;
		this.originalScriptTextBox.DocumentText = string.Empty;
		this.originalScriptTextBox.Dock = DockStyle.Fill;
		this.originalScriptTextBox.LabelText = StringDecoder.Decode(49314771);
		this.originalScriptTextBox.Location = new System.Drawing.Point(0, 0);
		this.originalScriptTextBox.Margin = new Padding(21, 17, 21, 17);
		this.originalScriptTextBox.Name = StringDecoder.Decode(49314780);
		this.originalScriptTextBox.Size = new System.Drawing.Size(1333, 278);
		this.originalScriptTextBox.TabIndex = 0;
		this.newScriptTextBox.DocumentText = string.Empty;
		this.newScriptTextBox.Dock = DockStyle.Fill;
		this.newScriptTextBox.LabelText = StringDecoder.Decode(49314737);
		this.newScriptTextBox.Location = new System.Drawing.Point(0, 0);
		this.newScriptTextBox.Margin = new Padding(21, 17, 21, 17);
		this.newScriptTextBox.Name = StringDecoder.Decode(49314751);
		this.newScriptTextBox.Size = new System.Drawing.Size(1333, 308);
		this.newScriptTextBox.TabIndex = 0;
		this.newScriptTextBox.Load += new EventHandler(this.newScriptTextBox_Load);
		this.AutoScaleMode = AutoScaleMode.Inherit;
		base.Controls.Add(this.splitContainer1);
		this.Margin = new Padding(8, 7, 8, 7);
		base.Name = StringDecoder.Decode(49314729);
		base.Size = new System.Drawing.Size(1333, 596);
		this.splitContainer1.Panel1.ResumeLayout(false);
		this.splitContainer1.Panel2.ResumeLayout(false);
		((ISupportInitialize)this.splitContainer1).EndInit();
		this.splitContainer1.ResumeLayout(false);
		base.ResumeLayout(false);
	}

	private string title;

	private string subtitle;

	private string caption;

	private bool titleVisible;

	private bool subtitleVisible;

	private bool captionVisible;

	private IContainer components;

	private SplitContainer splitContainer1;

	private PreviewBrowserControl originalScriptTextBox;

	private PreviewBrowserControl newScriptTextBox;
}
