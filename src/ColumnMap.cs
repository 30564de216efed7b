/*
 * A string-keyed dictionary of columns, with no members of its own.
 */
using System.Collections.Generic;

public sealed class ColumnMap : Dictionary<string, ItemField>
{
	public ColumnMap()
	{
	}
}
