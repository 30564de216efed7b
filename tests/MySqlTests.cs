/*
 * Tests the MySQL provider and the search run against a live database that TestDatabase creates
 * from setup SQL for each test. The catalog, a key-based write and a failed login are checked
 * directly. The run tests pick every column through the same selection tree the window uses, then
 * check counts, listed texts and the table contents. The last two tests show ProgressForm modally,
 * close its message boxes from a timer and note their text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class MySqlTests
{
    /// <summary>
    /// Matching oslo without case gives four customers values, two names and two notes, plus one
    /// notes body; code is a second unique key, and the notes table has no key.
    /// </summary>
    private const string Setup = "CREATE TABLE customers (id INT PRIMARY KEY, code CHAR(4) NOT NULL UNIQUE, name VARCHAR(50), born DATE, notes TEXT);"
        + " INSERT INTO customers VALUES (1, 'A1', 'Anna Oslo', '1990-01-02', 'lives in Oslo'), (2, 'B2', 'Bo Lind', NULL, NULL), (3, 'C3', 'oslo', NULL, 'Oslo, Oslo');"
        + " CREATE TABLE notes (body TEXT); INSERT INTO notes VALUES ('Oslo note'), ('other');";

    [Fact]
    public void TheCatalogHoldsTablesColumnsTypesAndKeys()
    {
        using (var db = new TestDatabase(Setup))
        {
            ItemDictionary catalog = db.Provider().ReadCatalog();
            Assert.Equal(new[] { db.Name }, catalog.Keys);
            // MySQL's tables sit under a schema named by the empty string.
            Dictionary<string, ColumnIndex> tables = catalog[db.Name].GetSchemaMap()[""].GetItems();
            Assert.Equal(new[] { "customers", "notes" }, tables.Keys.OrderBy(k => k));
            ColumnIndex customers = tables["customers"];
            // Each column maps to its own ColumnType: INT, CHAR, VARCHAR, DATE and TEXT, in column
            // order.
            Assert.Equal(new[] { ColumnType.dbSignedInt4, ColumnType.dbChar, ColumnType.dbVarChar, ColumnType.dbDateYYYYMMDD, ColumnType.dbText },
                new[] { "id", "code", "name", "born", "notes" }.Select(c => customers.fieldMap[c].GetColumnType()).ToArray());
            Assert.Equal(new[] { "id" }, customers.GetPrimaryKey().GetColumns().Keys);
            Assert.Equal(new[] { "code" }, customers.rowIndex["code"].GetColumns().Keys);
            // The notes table gets no row key, found or built, which is why Replace skips it
            // below.
            Assert.Null(tables["notes"].FindOrBuildRowKey());
        }
    }

    [Fact]
    public void AValueWrittenBackByItsKeyIsInTheTable()
    {
        using (var db = new TestDatabase(Setup))
        {
            MySqlProvider provider = db.Provider();
            ColumnIndex customers = provider.ReadCatalog()[db.Name].GetSchemaMap()[""].GetItems()["customers"];
            using (var connection = provider.Open())
            using (var transaction = connection.BeginTransaction())
            {
                // The key dictionary carries a NULL born value; the count check shows that the row
                // was still found and that only this row changed.
                provider.WriteValue(transaction, customers, "name", "Bo Berg", new Dictionary<string, object> { { "id", 2 }, { "born", DBNull.Value } });
                transaction.Commit();
            }
            Assert.Equal("Bo Berg", db.Scalar("SELECT name FROM customers WHERE id = 2"));
            Assert.Equal(1L, db.Scalar("SELECT COUNT(*) FROM customers WHERE name = 'Bo Berg'"));
        }
    }

    [Fact]
    public void TryOpenWithAWrongPasswordFailsWithAMessage()
    {
        using (var db = new TestDatabase(string.Empty))
        {
            var provider = new MySqlProvider();
            provider.SetOptions(db.Parameters("wrong"));
            string error = string.Empty;
            // The failed open returns false and reports its message through error; the right
            // password then opens.
            Assert.False(provider.TryOpen(ref error));
            Assert.Contains("denied", error);
            Assert.True(db.Provider().TryOpen(ref error));
        }
    }

    /// <summary>
    /// Runs a search over every searchable column, picked through the tree as the window does.
    /// </summary>
    private static PageExporter.ExportResult Run(TestDatabase db, ExportMode mode, ListView list, string find = "oslo", BackgroundWorker worker = null, TestDatabase other = null)
    {
        MySqlProvider provider = db.Provider();
        // With a second database, the server is read with no database named, as the panel allows.
        if (other != null)
        {
            // An empty database option makes the provider read every database it can reach, so
            // both test databases are in the catalog.
            CachedStringMap parameters = db.Parameters();
            parameters[ConnectionSettings.DatabaseKey] = string.Empty;
            provider.SetOptions(parameters);
        }
        ItemDictionary catalog = provider.ReadCatalog();
        var tree = new SelectionTreeControl();
        tree.PopulateTree(catalog);
        CheckColumns(tree.Controls.OfType<TreeView>().Single().Nodes, db.Name, other?.Name);
        worker = worker ?? new BackgroundWorker { WorkerReportsProgress = true };
        // Normal mode, case ignored, replacement Bergen, and a batch of 2, so Replace commits
        // between writes.
        return PageExporter.Run(provider, catalog, tree.GetCheckedState(), find, TextMatcher.MatchMode.Normal, false, "Bergen", false, false, mode, list, worker, 2);
    }

    /// <summary>
    /// Checks the column nodes of the named databases, at whatever depth the tree shows them.
    /// </summary>
    private static void CheckColumns(TreeNodeCollection nodes, params string[] databases)
    {
        foreach (TreeNode node in nodes)
        {
            // Leaf nodes are columns; a node's name is a NodeKey text, which gives the database to
            // compare.
            if (node.Nodes.Count == 0 && databases.Contains(NodeKey.Parse(node.Name).GetDatabase()))
                node.Checked = true;
            CheckColumns(node.Nodes, databases);
        }
    }

    private static string[] Texts(ListView list, int column)
    {
        // Ordinal order puts capitals first, so Oslo comes before lives in Oslo and oslo.
        return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).OrderBy(t => t, StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public void FindListsTheMatchesOfTwoDatabasesAndWritesNothing()
    {
        using (var db = new TestDatabase(Setup))
        using (var other = new TestDatabase("CREATE TABLE places (id INT PRIMARY KEY, city VARCHAR(20)); INSERT INTO places VALUES (1, 'Oslo'), (2, 'Rome');"))
        {
            var list = new ListView();
            PageExporter.ExportResult result = Run(db, ExportMode.Find, list, other: other);
            // Six matches: the four customers values, the notes body and the city in the second
            // database.
            Assert.Equal(6, result.Count);
            Assert.Equal(new[] { "Anna Oslo", "Oslo", "Oslo note", "Oslo, Oslo", "lives in Oslo", "oslo" }, Texts(list, 4));
            // The row key column lists key values as name = value.
            Assert.Contains("id = 1", Texts(list, 3));
            // Bergen appears nowhere afterwards, so Find wrote nothing.
            Assert.Equal(0L, db.Scalar("SELECT COUNT(*) FROM customers WHERE name LIKE '%Bergen%' OR notes LIKE '%Bergen%'"));
        }
    }

    [Fact]
    public void ReplaceWritesExactlyTheMatchingValues()
    {
        using (var db = new TestDatabase(Setup))
        {
            var list = new ListView();
            PageExporter.ExportResult result = Run(db, ExportMode.Replace, list);
            // The notes table has no key, so Replace skips it and only the four customers values
            // change; row 2 keeps its name.
            Assert.Equal(4, result.Count);
            Assert.Equal(new[] { "Anna Bergen", "Bergen", "Bergen, Bergen", "lives in Bergen" }, Texts(list, 5));
            Assert.Equal("Anna Bergen|Bo Lind|Bergen", db.Scalar("SELECT GROUP_CONCAT(name ORDER BY id SEPARATOR '|') FROM customers"));
            Assert.Equal("lives in Bergen|Bergen, Bergen", db.Scalar("SELECT GROUP_CONCAT(notes ORDER BY id SEPARATOR '|') FROM customers"));
            Assert.Equal("Oslo note", db.Scalar("SELECT body FROM notes WHERE body LIKE 'Oslo%'"));
        }
    }

    [Fact]
    public void ScanWritesNothingAndListsOnlyTheValuesOfATableWithNoKey()
    {
        using (var db = new TestDatabase(Setup))
        {
            var list = new ListView();
            PageExporter.ExportResult result = Run(db, ExportMode.Scan, list);
            // Scan counts all five values but lists only the one in the keyless notes table.
            Assert.Equal(5, result.Count);
            Assert.Equal(new[] { "notes" }, Texts(list, 1));
            Assert.Equal(new[] { "Bergen note" }, Texts(list, 5));
            // Both oslo names are still there, so Scan wrote nothing.
            Assert.Equal(2L, db.Scalar("SELECT COUNT(*) FROM customers WHERE name LIKE '%oslo%'"));
        }
    }

    [Fact]
    public void ARunStopsAtTheHundredthListedValue()
    {
        // There are 150 matching rows, so the run ends at the hundredth listed value with rows
        // left unread.
        using (var db = new TestDatabase("CREATE TABLE t (id INT PRIMARY KEY, v VARCHAR(10)); INSERT INTO t SELECT seq, 'oslo' FROM seq_1_to_150;"))
        {
            var list = new ListView();
            PageExporter.ExportResult result = Run(db, ExportMode.Find, list);
            Assert.True(result.LimitReached);
            Assert.Equal(100, list.Items.Count);
            Assert.Equal(100, result.Count);
        }
    }

    [Fact]
    public void ACancelStopsTheRunEarly()
    {
        using (var db = new TestDatabase(Setup))
        {
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            // Cancelling before the run means the first row's check returns with nothing counted
            // or written.
            worker.CancelAsync();
            var list = new ListView();
            PageExporter.ExportResult result = Run(db, ExportMode.Replace, list, worker: worker);
            Assert.Equal(0, result.Count);
            // Both oslo names are still in place, so nothing was written.
            Assert.Equal(2L, db.Scalar("SELECT COUNT(*) FROM customers WHERE name LIKE '%oslo%'"));
        }
    }

    /// <summary>
    /// Shows the progress window as the main window does, over every column of the database. Each
    /// message box that it opens is closed and its text noted; an error thrown in a handler is
    /// noted too, and then closes the window.
    /// </summary>
    private static List<string> ShowProgress(TestDatabase db, string find, TextMatcher.MatchMode matchMode, Action<ProgressForm> onFirstProgress, List<Exception> errors, out ProgressForm form)
    {
        MySqlProvider provider = db.Provider();
        ItemDictionary catalog = provider.ReadCatalog();
        var tree = new SelectionTreeControl();
        tree.PopulateTree(catalog);
        CheckColumns(tree.Controls.OfType<TreeView>().Single().Nodes, db.Name);
        var shown = new ProgressForm { selections = tree.GetCheckedState(), source = provider, catalog = catalog };
        shown.options = new PageExporter.ExportOptions { Mode = ExportMode.Find, FindText = find, MatchMode = matchMode, BatchSize = 100 };
        bool reported = false;
        // The callback runs on the first progress report only.
        shown.GetWorker().ProgressChanged += (sender, e) => { if (!reported) onFirstProgress(shown); reported = true; };
        var messages = new List<string>();
        // Polls every 100 ms, since ShowDialog blocks this thread until the window closes.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            // Mono's message box keeps its text in this field.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                messages.Add((string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
                box.Close();
            }
            if (errors.Count > 0)
                shown.Close();
        };
        // Handler exceptions on the UI thread land here instead of ending the test.
        System.Threading.ThreadExceptionEventHandler noteError = (sender, e) => errors.Add(e.Exception);
        Application.ThreadException += noteError;
        timer.Start();
        shown.ShowDialog();
        timer.Dispose();
        Application.ThreadException -= noteError;
        form = shown;
        return messages;
    }

    [Fact]
    public void ARunThatThrowsShowsItsErrorAndClosesTheWindow()
    {
        using (var db = new TestDatabase(Setup))
        {
            var errors = new List<Exception>();
            ProgressForm form;
            // An unbalanced ( is not a valid pattern; the one message shown must be the Regex
            // constructor's own, and no handler error may escape.
            List<string> messages = ShowProgress(db, "(", TextMatcher.MatchMode.RegularExpression, f => { }, errors, out form);
            Assert.Empty(errors);
            Assert.Equal(new[] { Assert.ThrowsAny<ArgumentException>(() => new System.Text.RegularExpressions.Regex("(")).Message }, messages);
            form.Dispose();
        }
    }

    [Fact]
    public void ClosingTheWindowMidRunKeepsItOpenUntilTheRunHasEnded()
    {
        // This pattern takes a while on the one value, so the window is closed while the run is busy.
        using (var db = new TestDatabase("CREATE TABLE t (id INT PRIMARY KEY, v VARCHAR(30)); INSERT INTO t VALUES (1, 'abcdefghijklmnopqrst');"))
        {
            var errors = new List<Exception>();
            ProgressForm form;
            // The window is closed from the first progress report; it must end with the worker
            // idle and the run marked cancelled.
            List<string> messages = ShowProgress(db, "(.*)*needle", TextMatcher.MatchMode.RegularExpression, f => f.Close(), errors, out form);
            Assert.Empty(errors);
            Assert.False(form.GetWorker().IsBusy);
            Assert.True(form.WasCancelled);
            // The run's own answer to a cancel with nothing found.
            Assert.Single(messages);
            form.Dispose();
        }
    }
}
