/*
 * Holds the search-and-replace options, the database connection settings and a nested tree of
 * table, column, target and value rules, and moves them to and from an XML file. Load and Save
 * pair up by element name. Save writes a DbReplace root whose children Load finds again by XPath,
 * so the order of the elements does not matter but their names and letter case do. Each rule class
 * rebuilds itself from an XML node in its constructor and writes itself back with BuildXml. Each
 * collection class keys its rules by the name read from PropertyName. LoadDefault and SaveDefault
 * send both directions through one per-user path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Represents the set of options used by the application.
/// </summary>
public sealed partial class SearchConfig {
    /// <summary>
    /// Load replaces this collection whole from SavedConnections, whereas it merges database
    /// parameters into the existing ConnectionSettings.
    /// </summary>
    private TableCollection _Tables;
    private ConnectionSettings _Database;
    private ReplaceMode _ReplaceMode;
    private TextMatcher.MatchMode _MatchMode;
    private string _FindString;
    private string _ReplaceString;
    private bool _MatchCase;
    private bool _WholeWord;
    private bool _MatchAll;

    /// <summary>
    /// Creates a new instance of the options class.
    /// </summary>
    public SearchConfig() {
        // A fresh instance has empty collections, empty find and replace text, every flag off,
        // Normal matching and Find mode; Load keeps all of these when the settings file is absent.
        this.SetDatabase(new ConnectionSettings());
        this.SetTables(new TableCollection());

        this.SetFindText(string.Empty);
        this.SetReplaceText(string.Empty);
        this.SetMatchCase(false);
        this.SetWholeWord(false);
        this.SetMatchAll(false);
        this.SetMatchMode(TextMatcher.MatchMode.Normal);
        this.SetReplaceMode(ReplaceMode.Find);
    }

    public TableCollection GetTables() {
        return this._Tables;
    }

    public void SetTables(TableCollection value) {
        this._Tables = value;
    }

    public ConnectionSettings GetDatabase() {
        return this._Database;
    }

    public void SetDatabase(ConnectionSettings value) {
        this._Database = value;
    }

    public ReplaceMode GetReplaceMode() {
        return this._ReplaceMode;
    }

    public void SetReplaceMode(ReplaceMode value) {
        this._ReplaceMode = value;
    }

    public TextMatcher.MatchMode GetMatchMode() {
        return this._MatchMode;
    }

    public void SetMatchMode(TextMatcher.MatchMode value) {
        this._MatchMode = value;
    }

    public string GetFindText() {
        return this._FindString;
    }

    public void SetFindText(string value) {
        this._FindString = value;
    }

    public string GetReplaceText() {
        return this._ReplaceString;
    }

    public void SetReplaceText(string value) {
        this._ReplaceString = value;
    }

    public bool GetMatchCase() {
        return this._MatchCase;
    }

    public void SetMatchCase(bool value) {
        this._MatchCase = value;
    }

    public bool GetWholeWord() {
        return this._WholeWord;
    }

    public void SetWholeWord(bool value) {
        this._WholeWord = value;
    }

    public bool GetMatchAll() {
        return this._MatchAll;
    }

    public void SetMatchAll(bool value) {
        this._MatchAll = value;
    }

    public string GetSettingsPath() {
        // The result is LocalApplicationData, then the product name, then the company name, then
        // DbReplace.xml; Save creates any of these folders that are missing.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppBootstrap.AppInfo.GetProductName(), AppBootstrap.AppInfo.GetCompanyName(), @"DbReplace.xml");
    }

    public void LoadDefault() {
        this.Load(this.GetSettingsPath());
    }

    public void Load(string filePath) {
        var doc = new XmlDocument();
        // With no resolver, loading does not fetch external resources such as a DTD that the file
        // refers to.
        doc.XmlResolver = null;

        // A missing file is not an error: every current value stays as it was.
        if (!File.Exists(filePath)) {
            return; // File does not exist
        }

        // Malformed XML surfaces here as an XmlException, before any option has been changed.
        doc.Load(filePath);

        // Only the text "Replace", in any letter case, selects Replace; a missing element or any
        // other text selects Find.
        if (ReadText(doc.DocumentElement, "ReplaceAll", String.Empty).ToLower() == "replace") {
            this.SetReplaceMode(ReplaceMode.Replace);
        } else {
            this.SetReplaceMode(ReplaceMode.Find);
        }

        // Save writes MatchMode.ToString(), so "RegularExpression" lowercases to
        // "regularexpression" and hits its case; Normal and any unknown text both fall to the
        // default.
        switch (ReadText(doc.DocumentElement, "SearchMethod", String.Empty).ToLower()) {
            case "regularexpression":
                this.SetMatchMode(TextMatcher.MatchMode.RegularExpression);
                break;
            case "contains":
                this.SetMatchMode(TextMatcher.MatchMode.Contains);
                break;
            case "endswith":
                this.SetMatchMode(TextMatcher.MatchMode.EndsWith);
                break;
            case "startswith":
                this.SetMatchMode(TextMatcher.MatchMode.StartsWith);
                break;
            case "wildcards":
                this.SetMatchMode(TextMatcher.MatchMode.Wildcards);
                break;
            default:
                this.SetMatchMode(TextMatcher.MatchMode.Normal);
                break;
        }

        // This element is read under ConnectionDetails, where Save writes it; a missing or unknown
        // value falls back to Access.
        switch (ReadText(doc.DocumentElement, "ConnectionDetails/ReplaceType", String.Empty).ToLower()) {
            case "sql":
                this.GetDatabase().SetAccessType(DatabaseKind.Sql);
                break;
            case "mysql":
                this.GetDatabase().SetAccessType(DatabaseKind.MySql);
                break;
            default:
                this.GetDatabase().SetAccessType(DatabaseKind.Access);
                break;
        }

        // Each child element of ConnectionValues becomes one parameter, with its tag as the key
        // and its text as the value; keys in the file overwrite existing ones, and keys absent
        // from the file stay in Parameters.
        foreach (XmlNode subNode in doc.DocumentElement.SelectNodes("ConnectionDetails/ConnectionValues/*")) {
            this.GetDatabase().Parameters[subNode.Name] = subNode.InnerText;
        }

        this.SetFindText(ReadText(doc.DocumentElement, "FindString", string.Empty));
        this.SetReplaceText(ReadText(doc.DocumentElement, "ReplaceString", string.Empty));

        // A flag is true only for the exact lowercase text "true", which is what Save writes;
        // "True" or a missing element gives false. MatchCase is stored in the IgnoreCase element
        // in both directions.
        this.SetMatchCase(ReadText(doc.DocumentElement, "IgnoreCase", "false") == "true");
        this.SetWholeWord(ReadText(doc.DocumentElement, "MatchWholeWord", "false") == "true");
        this.SetMatchAll(ReadText(doc.DocumentElement, "MatchAll", "false") == "true");

        // A missing SavedConnections element gives an empty collection. Two Criteria with the same
        // PropertyName make Dictionary.Add throw ArgumentException, and by then the other options
        // have already been set.
        this.SetTables(new TableCollection(doc.DocumentElement.SelectSingleNode("SavedConnections")));
    }

    public void SaveDefault() {
        this.Save(this.GetSettingsPath());
    }

    public void Save(string filePath) {
        var doc = new XmlDocument();

        // Load reaches children through DocumentElement, so reading checks only the child names
        // and not this root name.
        XmlNode rootNode = doc.AppendChild(doc.CreateElement("DbReplace"));

        // Enum values are written as ToString() gives them, for example "Replace" or "Wildcards",
        // and Load compares them after lowercasing.
        rootNode.AppendChild(doc.CreateElement("ReplaceAll")).InnerText = this.GetReplaceMode().ToString();

        rootNode.AppendChild(doc.CreateElement("SearchMethod")).InnerText = this.GetMatchMode().ToString();

        rootNode.AppendChild(doc.CreateElement("FindString")).InnerText = this.GetFindText();

        rootNode.AppendChild(doc.CreateElement("ReplaceString")).InnerText = this.GetReplaceText();

        rootNode.AppendChild(doc.CreateElement("IgnoreCase")).InnerText = this.GetMatchCase() ? "true" : "false";

        rootNode.AppendChild(doc.CreateElement("MatchAll")).InnerText = this.GetMatchAll() ? "true" : "false";

        rootNode.AppendChild(doc.CreateElement("MatchWholeWord")).InnerText = this.GetWholeWord() ? "true" : "false";

        XmlNode connectionDetailsNode = rootNode.AppendChild(doc.CreateElement("ConnectionDetails"));

        connectionDetailsNode.AppendChild(doc.CreateElement("ReplaceType")).InnerText = this.GetDatabase().GetAccessType().ToString();

        XmlNode connectionValuesNode = connectionDetailsNode.AppendChild(doc.CreateElement("ConnectionValues"));
        // Each parameter key becomes an element name, so keys must be valid XML names or
        // CreateElement throws XmlException before anything reaches the disk.
        foreach (KeyValuePair<string, string> pair in this.GetDatabase().Parameters) {
            connectionValuesNode.AppendChild(doc.CreateElement(pair.Key)).InnerText = pair.Value;
        }

        XmlNode savedConnectionsNode = rootNode.AppendChild(doc.CreateElement("SavedConnections"));
        foreach (TableRule rule in this.GetTables().Values) {
            savedConnectionsNode.AppendChild(rule.BuildXml(doc));
        }

        // The folder and any missing parents are created first, because XmlDocument.Save does not
        // create directories; an existing folder is left as it is.
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        doc.Save(filePath);
    }

    /// <summary>
    /// Returns 0 when the element is missing, empty or not an integer: "42" gives 42 and "abc"
    /// gives 0, since TryParse sets its out value to 0 on failure.
    /// </summary>
    public static int ReadInt(XmlNode xmlNode, string strNodePath) {
        var parsed = 0;
        int.TryParse(ReadText(xmlNode, strNodePath, string.Empty), out parsed);
        return parsed;
    }

    /// <summary>
    /// The path is an XPath relative to xmlNode. The default is used only when no node matches, so
    /// an element that is present but empty yields "" and not the default.
    /// </summary>
    public static string ReadText(XmlNode xmlNode, string strNodePath, string strDefaultValue) {
        XmlNode node = xmlNode.SelectSingleNode(strNodePath);
        if (node == null) {
            return strDefaultValue;
        }
        return node.InnerText;
    }

    /// <summary>
    /// Writes an element with the PropertyName and Enabled children that the rules read back.
    /// </summary>
    private static XmlNode BuildXml(XmlDocument doc, string strElement, string strName, bool enabled) {
        XmlNode node = doc.CreateElement(strElement);
        node.AppendChild(doc.CreateElement("PropertyName")).InnerText = strName;
        node.AppendChild(doc.CreateElement("Enabled")).InnerText = enabled ? "true" : "false";
        return node;
    }

    /// <summary>
    /// A named, switchable entry under a column rule that holds its own value items; its XML form
    /// is a SearchForString element.
    /// </summary>
    public sealed class SearchTarget {
        private string _Name;
        /// <summary>
        /// BuildXml does not write this label and the XML constructor does not read it, so it does
        /// not survive a save and load.
        /// </summary>
        private string _Label;
        private bool _Enabled;
        private ValueCollection _Values;

        public SearchTarget() {
            this.SetValues(new ValueCollection());
        }

        public SearchTarget(string strName) : this() {
            this.SetName(strName);
        }

        /// <summary>
        /// A null node yields a target with a null name, disabled, and an empty value collection.
        /// </summary>
        public SearchTarget(XmlNode xmlNode) : this() {
            if (xmlNode == null) {
                return;
            }

            this.SetName(SearchConfig.ReadText(xmlNode, "PropertyName", string.Empty));
            this.SetEnabled(SearchConfig.ReadText(xmlNode, "Enabled", "false") == "true");
            this.SetValues(new ValueCollection(xmlNode.SelectSingleNode("ConnectionDetailsList")));
        }

        public string GetName() {
            return this._Name;
        }

        public void SetName(string value) {
            this._Name = value;
        }

        public string GetLabel() {
            return this._Label;
        }

        public void SetLabel(string value) {
            this._Label = value;
        }

        public bool IsEnabled() {
            return this._Enabled;
        }

        public void SetEnabled(bool value) {
            this._Enabled = value;
        }

        public ValueCollection GetValues() {
            return this._Values;
        }

        public void SetValues(ValueCollection value) {
            this._Values = value;
        }

        /// <summary>
        /// Writes the same PropertyName and Enabled children as SearchConfig.BuildXml, plus a
        /// ConnectionDetailsList holding one ConnectionDetails element per value item, which is the
        /// shape the XML constructor reads back.
        /// </summary>
        public XmlNode BuildXml(XmlDocument doc) {
            XmlNode node = doc.CreateElement("SearchForString");

            XmlNode node1 = node.AppendChild(doc.CreateElement("PropertyName"));
            node1.InnerText = this.GetName();

            XmlNode node2 = node.AppendChild(doc.CreateElement("Enabled"));
            node2.InnerText = this.IsEnabled() ? "true" : "false";
            XmlNode node3 = node.AppendChild(doc.CreateElement("ConnectionDetailsList"));

            foreach (ValueItem item in this.GetValues().Values) {
                node3.AppendChild(item.BuildXml(doc));
            }

            return node;
        }
    }

    public sealed partial class TableRule {
        private string _Name;
        private bool _Enabled;
        private ColumnCollection _Columns;

        public TableRule() {
            this.SetColumns(new ColumnCollection());
        }

        public TableRule(string strName) : this() {
            this.SetName(strName);
        }

        /// <summary>
        /// Reads a Criteria element whose Arguments child holds one PropertyMinMax element per
        /// column rule; a missing Arguments element gives an empty column collection.
        /// </summary>
        public TableRule(XmlNode xmlNode) : this() {
            this.SetName(SearchConfig.ReadText(xmlNode, "PropertyName", string.Empty));
            this.SetEnabled(SearchConfig.ReadText(xmlNode, "Enabled", "false") == "true");
            XmlNode subNode = xmlNode.SelectSingleNode("Arguments");
            this.SetColumns(new ColumnCollection(subNode));
        }

        public string GetName() {
            return this._Name;
        }

        public void SetName(string value) {
            this._Name = value;
        }

        public bool IsEnabled() {
            return this._Enabled;
        }

        public void SetEnabled(bool value) {
            this._Enabled = value;
        }

        public ColumnCollection GetColumns() {
            return this._Columns;
        }

        public void SetColumns(ColumnCollection value) {
            this._Columns = value;
        }

        /// <summary>
        /// Produces the Criteria element that TableCollection's XML constructor reads back, with
        /// each column's PropertyMinMax nested under Arguments.
        /// </summary>
        public XmlNode BuildXml(XmlDocument doc) {
            XmlNode node = SearchConfig.BuildXml(doc, "Criteria", this.GetName(), this.IsEnabled());
            XmlNode node1 = node.AppendChild(doc.CreateElement("Arguments"));
            foreach (ColumnRule rule in this.GetColumns().Values) {
                node1.AppendChild(rule.BuildXml(doc));
            }
            return node;
        }
    }

    /// <summary>
    /// Keys each target by its name. Two targets with the same name make Add throw
    /// ArgumentException, including two without a PropertyName, because both get the key "".
    /// </summary>
    public sealed class TargetCollection : Dictionary<string, SearchTarget> {
        public TargetCollection() {
        }

        public TargetCollection(XmlNode xmlNode) : this() {
            if (xmlNode == null) {
                return;
            }

            XmlNodeList nodes = xmlNode.SelectNodes("SearchForString");
            foreach (XmlNode subNode in nodes) {
                var target = new SearchTarget(subNode);
                this.Add(target.GetName(), target);
            }
        }
    }

    /// <summary>
    /// Keys table rules by name, read from the Criteria children of SavedConnections; a null node
    /// gives an empty collection.
    /// </summary>
    public sealed class TableCollection : Dictionary<string, TableRule> {
        public TableCollection() {
        }

        public TableCollection(XmlNode xmlNode) : this() {
            if (xmlNode == null) {
                return;
            }

            XmlNodeList nodes = xmlNode.SelectNodes("Criteria");
            foreach (XmlNode subNode in nodes) {
                var rule = new TableRule(subNode);
                this.Add(rule.GetName(), rule);
            }
        }
    }

    public sealed class ValueCollection : Dictionary<string, ValueItem> {
        public ValueCollection() {
        }

        public ValueCollection(XmlNode xmlNode) : this() {
            if (xmlNode == null) {
                return;
            }

            // Reads only the ConnectionDetails children of a ConnectionDetailsList, which matches
            // what SearchTarget.BuildXml writes.
            XmlNodeList nodes = xmlNode.SelectNodes("ConnectionDetails");
            foreach (XmlNode subNode in nodes) {
                var item = new ValueItem(subNode);
                this.Add(item.GetName(), item);
            }
        }
    }

    public sealed partial class ValueItem {
        private string _Name;
        private bool _Enabled;

        public ValueItem() {
        }

        public ValueItem(string strName) : this() {
            this.SetName(strName);
        }

        /// <summary>
        /// The parameterless constructor has nothing to set, so a null node leaves the name null
        /// and the item disabled.
        /// </summary>
        public ValueItem(XmlNode xmlNode) {
            if (xmlNode == null) {
                return;
            }
            this.SetName(SearchConfig.ReadText(xmlNode, "PropertyName", string.Empty));
            this.SetEnabled(SearchConfig.ReadText(xmlNode, "Enabled", "false") == "true");
        }

        public string GetName() {
            return this._Name;
        }

        public void SetName(string value) {
            this._Name = value;
        }

        public bool IsEnabled() {
            return this._Enabled;
        }

        public void SetEnabled(bool value) {
            this._Enabled = value;
        }

        public XmlNode BuildXml(XmlDocument doc) {
            // Uses the shared helper, so a value item is a bare ConnectionDetails element with
            // PropertyName and Enabled children.
            return SearchConfig.BuildXml(doc, "ConnectionDetails", this.GetName(), this.IsEnabled());
        }
    }

    public sealed partial class ColumnRule {
        private string _Name;
        private bool _Enabled;
        private TargetCollection _Targets;

        public ColumnRule() {
            this.SetTargets(new TargetCollection());
        }

        public ColumnRule(string strName) : this() {
            this.SetName(strName);
        }

        /// <summary>
        /// The Arguments child of a PropertyMinMax element holds SearchForString elements, and each
        /// one becomes a target.
        /// </summary>
        public ColumnRule(XmlNode xmlNode) : this() {
            this.SetName(SearchConfig.ReadText(xmlNode, "PropertyName", string.Empty));
            this.SetEnabled(SearchConfig.ReadText(xmlNode, "Enabled", "false") == "true");
            this.SetTargets(new TargetCollection(xmlNode.SelectSingleNode("Arguments")));
        }

        public string GetName() {
            return this._Name;
        }

        public void SetName(string value) {
            this._Name = value;
        }

        public bool IsEnabled() {
            return this._Enabled;
        }

        public void SetEnabled(bool value) {
            this._Enabled = value;
        }

        public TargetCollection GetTargets() {
            return this._Targets;
        }

        public void SetTargets(TargetCollection value) {
            this._Targets = value;
        }

        public XmlNode BuildXml(XmlDocument doc) {
            XmlNode node = SearchConfig.BuildXml(doc, "PropertyMinMax", this.GetName(), this.IsEnabled());
            XmlNode node1 = node.AppendChild(doc.CreateElement("Arguments"));
            foreach (SearchTarget target in this.GetTargets().Values) {
                node1.AppendChild(target.BuildXml(doc));
            }
            return node;
        }
    }

    /// <summary>
    /// Keys column rules by name, read from PropertyMinMax children; duplicate names make Add throw
    /// ArgumentException.
    /// </summary>
    public sealed class ColumnCollection : Dictionary<string, ColumnRule> {
        public ColumnCollection() {
        }

        public ColumnCollection(XmlNode xmlNode) : this() {
            if (xmlNode == null) {
                return;
            }

            XmlNodeList nodes = xmlNode.SelectNodes("PropertyMinMax");
            foreach (XmlNode subNode in nodes) {
                var rule = new ColumnRule(subNode);
                this.Add(rule.GetName(), rule);
            }
        }
    }

    /// <summary>
    /// Saved as "Find" or "Replace"; Load maps anything other than "replace" in any letter case
    /// back to Find.
    /// </summary>
    public enum ReplaceMode { Find, Replace }
}
