/*
 * Checks that SearchConfig saves its settings to an XML file and reads them back. The round trip
 * covers the scalar settings, the connection parameters, and the nested table, column, target and
 * value rules with their enabled flags. Two more tests check that a missing file leaves the
 * defaults in place and that a truncated file throws without changing what the object already
 * held.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

public class SearchConfigTests
{
    /// <summary>
    /// Each call builds a path inside a folder named by a new GUID, so no two calls share a file.
    /// The folder is not created here: the missing-file test depends on that, and the round-trip
    /// test expects Save to write there anyway.
    /// </summary>
    private static string TempFile()
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "DbReplace.xml");
    }

    [Fact]
    public void SaveThenLoadGivesBackEveryValue()
    {
        var config = new SearchConfig();
        config.SetReplaceMode(SearchConfig.ReplaceMode.Replace);
        config.SetMatchMode(TextMatcher.MatchMode.RegularExpression);
        config.SetFindText("a+b");
        config.SetReplaceText("c");
        config.SetMatchCase(true);
        config.SetWholeWord(true);
        config.SetMatchAll(true);
        config.GetDatabase().SetAccessType(DatabaseKind.MySql);
        config.GetDatabase().SetServer("db.local");
        config.GetDatabase().Parameters["Port"] = "3307";
        var db = new SearchConfig.TableRule("shop") ;
        db.SetEnabled(true);
        // The column rule is keyed by an empty name, and the lookup after loading expects that
        // same key to come back.
        var schema = new SearchConfig.ColumnRule("");
        schema.SetEnabled(true);
        var table = new SearchConfig.SearchTarget("customers");
        // Neither the target nor its value is ever enabled, so the final checks expect both to
        // load as disabled even though their parents are enabled.
        table.GetValues().Add("name", new SearchConfig.ValueItem("name"));
        schema.GetTargets().Add(table.GetName(), table);
        db.GetColumns().Add(schema.GetName(), schema);
        config.GetTables().Add(db.GetName(), db);
        string path = TempFile();
        config.Save(path);

        var loaded = new SearchConfig();
        loaded.Load(path);

        Assert.Equal(SearchConfig.ReplaceMode.Replace, loaded.GetReplaceMode());
        Assert.Equal(TextMatcher.MatchMode.RegularExpression, loaded.GetMatchMode());
        Assert.Equal("a+b", loaded.GetFindText());
        Assert.Equal("c", loaded.GetReplaceText());
        Assert.True(loaded.GetMatchCase() && loaded.GetWholeWord() && loaded.GetMatchAll());
        Assert.Equal(DatabaseKind.MySql, loaded.GetDatabase().GetAccessType());
        // Comparing the whole parameter maps means the server set through SetServer and the raw
        // Port entry must both survive.
        Assert.Equal(config.GetDatabase().Parameters, loaded.GetDatabase().Parameters);
        SearchConfig.TableRule loadedDb = loaded.GetTables()["shop"];
        SearchConfig.ColumnRule loadedSchema = loadedDb.GetColumns()[""];
        SearchConfig.SearchTarget loadedTable = loadedSchema.GetTargets()["customers"];
        Assert.True(loadedDb.IsEnabled() && loadedSchema.IsEnabled());
        Assert.False(loadedTable.IsEnabled());
        Assert.False(loadedTable.GetValues()["name"].IsEnabled());
    }

    [Fact]
    public void LoadingAMissingFileKeepsTheDefaults()
    {
        var config = new SearchConfig();
        config.Load(TempFile());
        Assert.Equal(string.Empty, config.GetFindText());
        Assert.Equal(TextMatcher.MatchMode.Normal, config.GetMatchMode());
        Assert.Equal(SearchConfig.ReplaceMode.Find, config.GetReplaceMode());
        Assert.Empty(config.GetTables());
    }

    [Fact]
    public void AMalformedFileThrowsAndChangesNothing()
    {
        string path = TempFile();
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The root element is never closed, so reading fails partway through. ThrowsAny also
        // accepts subclasses of XmlException.
        File.WriteAllText(path, "<DbReplace><FindString>x</FindString>");
        var config = new SearchConfig();
        config.SetFindText("kept");
        Assert.ThrowsAny<XmlException>(() => config.Load(path));
        Assert.Equal("kept", config.GetFindText());
    }
}
