/*
 * Runs one find, replace or scan over the picked columns. The selection tree's checked state is
 * matched against the read catalog to get each table with its picked fields. Every row of each
 * table is then read over one connection, and each field's text is passed to TextMatcher. Matches
 * are counted in an ExportResult and added to the given ListView, with their old and new text as
 * the item's Tag. Progress goes to the BackgroundWorker through one ExportProgress object that is
 * changed in place. Replace writes open a transaction when first needed and commit it in batches,
 * with a final commit when the run ends or returns early.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// The search run over the picked columns of the picked tables.
/// </summary>
public static class PageExporter
{
    /// <summary>
    /// A run lists at most this many values.
    /// </summary>
    public const int MaxListed = 100;

    /// <summary>
    /// Holds a run's settings; ResultsForm keeps them so that the replaced text of a Find result
    /// can be previewed later.
    /// </summary>
    public sealed class ExportOptions
    {
        public ExportMode Mode;
        public string FindText;
        public TextMatcher.MatchMode MatchMode;
        public bool MatchCase;
        public bool WholeWord;
        public bool MatchAll;
        public string ReplaceText;
        public int BatchSize;
    }

    public sealed class ExportResult
    {
        public int Count;
        public bool LimitReached;
    }

    /// <summary>
    /// One object is reused for every report: Current and Total count tables, and ItemCurrent and
    /// ItemTotal count the rows of the current table.
    /// </summary>
    public sealed class ExportProgress
    {
        public int Total;
        public int Current;
        public int ItemTotal;
        public int ItemCurrent;
        public string Status;
    }

    /// <summary>
    /// Find lists each match. Replace writes each changed value back by its row key, committing every
    /// batchSize values, and lists it. Scan writes nothing: it counts the values that would change
    /// and lists those that Replace could not write, in tables with no row key.
    /// </summary>
    public static ExportResult Run(DatabaseProvider source, ItemDictionary catalog, SearchConfig.TableCollection selections, string findText, TextMatcher.MatchMode matchMode, bool matchCase, string replaceText, bool wholeWord, bool matchAll, ExportMode mode, ListView list, BackgroundWorker worker, int batchSize)
    {
        var result = new ExportResult();
        // Keeps only enabled databases and tables, and enabled columns the catalog still holds; a
        // table whose picked columns are all gone is dropped, so Total counts only the tables that
        // will be read.
        var tables = (from db in selections.Values
                      where db.IsEnabled() && catalog.ContainsKey(db.GetName())
                      // The tree has no schema nodes, so a schema's own flag is not asked for.
                      from sch in db.GetColumns().Values
                      where catalog[db.GetName()].GetSchemaMap().ContainsKey(sch.GetName())
                      from tbl in sch.GetTargets().Values
                      where tbl.IsEnabled() && catalog[db.GetName()].GetSchemaMap()[sch.GetName()].GetItems().ContainsKey(tbl.GetName())
                      let table = catalog[db.GetName()].GetSchemaMap()[sch.GetName()].GetItems()[tbl.GetName()]
                      let fields = tbl.GetValues().Values.Where(v => v.IsEnabled() && table.fieldMap.ContainsKey(v.GetName())).Select(v => table.fieldMap[v.GetName()]).ToList()
                      where fields.Count > 0
                      select new Pair<ColumnIndex, List<ItemField>>(table, fields)).ToList();
        var progress = new ExportProgress { Total = tables.Count };
        // Null while no write is pending; the first Replace write opens it, and each batch commit
        // sets it back to null.
        DbTransaction transaction = null;
        int pending = 0;
        using (DbConnection connection = source.Open())
        {
            try
            {
                foreach (Pair<ColumnIndex, List<ItemField>> picked in tables)
                {
                    ColumnIndex table = picked.First();
                    RowKey key = table.FindOrBuildRowKey();
                    progress.Status = table.GetName();
                    // Replace cannot write to a table with no row key.
                    if (mode == ExportMode.Replace && key == null)
                    {
                        progress.Current++;
                        continue;
                    }
                    List<string> keyNames = key == null ? new List<string>() : key.GetColumns().Values.Select(k => k.GetName()).ToList();
                    // Key columns come first, and Union drops a picked field that is also a key
                    // column; with key id and fields name and id, names is id, name, and id is
                    // read once at index 0.
                    List<string> names = keyNames.Union(picked.Second().Select(f => f.GetName())).ToList();
                    // The open transaction, or null between batches, goes with the read, since
                    // pending writes hold it on this connection.
                    List<object[]> rows = source.ReadRows(connection, transaction, table, names);
                    progress.ItemTotal = rows.Count;
                    progress.ItemCurrent = 0;
                    worker.ReportProgress(0, progress);
                    foreach (object[] row in rows)
                    {
                        // A cancel returns the partial result; the finally block still commits the
                        // writes already made.
                        if (worker.CancellationPending)
                            return result;
                        foreach (ItemField field in picked.Second())
                        {
                            int index = names.IndexOf(field.GetName());
                            string newText;
                            // Null cells and values that TryMatch rejects are neither counted nor
                            // listed.
                            if (row[index] is DBNull || !TextMatcher.TryMatch(Convert.ToString(row[index]), findText, replaceText, matchMode, matchCase, wholeWord, matchAll, out newText, mode))
                                continue;
                            // Counted before the Scan check, so Scan counts every value that would
                            // change while listing only those in keyless tables.
                            result.Count++;
                            string oldText = Convert.ToString(row[index]);
                            Dictionary<string, object> keyValues = keyNames.ToDictionary(k => k, k => row[names.IndexOf(k)]);
                            if (mode == ExportMode.Replace)
                            {
                                if (transaction == null)
                                    transaction = connection.BeginTransaction();
                                source.WriteValue(transaction, table, field.GetName(), newText, keyValues);
                                // The key may hold this column: later writes to the row match its new value.
                                row[index] = newText;
                                // With batchSize 2, the second and fourth writes commit; with zero
                                // or less the count never equals it, so every write waits for the
                                // commit in the finally block.
                                if (++pending == batchSize)
                                {
                                    transaction.Commit();
                                    transaction = null;
                                    pending = 0;
                                }
                            }
                            else if (mode == ExportMode.Scan && key != null)
                                continue;
                            ListViewItem item = list.Items.Add(table.GetNodeKey().GetDatabase());
                            item.SubItems.AddRange(new[] { table.GetName(), field.GetName(), string.Join(", ", keyValues.Select(k => k.Key + " = " + k.Value)), oldText, newText });
                            item.Tag = new Pair<string, string>(oldText, newText);
                            // The limit counts the list's items, not result.Count, so Scan can
                            // count more values than it lists; the hundredth item ends the whole
                            // run.
                            if (list.Items.Count == MaxListed)
                            {
                                result.LimitReached = true;
                                return result;
                            }
                        }
                        // Reported every hundred rows, so that the window is not flooded.
                        if (++progress.ItemCurrent % 100 == 0)
                            worker.ReportProgress(0, progress);
                    }
                    progress.Current++;
                }
            }
            finally
            {
                // Commits whatever is pending after the last table, a cancel, the list limit or an
                // exception.
                if (transaction != null)
                    transaction.Commit();
            }
        }
        return result;
    }
}
