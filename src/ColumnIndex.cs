public sealed partial class ColumnIndex : ConnectionInfo
{
    
    private Subcategory _schemaInfo;
    
    public cm fieldMap = new cm();

    public NamedItemMap rowIndex = new NamedItemMap();

    private bv _sortedTables;
    
    public ColumnIndex()
    {
    }
    
    public Subcategory GetPrimaryColumn()
    {
        return this._schemaInfo;
    }

    public void SetPrimaryColumn(Subcategory value)
    {
        this._schemaInfo = value;
    }
    
    public bv GetFallbackRecord()
    {
        return this._sortedTables;
    }

    public void SetFallbackRecord(bv value)
    {
        this._sortedTables = value;
    }

    /// <summary>
    /// Passes this object's name to lb on the settings of the primary column. Throws if no primary
    /// column has been set.
    /// </summary>
    public override NodeKey GetSettings()
    {
        NodeKey _tmp = this.GetPrimaryColumn().GetSettings();
        _tmp.lb(this.GetName());
        return _tmp;
    }
    
    /// <summary>
    /// Returns the fallback record if one is set. Otherwise it returns the first row-index entry
    /// that passes the filter. Failing that, it builds a record from every field whose type is
    /// listed below. The built record is never stored as the fallback, so each call rebuilds it.
    /// </summary>
    public bv FindOrBuildRecord()
    {
        bv _tmp;
        if ((GetFallbackRecord() != null))
        {
            return GetFallbackRecord();
        }
        _tmp = null;
        // Both filter delegates are created once and then reused from static fields.
        if ((System.Linq.Enumerable.Count(System.Linq.Enumerable.Where<bv>(this.rowIndex.Values, PredicateCache.FirstMatchFilter ?? (PredicateCache.FirstMatchFilter = new System.Func<bv, bool>(PredicateCache.Instance.jb)))) > 0))
        {
            _tmp = System.Linq.Enumerable.First(System.Linq.Enumerable.Where<bv>(this.rowIndex.Values, PredicateCache.AnyMatchFilter ?? (PredicateCache.AnyMatchFilter = new System.Func<bv, bool>(PredicateCache.Instance.jc))));
        }
        if ((_tmp == null))
        {
            bv _record = new bv();
            _record.oz(true);
            CompositeProfile _tmp_tmp;
            foreach (ItemField _tmp_res in fieldMap.Values)
            {
                // Only the listed numeric, character, binary, boolean, currency, date/time and
                // GUID types become columns. Any other type is skipped.
                switch (_tmp_res.yt())
                {
                    case cw.dbSignedInt1:
                    case cw.dbUnsignedInt1:
                    case cw.dbSignedInt2:
                    case cw.dbUnsignedInt2:
                    case cw.dbSignedInt3:
                    case cw.dbUnsignedInt3:
                    case cw.dbSignedInt4:
                    case cw.dbUnsignedInt4:
                    case cw.dbSignedInt8:
                    case cw.dbUnsignedInt8:
                    case cw.dbVarNumeric:
                    case cw.dbChar:
                    case cw.dbNChar:
                    case cw.dbVarChar2:
                    case cw.dbVarChar:
                    case cw.dbNVarChar:
                    case cw.dbBinary1:
                    case cw.dbBit:
                    case cw.dbBoolean:
                    case cw.dbCurrency4B4D:
                    case cw.dbCurrency8B4D:
                    case cw.dbDate1000:
                    case cw.dbDateTime1000:
                    case cw.dbDateTime17530101_99991231:
                    case cw.dbDateTime19000101_20790606:
                    case cw.dbDateTime:
                    case cw.dbDateDouble18991230:
                    case cw.dbDateYYYYMMDD:
                    case cw.dbFileTime:
                    case cw.dbTime:
                    case cw.dbTimeStamp:
                    case cw.dbDecimal:
                    case cw.dbReal1:
                    case cw.dbReal2:
                    case cw.dbReal3:
                    case cw.dbReal4:
                    case cw.dbReal8:
                    case cw.dbGUID16:
                        _tmp_tmp = new CompositeProfile();
                        _tmp_tmp.SetName(_tmp_res.GetName());
                        _tmp_tmp.SetSource(_tmp_res);
                        // Keyed by the field's display name, while the profile itself carries the
                        // field's name.
                        _record.aab().Add(_tmp_res.GetDisplayName(), _tmp_tmp);
                        break;
                }
            }
            // A record with no qualifying columns is discarded, so the method then returns null.
            if ((_record.aab().Count > 0))
            {
                _tmp = _record;
            }
        }
        return _tmp;
    }

    [System.Serializable]
    private sealed partial class PredicateCache
    {
        public static System.Func<bv, bool> FirstMatchFilter;

        public static System.Func<bv, bool> AnyMatchFilter;

        public static readonly PredicateCache Instance = new PredicateCache();

        public PredicateCache()
        {
        }

        /// <summary>
        /// jb counts the keys that jc then takes the first of, so both are the same test.
        /// </summary>
        public bool jb(bv key)
        {
            return key.IsUnique();
        }

        public bool jc(bv key)
        {
            return this.jb(key);
        }
    }
}
