/*
 * Checks how SelectionTreeControl turns an ItemDictionary catalog into a checkable TreeView and
 * back into SearchConfig rules. It does so by inspecting the control's single TreeView child. With
 * one database the tables sit at the root, two databases add a database level, and checking a
 * column is expected to carry up to its parents. A saved selection is fed to a second control to
 * see it restored. Separate tests cover NodeKey string round trips and how a table's row key is
 * chosen.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class SelectionTreeTests
{
    /// <summary>
    /// A catalog of shop (schema "": customers with a primary key, notes with only a text column,
    /// log with no key) and, when asked, crm (schemas a and b).
    /// </summary>
    private static ItemDictionary Catalog(bool twoDatabases)
    {
        var catalog = new ItemDictionary();
        DatabaseProvider.AddColumn(catalog, "shop", "", "customers", "id", ColumnType.dbSignedInt4);
        DatabaseProvider.AddColumn(catalog, "shop", "", "customers", "name", ColumnType.dbVarChar);
        DatabaseProvider.AddKeyColumn(catalog, "shop", "", "customers", "PRIMARY", true, "id");
        DatabaseProvider.AddColumn(catalog, "shop", "", "notes", "body", ColumnType.dbText);
        // log has only a binary column, and the one-database test expects it to be left out of the
        // tree.
        DatabaseProvider.AddColumn(catalog, "shop", "", "log", "picture", ColumnType.dbLongBinary);
        if (twoDatabases)
        {
            // The comma in the table name and the backslash in the column name exercise escaping
            // in node keys, and later lookups use these raw names.
            DatabaseProvider.AddColumn(catalog, "crm", "a", "t,1", "c\\1", ColumnType.dbNVarChar);
            DatabaseProvider.AddColumn(catalog, "crm", "b", "t2", "c2", ColumnType.dbChar);
        }
        return catalog;
    }

    private static TreeView TreeOf(SelectionTreeControl control)
    {
        // Single throws unless the control holds exactly one TreeView child.
        return control.Controls.OfType<TreeView>().Single();
    }

    [Fact]
    public void OneDatabaseListsItsSearchableTablesAtTheRootAndGreysATableWithNoKey()
    {
        var control = new SelectionTreeControl();
        control.PopulateTree(Catalog(false));
        TreeView tree = TreeOf(control);
        Assert.Equal(new[] { "customers", "notes" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        // customers lists only name, so the integer id column is expected not to appear.
        Assert.Equal(new[] { "name" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.NotEqual(Color.Gray, tree.Nodes[0].ForeColor);
        Assert.Equal(Color.Gray, tree.Nodes[1].ForeColor);
    }

    [Fact]
    public void TwoDatabasesGetADatabaseLevelAndASavedSelectionComesBack()
    {
        var control = new SelectionTreeControl();
        control.PopulateTree(Catalog(true));
        TreeView tree = TreeOf(control);
        // crm comes first although shop was added first, so the roots are expected in name order.
        Assert.Equal(new[] { "crm", "shop" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.True(control.GetShowGroups() && control.GetShowFullNames());
        Assert.Equal(2, tree.Nodes[0].Nodes.Count);
        TreeNode column = tree.Nodes[0].Nodes[0].Nodes[0];
        Assert.Equal("c\\1", column.Text);

        // Checking this column is expected to check the enclosing nodes up to the database, and
        // clearing it at the end to clear them again.
        column.Checked = true;
        Assert.True(tree.Nodes[0].Nodes[0].Checked && tree.Nodes[0].Checked);
        var config = new SearchConfig();
        config.SetTables(control.GetCheckedState());
        SearchConfig.TableRule crm = config.GetTables()["crm"];
        Assert.True(crm.IsEnabled());
        Assert.False(config.GetTables()["shop"].IsEnabled());
        Assert.True(crm.GetColumns()["a"].GetTargets()["t,1"].GetValues()["c\\1"].IsEnabled());
        Assert.False(crm.GetColumns()["b"].GetTargets()["t2"].IsEnabled());

        var restored = new SelectionTreeControl();
        restored.PopulateTreeWithSelection(Catalog(true), config);
        TreeView restoredTree = TreeOf(restored);
        Assert.True(restoredTree.Nodes[0].Checked && restoredTree.Nodes[0].Nodes[0].Nodes[0].Checked);
        Assert.False(restoredTree.Nodes[0].Nodes[1].Checked || restoredTree.Nodes[1].Checked);

        column.Checked = false;
        Assert.False(tree.Nodes[0].Nodes[0].Checked || tree.Nodes[0].Checked);
    }

    [Fact]
    public void NodeKeyRoundTripsSeparatorsAndEscapes()
    {
        // The comma and the trailing backslash must survive ToString and Parse, and a null column
        // must come back as null.
        var key = NodeKey.Parse(new NodeKey("d,b", "s\\", "t", null).ToString());
        Assert.Equal("d,b", key.GetDatabase());
        Assert.Equal("s\\", key.GetSchema());
        Assert.Equal("t", key.GetTable());
        Assert.Null(key.GetColumn());
    }

    [Fact]
    public void FindOrBuildRowKeyTakesThePrimaryKeyThenAUniqueIndexThenAllComparableColumns()
    {
        ItemDictionary catalog = Catalog(false);
        ColumnIndex customers = catalog["shop"].GetSchemaMap()[""].GetItems()["customers"];
        // Same requires the existing primary key object itself. Without one, the key is built from
        // id and name. Once an index on name is added, that index is used instead. notes, whose
        // only column is text, gives null.
        Assert.Same(customers.GetPrimaryKey(), customers.FindOrBuildRowKey());

        customers.SetPrimaryKey(null);
        Assert.Equal(new[] { "id", "name" }, customers.FindOrBuildRowKey().GetColumns().Keys);

        DatabaseProvider.AddKeyColumn(catalog, "shop", "", "customers", "by_name", false, "name");
        Assert.Equal(new[] { "name" }, customers.FindOrBuildRowKey().GetColumns().Keys);

        Assert.Null(catalog["shop"].GetSchemaMap()[""].GetItems()["notes"].FindOrBuildRowKey());
    }
}
