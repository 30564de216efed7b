public sealed partial class ColumnIndex : ConnectionInfo
{
    
    private Subcategory _schemaInfo;
    
    public ColumnMap fieldMap = new ColumnMap();

    public NamedItemMap rowIndex = new NamedItemMap();

    private RowKey _primaryKey;
    
    public ColumnIndex()
    {
    }
    
    public Subcategory GetSchema()
    {
        return this._schemaInfo;
    }

    public void SetSchema(Subcategory value)
    {
        this._schemaInfo = value;
    }
    
    public RowKey GetPrimaryKey()
    {
        return this._primaryKey;
    }

    public void SetPrimaryKey(RowKey value)
    {
        this._primaryKey = value;
    }

    /// <summary>
    /// Sets this table's name on the key of its schema. Throws if no schema has been set.
    /// </summary>
    public override NodeKey GetNodeKey()
    {
        NodeKey key = this.GetSchema().GetNodeKey();
        key.SetTable(this.GetName());
        return key;
    }
    
    /// <summary>
    /// Returns the primary key if one is set. Otherwise it returns the first row-index entry
    /// that passes the filter. Failing that, it builds a key from every field whose type is
    /// listed below. The built key is never stored as the primary key, so each call rebuilds it.
    /// </summary>
    public RowKey FindOrBuildRowKey()
    {
        RowKey key;
        if (GetPrimaryKey() != null)
        {
            return GetPrimaryKey();
        }
        key = null;
        // Both filter delegates are created once and then reused from static fields.
        if ((System.Linq.Enumerable.Count(System.Linq.Enumerable.Where<RowKey>(this.rowIndex.Values, PredicateCache.CountFilter ?? (PredicateCache.CountFilter = new System.Func<RowKey, bool>(PredicateCache.Instance.IsUnique)))) > 0))
        {
            key = System.Linq.Enumerable.First(System.Linq.Enumerable.Where<RowKey>(this.rowIndex.Values, PredicateCache.FirstFilter ?? (PredicateCache.FirstFilter = new System.Func<RowKey, bool>(PredicateCache.Instance.IsUniqueForFirst))));
        }
        if (key == null)
        {
            RowKey built = new RowKey();
            built.SetUnique(true);
            CompositeProfile part;
            foreach (ItemField column in fieldMap.Values)
            {
                // Only the listed numeric, character, binary, boolean, currency, date/time and
                // GUID types become columns. Any other type is skipped.
                switch (column.GetColumnType())
                {
                    case ColumnType.dbSignedInt1:
                    case ColumnType.dbUnsignedInt1:
                    case ColumnType.dbSignedInt2:
                    case ColumnType.dbUnsignedInt2:
                    case ColumnType.dbSignedInt3:
                    case ColumnType.dbUnsignedInt3:
                    case ColumnType.dbSignedInt4:
                    case ColumnType.dbUnsignedInt4:
                    case ColumnType.dbSignedInt8:
                    case ColumnType.dbUnsignedInt8:
                    case ColumnType.dbVarNumeric:
                    case ColumnType.dbChar:
                    case ColumnType.dbNChar:
                    case ColumnType.dbVarChar2:
                    case ColumnType.dbVarChar:
                    case ColumnType.dbNVarChar:
                    case ColumnType.dbBinary1:
                    case ColumnType.dbBit:
                    case ColumnType.dbBoolean:
                    case ColumnType.dbCurrency4B4D:
                    case ColumnType.dbCurrency8B4D:
                    case ColumnType.dbDate1000:
                    case ColumnType.dbDateTime1000:
                    case ColumnType.dbDateTime17530101_99991231:
                    case ColumnType.dbDateTime19000101_20790606:
                    case ColumnType.dbDateTime:
                    case ColumnType.dbDateDouble18991230:
                    case ColumnType.dbDateYYYYMMDD:
                    case ColumnType.dbFileTime:
                    case ColumnType.dbTime:
                    case ColumnType.dbTimeStamp:
                    case ColumnType.dbDecimal:
                    case ColumnType.dbReal1:
                    case ColumnType.dbReal2:
                    case ColumnType.dbReal3:
                    case ColumnType.dbReal4:
                    case ColumnType.dbReal8:
                    case ColumnType.dbGUID16:
                        part = new CompositeProfile();
                        part.SetName(column.GetName());
                        part.SetSource(column);
                        // Keyed by the field's display name, while the profile itself carries the
                        // field's name.
                        built.GetColumns().Add(column.GetDisplayName(), part);
                        break;
                }
            }
            // A key with no qualifying columns is discarded, so the method then returns null.
            if (built.GetColumns().Count > 0)
            {
                key = built;
            }
        }
        return key;
    }

    [System.Serializable]
    private sealed partial class PredicateCache
    {
        public static System.Func<RowKey, bool> CountFilter;

        public static System.Func<RowKey, bool> FirstFilter;

        public static readonly PredicateCache Instance = new PredicateCache();

        public PredicateCache()
        {
        }

        /// <summary>
        /// IsUnique counts the keys that IsUniqueForFirst then takes the first of, so both are the same
        /// test.
        /// </summary>
        public bool IsUnique(RowKey key)
        {
            return key.IsUnique();
        }

        public bool IsUniqueForFirst(RowKey key)
        {
            return this.IsUnique(key);
        }
    }
}
