/// <summary>
/// Column data types. dbText, dbLongBinary and dbUnknown are the types that cannot be compared in a
/// row key.
/// </summary>
public enum ColumnType
{
    dbSignedInt1, dbUnsignedInt1, dbSignedInt2, dbUnsignedInt2, dbSignedInt3, dbUnsignedInt3,
    dbSignedInt4, dbUnsignedInt4, dbSignedInt8, dbUnsignedInt8, dbVarNumeric, dbChar, dbNChar,
    dbVarChar2, dbVarChar, dbNVarChar, dbBinary1, dbBit, dbBoolean, dbCurrency4B4D, dbCurrency8B4D,
    dbDate1000, dbDateTime1000, dbDateTime17530101_99991231, dbDateTime19000101_20790606, dbDateTime,
    dbDateDouble18991230, dbDateYYYYMMDD, dbFileTime, dbTime, dbTimeStamp, dbDecimal, dbReal1, dbReal2,
    dbReal3, dbReal4, dbReal8, dbGUID16, dbText, dbLongBinary, dbUnknown
}
