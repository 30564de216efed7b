/*
 * A settings control where a drop-down picks a database kind (Sql, Access or MySql) and shows one
 * of three settings panels that all sit at the same spot. The selected kind drives everything:
 * which panel is visible, which panel ReadSettings and ApplySettings work with, and which
 * DatabaseProvider CreateProvider builds. The test button validates the active panel's input, then
 * runs a connection check, then a test open, each with a freshly built provider.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

internal sealed partial class DatabaseSettingsPanel : UserControl
{
	/// <summary>
	/// Items are added in the order Sql, Access, MySql. InitializeComponent has already wired
	/// SelectedIndexChanged, so setting SelectedIndex to 0 selects Sql and shows the SQL panel at
	/// once.
	/// </summary>
	public DatabaseSettingsPanel()
	{
		this.InitializeComponent();
		this.cbxDbAccessType.Items.Clear();
		this.cbxDbAccessType.DisplayMember = StringDecoder.Decode(49308498);
		this.cbxDbAccessType.ValueMember = StringDecoder.Decode(49311186);
		this.cbxDbAccessType.Items.Add(new DatabaseSettingsPanel.ProviderItem(DatabaseKind.Sql, StringDecoder.Decode(49308511)));
		this.cbxDbAccessType.Items.Add(new DatabaseSettingsPanel.ProviderItem(DatabaseKind.Access, StringDecoder.Decode(49308468)));
		this.cbxDbAccessType.Items.Add(new DatabaseSettingsPanel.ProviderItem(DatabaseKind.MySql, StringDecoder.Decode(49308461)));
		this.cbxDbAccessType.SelectedIndex = 0;
	}

	/// <summary>
	/// Assumes an item is selected; with none, the cast yields null and the call on it throws. The
	/// constructor's initial selection keeps this true.
	/// </summary>
	public DatabaseKind SelectedKind()
	{
		return ((DatabaseSettingsPanel.ProviderItem)this.cbxDbAccessType.SelectedItem).GetValue();
	}

	private void cbxDbAccessType_SelectedIndexChanged(object sender, EventArgs e)
	{
		this.UpdatePanelVisibility();
	}

	/// <summary>
	/// Exactly one panel ends up visible. The same kind-to-panel mapping lives here, in
	/// GetActivePanel and in CreateProvider, so a new kind needs all three switches and a new combo
	/// item.
	/// </summary>
	private void UpdatePanelVisibility()
	{
		bool accessVisible = false;
		bool mySqlVisible = false;
		bool sqlVisible = false;
		switch (this.SelectedKind())
		{
		case DatabaseKind.Sql:
			sqlVisible = true;
			break;
		case DatabaseKind.Access:
			accessVisible = true;
			break;
		case DatabaseKind.MySql:
			mySqlVisible = true;
			break;
		default:
			throw new Exception(StringDecoder.Decode(49308441));
		}
		this.access1.Visible = accessVisible;
		this.mysqlcontrol1.Visible = mySqlVisible;
		this.sqlcontrol1.Visible = sqlVisible;
	}

	private SettingsPanel GetActivePanel()
	{
		switch (this.SelectedKind())
		{
		case DatabaseKind.Sql:
			return this.sqlcontrol1;
		case DatabaseKind.Access:
			return this.access1;
		case DatabaseKind.MySql:
			return this.mysqlcontrol1;
		default:
			throw new Exception(StringDecoder.Decode(49308441));
		}
	}

	/// <summary>
	/// Builds a new provider on each call and hands it the active panel's parameters through
	/// ReadSettings.
	/// </summary>
	public DatabaseProvider CreateProvider()
	{
		DatabaseKind kind = this.SelectedKind();
		DatabaseProvider provider;
		switch (kind)
		{
		case DatabaseKind.Sql:
			provider = new SqlProvider();
			break;
		case DatabaseKind.Access:
			provider = new AccessProvider();
			break;
		case DatabaseKind.MySql:
			provider = new MySqlProvider();
			break;
		default:
			throw new Exception(StringDecoder.Decode(49308441));
		}
		provider.SetOptions(this.ReadSettings().Parameters);
		return provider;
	}

	/// <summary>
	/// Server, user name and database are copied into typed fields only when the panel's parameters
	/// hold those keys. The access type comes from the active panel itself, not from the drop-down.
	/// </summary>
	public ConnectionSettings ReadSettings()
	{
		ConnectionSettings settings = new ConnectionSettings();
		settings.Parameters = this.GetActivePanel().GetParameters();
		if (settings.Parameters.ContainsKey(ConnectionSettings.ServerKey))
		{
			settings.SetServer(settings.Parameters[ConnectionSettings.ServerKey]);
		}
		if (settings.Parameters.ContainsKey(ConnectionSettings.UserNameKey))
		{
			settings.SetUserName(settings.Parameters[ConnectionSettings.UserNameKey]);
		}
		if (settings.Parameters.ContainsKey(ConnectionSettings.DatabaseKey))
		{
			settings.SetDatabaseName(settings.Parameters[ConnectionSettings.DatabaseKey]);
		}
		settings.SetAccessType(this.GetActivePanel().GetAccessType());
		return settings;
	}

	/// <summary>
	/// The drop-down is set first so that the SelectedIndexChanged handler swaps the visible panel
	/// and GetActivePanel returns the panel for this access type. If no item matches, the current
	/// selection stays and that panel receives the parameters.
	/// </summary>
	public void ApplySettings(ConnectionSettings inputData)
	{
		foreach (DatabaseSettingsPanel.ProviderItem item in this.cbxDbAccessType.Items)
		{
			if (item.GetValue() == inputData.GetAccessType())
			{
				this.cbxDbAccessType.SelectedItem = item;
				break;
			}
		}
		this.GetActivePanel().SetParameters(inputData.Parameters);
	}

	private void DatabaseSettingsPanel_Load(object sender, EventArgs e)
	{
		this.UpdatePanelVisibility();
	}

	private void dbAccessPanel_Enter(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Validation messages are shown one per line in a warning box, and the test stops there. Only
	/// a passing CheckConnection leads on to TestConnection.
	/// </summary>
	private void btnTest_Click(object sender, EventArgs e)
	{
		List<string> reference = new List<string>();
		if (!this.GetActivePanel().ValidateInput(ref reference))
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			foreach (string value in reference)
			{
				stringBuilder.AppendLine(StringDecoder.Decode(49308376) + value);
			}
			MessageBox.Show(stringBuilder.ToString(), StringDecoder.Decode(49308357), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		if (this.CheckConnection())
		{
			this.TestConnection();
		}
	}

	/// <summary>
	/// TryOpen fills value with the failure text, which is formatted into the warning message.
	/// </summary>
	private void TestConnection()
	{
		string value = string.Empty;
		if (this.CreateProvider().TryOpen(ref value))
		{
			MessageBox.Show(StringDecoder.Decode(49308350), StringDecoder.Decode(49308289), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}
		MessageBox.Show(string.Format(StringDecoder.Decode(49308283), value), StringDecoder.Decode(49308289), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
	}

	private bool CheckConnection()
	{
		return this.CreateProvider().CanConnect(true);
	}

	private void sqlcontrol1_Load(object sender, EventArgs e)
	{
	}

	private void access1_Load(object sender, EventArgs e)
	{
	}

	private void mysqlcontrol1_Load(object sender, EventArgs e)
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

	private void InitializeComponent()
	{
		this.cbxDbAccessType = new ComboBox();
		this.label1 = new Label();
		this.dbAccessPanel = new GroupBox();
		this.btnTest = new Button();
		this.access1 = new AccessSettingsPanel();
		this.mysqlcontrol1 = new MySqlSettingsPanel();
		this.sqlcontrol1 = new SqlSettingsPanel();
		this.dbAccessPanel.SuspendLayout();
		base.SuspendLayout();
		this.cbxDbAccessType.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.cbxDbAccessType.DropDownStyle = ComboBoxStyle.DropDownList;
		this.cbxDbAccessType.FormattingEnabled = true;
		this.cbxDbAccessType.Location = new System.Drawing.Point(6, 16);
		this.cbxDbAccessType.Name = StringDecoder.Decode(49308251);
		this.cbxDbAccessType.Size = new System.Drawing.Size(819, 21);
		this.cbxDbAccessType.TabIndex = 0;
		this.cbxDbAccessType.SelectedIndexChanged += new EventHandler(this.cbxDbAccessType_SelectedIndexChanged);
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(3, 0);
		this.label1.Name = StringDecoder.Decode(49311607);
		this.label1.Size = new System.Drawing.Size(91, 13);
		this.label1.TabIndex = 1;
		this.label1.Text = StringDecoder.Decode(49308238);
		this.dbAccessPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		this.dbAccessPanel.Controls.Add(this.access1);
		this.dbAccessPanel.Controls.Add(this.mysqlcontrol1);
		this.dbAccessPanel.Controls.Add(this.sqlcontrol1);
		this.dbAccessPanel.Location = new System.Drawing.Point(6, 42);
		this.dbAccessPanel.Name = StringDecoder.Decode(49308199);
		this.dbAccessPanel.Padding = new Padding(9, 8, 9, 8);
		this.dbAccessPanel.Size = new System.Drawing.Size(819, 302);
		this.dbAccessPanel.TabIndex = 2;
		this.dbAccessPanel.TabStop = false;
		this.dbAccessPanel.Text = StringDecoder.Decode(49308183);
		this.dbAccessPanel.Enter += new EventHandler(this.dbAccessPanel_Enter);
		this.btnTest.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
		this.btnTest.Location = new System.Drawing.Point(687, 350);
		this.btnTest.Name = StringDecoder.Decode(49308161);
		this.btnTest.Size = new System.Drawing.Size(138, 22);
		this.btnTest.TabIndex = 3;
		this.btnTest.Text = StringDecoder.Decode(49315315);
		this.btnTest.UseVisualStyleBackColor = true;
		this.btnTest.Click += new EventHandler(this.btnTest_Click);
		this.access1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.access1.Location = new System.Drawing.Point(13, 25);
		this.access1.Margin = new Padding(4);
		this.access1.Name = StringDecoder.Decode(49315301);
		this.access1.Size = new System.Drawing.Size(793, 67);
		this.access1.TabIndex = 3;
		this.access1.Load += new EventHandler(this.access1_Load);
		this.mysqlcontrol1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.mysqlcontrol1.SetDatabase(string.Empty);
		this.mysqlcontrol1.Location = new System.Drawing.Point(13, 25);
		this.mysqlcontrol1.Margin = new Padding(4);
		this.mysqlcontrol1.Name = StringDecoder.Decode(49315271);
		this.mysqlcontrol1.SetPassword(string.Empty);
		this.mysqlcontrol1.SetPort(string.Empty);
		this.mysqlcontrol1.SetServer(string.Empty);
		this.mysqlcontrol1.Size = new System.Drawing.Size(793, 166);
		this.mysqlcontrol1.TabIndex = 4;
		this.mysqlcontrol1.SetUserName(string.Empty);
		this.mysqlcontrol1.Load += new EventHandler(this.mysqlcontrol1_Load);
		this.sqlcontrol1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.sqlcontrol1.SetAuthenticationType(SqlSettingsPanel.SqlLoginType.UserID);
		this.sqlcontrol1.AutoValidate = AutoValidate.Disable;
		this.sqlcontrol1.BackColor = System.Drawing.SystemColors.Control;
		this.sqlcontrol1.CausesValidation = false;
		this.sqlcontrol1.SetDatabase(string.Empty);
		this.sqlcontrol1.Location = new System.Drawing.Point(13, 25);
		this.sqlcontrol1.Margin = new Padding(4);
		this.sqlcontrol1.Name = StringDecoder.Decode(49315234);
		this.sqlcontrol1.SetPassword(string.Empty);
		this.sqlcontrol1.SetServer(string.Empty);
		this.sqlcontrol1.Size = new System.Drawing.Size(793, 254);
		this.sqlcontrol1.TabIndex = 5;
		this.sqlcontrol1.SetUserName(string.Empty);
		this.sqlcontrol1.Load += new EventHandler(this.sqlcontrol1_Load);
		this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(this.btnTest);
		base.Controls.Add(this.dbAccessPanel);
		base.Controls.Add(this.label1);
		base.Controls.Add(this.cbxDbAccessType);
		base.Name = StringDecoder.Decode(49315231);
		base.Size = new System.Drawing.Size(829, 375);
		base.Load += new EventHandler(this.DatabaseSettingsPanel_Load);
		this.dbAccessPanel.ResumeLayout(false);
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	/// <summary>
	/// InitializeComponent never assigns it, so it stays null and Dispose skips it.
	/// </summary>
	private System.ComponentModel.IContainer components;

	private ComboBox cbxDbAccessType;

	private Label label1;

	private GroupBox dbAccessPanel;

	private MySqlSettingsPanel mysqlcontrol1;

	private AccessSettingsPanel access1;

	private SqlSettingsPanel sqlcontrol1;

	private Button btnTest;

	public sealed partial class ProviderItem
	{
		public ProviderItem(DatabaseKind value, string title)
		{
			this.SetValue(value);
			this.SetTitle(title);
		}

		public override string ToString()
		{
			return this.GetTitle();
		}

		public DatabaseKind GetValue()
		{
			return this.value;
		}

		public void SetValue(DatabaseKind value)
		{
			this.value = value;
		}

		public string GetTitle()
		{
			return this.title;
		}

		public void SetTitle(string value)
		{
			this.title = value;
		}

		private DatabaseKind value;

		private string title;
	}
}
