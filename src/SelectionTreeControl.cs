/*
 * Shows the catalog as a checkbox tree and turns its check marks into a
 * SearchConfig.TableCollection. PopulateTreeWithSelection adds database nodes only when there is
 * more than one database, then table nodes and their searchable column nodes. Schemas get no nodes
 * of their own. Each node's Name is its NodeKey string, and its check comes from a matching config
 * entry. GetCheckedState walks the tree parents-first and parses each Name back with
 * NodeKey.Parse. The populating flag stops AfterCheck from spreading checks while the tree is
 * being filled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

public sealed class SelectionTreeControl : UserControl
{
    /// <summary>
    /// True when the catalog has more than one database; database nodes exist only then.
    /// </summary>
    private bool showGroups;
    /// <summary>
    /// True when more than one schema across the catalog holds items; in that case the table text
    /// includes the schema.
    /// </summary>
    private bool showFullNames;
    private bool isFlat;
    /// <summary>
    /// Set for the whole fill, so restored checks do not trigger the parent updates in AfterCheck.
    /// </summary>
    private bool populating;

    private IContainer components;
    private TreeView treeView1;
    private Label label1;
    private Button checkAllButton;
    private Button checkNoneButton;
    private Button expandAllButton;
    private Button collapseAllButton;
    private Label label2;

    public SelectionTreeControl()
    {
        InitializeComponent();
    }

    public bool GetShowGroups() { return showGroups; }
    private void SetShowGroups(bool value) { showGroups = value; }

    public bool GetShowFullNames() { return showFullNames; }
    private void SetShowFullNames(bool value) { showFullNames = value; }

    public bool GetIsFlat() { return isFlat; }
    private void SetIsFlat(bool value) { isFlat = value; }

    private void SelectionTreeControl_Load(object sender, EventArgs e)
    {
    }

    private string GetItemText(ColumnIndex c)
    {
        string name = string.Empty;
        // With full names on, the text places the schema's raw name around the table's, using
        // fixed StringDecoder pieces.
        if (GetShowFullNames())
            name = StringDecoder.Decode(49302476) + c.GetSchema().GetRawName() + StringDecoder.Decode(49302452) + c.GetRawName() + StringDecoder.Decode(49302434);
        else
            name = c.GetRawName();
        return name;
    }

    private string JoinKey(string q, string p)
    {
        // Each part goes through two replacements, and the parts are then joined by a separator.
        // SplitKey undoes the replacements in reverse order.
        return q.Replace(StringDecoder.Decode(49314050), StringDecoder.Decode(49302442)).Replace(StringDecoder.Decode(49302417), StringDecoder.Decode(49302425)) + StringDecoder.Decode(49302417) + p.Replace(StringDecoder.Decode(49314050), StringDecoder.Decode(49302442)).Replace(StringDecoder.Decode(49302417), StringDecoder.Decode(49302425));
    }

    /// <summary>
    /// Splits at the first comma that is not preceded by a backslash, because a backslash skips the
    /// next character. For example, "a\,b,c" stops at index 4, giving p "a\,b" and c "c" before the
    /// replacements are undone.
    /// </summary>
    private void SplitKey(string n, out string p, out string c)
    {
        p = string.Empty;
        c = string.Empty;
        int idx = 0;
        while (idx < n.Length)
        {
            if (n[idx] == '\\')
                idx++;
            else if (n[idx] == ',')
                break;
            idx++;
        }
        // Without a comma, idx ends at Length and p takes the whole string. A trailing backslash
        // leaves idx at Length+1, so p stays empty.
        if (idx <= n.Length)
            p = n.Substring(0, idx);
        if (idx+1 < n.Length)
            c = n.Substring(idx + 1);
        p = p.Replace(StringDecoder.Decode(49302425), StringDecoder.Decode(49302417)).Replace(StringDecoder.Decode(49302442), StringDecoder.Decode(49314050));
        c = c.Replace(StringDecoder.Decode(49302425), StringDecoder.Decode(49302417)).Replace(StringDecoder.Decode(49302442), StringDecoder.Decode(49314050));
    }

    public void PopulateTree(ItemDictionary catalog)
    {
        PopulateTreeWithSelection(catalog, new SearchConfig());
    }

    public void PopulateTreeWithSelection(ItemDictionary catalog, SearchConfig config)
    {
        populating = true;
        SetIsFlat(true);

        treeView1.Nodes.Clear();

        SetShowGroups(catalog.Values.Count() > 1);
        // Counts the schemas, across all databases, that hold at least one item; two or more turn
        // full names on.
        SetShowFullNames((from z in catalog.Values
                          from y in z.GetSchemaMap().Values
                          where y.GetItems().Count > 0
                          select y).Count() > 1);

        // Tables attach to this collection. It is the root when there are no database nodes, and
        // otherwise the current database node's children.
        var nodes = treeView1.Nodes;
        foreach (var db in catalog.Values.OrderBy(z => z.GetRawName()))
        {
            TreeNode dbNode = null;
            // Matched by database name. When this is null, nothing under this database gets a
            // restored check.
            var qdb = config.GetTables().Values.Where(y => y.GetName() == db.GetNodeKey().GetDatabase()).FirstOrDefault();
            if (GetShowGroups())
            {
                dbNode = treeView1.Nodes.Add(db.GetNodeKey().ToString(), db.GetRawName());
                dbNode.Tag = StringDecoder.Decode(49314847);
                nodes = dbNode.Nodes;

                if (qdb != null)
                    dbNode.Checked = qdb.IsEnabled();
            }

            // Schemas get no node; their tables go straight into nodes, in raw-name order.
            foreach (var sch in from z in db.GetSchemaMap().Values orderby z.GetRawName() select z)
            {
                var qsch = qdb == null ? null
                    : qdb.GetColumns().Values.Where(y => y.GetName() == sch.GetNodeKey().GetSchema()).FirstOrDefault();

                var q = from x in sch.GetItems().Values orderby x.GetRawName() select x;
                foreach (var tbl in q)
                {
                    // Tables with no searchable field are left out of the tree entirely.
                    if (tbl.fieldMap.Values.Where(z => z.IsSearchable()).Count() == 0)
                        continue;
                    var tblNode = nodes.Add(tbl.GetNodeKey().ToString(), GetItemText(tbl));
                    tblNode.Tag = StringDecoder.Decode(49309614);

                    // A table for which FindOrBuildRowKey returns null is still listed, only
                    // grayed.
                    if (tbl.FindOrBuildRowKey() == null)
                        tblNode.ForeColor = Color.Gray;

                    SearchConfig.SearchTarget qtbl = null;
                    if (qsch != null)
                    {
                        qtbl = qsch.GetTargets().Values.Where(y => y.GetName() == tbl.GetNodeKey().GetTable()).FirstOrDefault();
                        if (qtbl != null)
                            tblNode.Checked = qtbl.IsEnabled();
                    }

                    foreach (var fld in from z in tbl.fieldMap.Values where z.IsSearchable() orderby z.GetRawName() select z)
                    {
                        var fldNode = tblNode.Nodes.Add(fld.GetNodeKey().ToString(), fld.GetRawName());
                        fldNode.Tag = StringDecoder.Decode(49315828);

                        if (qtbl != null)
                        {
                            var qfld = qtbl.GetValues().Values.Where(z => z.GetName() == fld.GetNodeKey().GetColumn()).FirstOrDefault();
                            if (qfld != null)
                                fldNode.Checked = qfld.IsEnabled();
                        }
                    }
                }
            }
        }

        populating = false;

    }

    /// <summary>
    /// Makes sure the rule path for node.Name exists in g, creating any missing levels. It then
    /// sets Enabled from node.Checked on the level that matches the key's depth. The database and
    /// schema levels may have no node of their own, so a new database rule is enabled when groups
    /// are hidden, and a new schema rule is enabled when full names are off.
    /// </summary>
    private void CollectNode(TreeNode node, ref SearchConfig.TableCollection g)
    {
        var n1 = NodeKey.Parse(node.Name);

        if (n1.GetDatabase() == null)
            return;

        SearchConfig.TableRule c1 = null;
        if (g.ContainsKey(n1.GetDatabase()))
            c1 = g[n1.GetDatabase()];
        else
        {
            c1 = new SearchConfig.TableRule(n1.GetDatabase());
            g.Add(c1.GetName(), c1);
            if (!GetShowGroups())
                c1.SetEnabled(true);
        }

        if (n1.GetSchema() != null)
        {
            SearchConfig.ColumnRule e1 = null;
            if (c1.GetColumns().ContainsKey(n1.GetSchema()))
                e1 = c1.GetColumns()[n1.GetSchema()];
            else
            {
                e1 = new SearchConfig.ColumnRule(n1.GetSchema());
                c1.GetColumns().Add(e1.GetName(), e1);
                if (!GetShowFullNames())
                    e1.SetEnabled(true);
            }

            if (n1.GetTable() != null)
            {
                SearchConfig.SearchTarget f1 = null;
                if (e1.GetTargets().ContainsKey(n1.GetTable()))
                    f1 = e1.GetTargets()[n1.GetTable()];
                else
                {
                    f1 = new SearchConfig.SearchTarget(n1.GetTable());
                    e1.GetTargets().Add(f1.GetName(), f1);
                }

                if (n1.GetColumn() != null)
                {
                    SearchConfig.ValueItem f2 = null;
                    if (f1.GetValues().ContainsKey(n1.GetColumn()))
                        f2 = f1.GetValues()[n1.GetColumn()];
                    else
                    {
                        f2 = new SearchConfig.ValueItem(n1.GetColumn());
                        f1.GetValues().Add(f2.GetName(), f2);
                    }
                    f2.SetEnabled(node.Checked);
                }
                else
                    f1.SetEnabled(node.Checked);
            }
            else
                e1.SetEnabled(node.Checked);
        }
        else
            c1.SetEnabled(node.Checked);
    }

    private void CollectNodes(TreeNodeCollection nodes, ref SearchConfig.TableCollection g)
    {
        // Parents are visited before their children, so a table's SearchTarget gets its Enabled
        // from its own node before column entries are added under it.
        foreach (TreeNode node in nodes)
        {
            CollectNode(node, ref g);
            CollectNodes(node.Nodes, ref g);
        }
    }

    /// <summary>
    /// Unchecked nodes still produce entries, with Enabled false.
    /// </summary>
    public SearchConfig.TableCollection GetCheckedState()
    {
        SearchConfig.TableCollection q = new SearchConfig.TableCollection();
        CollectNodes(treeView1.Nodes, ref q);
        return q;
    }

    private void checkAllButton_Click(object sender, EventArgs e)
    {
        SetChecked(treeView1.Nodes, true);
    }

    /// <summary>
    /// Each assignment here raises AfterCheck, so the ancestor updates also run for every node.
    /// </summary>
    private void SetChecked(TreeNodeCollection nodes, bool value)
    {
        foreach (TreeNode node in nodes)
        {
            node.Checked = value;
            SetChecked(node.Nodes, value);
        }
    }

    private void checkNoneButton_Click(object sender, EventArgs e)
    {
        SetChecked(treeView1.Nodes, false);
    }

    private void expandAllButton_Click(object sender, EventArgs e)
    {
        treeView1.ExpandAll();
    }

    private void collapseAllButton_Click(object sender, EventArgs e)
    {
        treeView1.CollapseAll();
    }

    private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
    {
        if (populating)
            return;

        // Only ancestors change; checking or unchecking a node never touches its children or its
        // siblings.
        bool b = e.Node.Checked;

        // Checka föräldrar om checkad
        var g = e.Node.Parent;
        if (b)
            while (g != null)
            {
                g.Checked = true;
                g = g.Parent;
            }
        else
        {

            // Avchecka förälder om ingen annan child är checkad
            while (g != null)
            {
                // Example: a table has columns A and B, and only A is checked. Unchecking A leaves
                // no checked children, so the table is unchecked, and the same test then runs for
                // the database node.
                int checkedChilds = 0;
                foreach (TreeNode tn in g.Nodes)
                    if (tn.Checked)
                        checkedChilds++;
                if (checkedChilds == 0)
                    g.Checked = false;
                g = g.Parent;
            }
        }

    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. CheckBoxes must stay on for the Checked states this control reads and
    /// writes, and AfterCheck is wired here.
    /// </summary>
    private void InitializeComponent()
    {
        treeView1 = new TreeView();
        label1 = new Label();
        checkAllButton = new Button();
        checkNoneButton = new Button();
        expandAllButton = new Button();
        collapseAllButton = new Button();
        label2 = new Label();
        SuspendLayout();
        // 
        // treeView1
        // 
        treeView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        treeView1.CheckBoxes = true;
        treeView1.Location = new Point(0, 16);
        treeView1.Name = StringDecoder.Decode(49302400);
        treeView1.Size = new Size(458, 219);
        treeView1.TabIndex = 1;
        treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new Point(-3, 0);
        label1.Name = StringDecoder.Decode(49302385);
        label1.Size = new Size(93, 13);
        label1.TabIndex = 0;
        label1.Text = StringDecoder.Decode(49302369);
        // 
        // checkAllButton
        // 
        checkAllButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        checkAllButton.Location = new Point(464, 95);
        checkAllButton.Name = StringDecoder.Decode(49302360);
        checkAllButton.Size = new Size(75, 23);
        checkAllButton.TabIndex = 4;
        checkAllButton.Text = StringDecoder.Decode(49302349);
        checkAllButton.UseVisualStyleBackColor = true;
        checkAllButton.Click += new EventHandler(checkAllButton_Click);
        // 
        // checkNoneButton
        // 
        checkNoneButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        checkNoneButton.Location = new Point(464, 124);
        checkNoneButton.Name = StringDecoder.Decode(49302307);
        checkNoneButton.Size = new Size(75, 23);
        checkNoneButton.TabIndex = 5;
        checkNoneButton.Text = StringDecoder.Decode(49302295);
        checkNoneButton.UseVisualStyleBackColor = true;
        checkNoneButton.Click += new EventHandler(checkNoneButton_Click);
        // 
        // expandAllButton
        // 
        expandAllButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        expandAllButton.Location = new Point(464, 16);
        expandAllButton.Name = StringDecoder.Decode(49302277);
        expandAllButton.Size = new Size(75, 23);
        expandAllButton.TabIndex = 2;
        expandAllButton.Text = StringDecoder.Decode(49302261);
        expandAllButton.UseVisualStyleBackColor = true;
        expandAllButton.Click += new EventHandler(expandAllButton_Click);
        // 
        // collapseAllButton
        // 
        collapseAllButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        collapseAllButton.Location = new Point(464, 45);
        collapseAllButton.Name = StringDecoder.Decode(49302244);
        collapseAllButton.Size = new Size(75, 23);
        collapseAllButton.TabIndex = 3;
        collapseAllButton.Text = StringDecoder.Decode(49302234);
        collapseAllButton.UseVisualStyleBackColor = true;
        collapseAllButton.Click += new EventHandler(collapseAllButton_Click);
        // 
        // label2
        // 
        label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        label2.AutoSize = true;
        label2.Font = new Font(StringDecoder.Decode(49311504), 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
        label2.ForeColor = SystemColors.ControlDarkDark;
        label2.Location = new Point(3, 238);
        label2.Name = StringDecoder.Decode(49302223);
        label2.Size = new Size(351, 13);
        label2.TabIndex = 6;
        label2.Text = StringDecoder.Decode(49302205);
        // 
        // SelectionTreeControl
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(label2);
        Controls.Add(collapseAllButton);
        Controls.Add(expandAllButton);
        Controls.Add(checkNoneButton);
        Controls.Add(checkAllButton);
        Controls.Add(label1);
        Controls.Add(treeView1);
        Name = StringDecoder.Decode(49302127);
        Size = new Size(539, 257);
        Load += new EventHandler(SelectionTreeControl_Load);
        ResumeLayout(false);
        PerformLayout();
    }
}
