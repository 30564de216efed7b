/*
 * A string-keyed dictionary of row keys, with no members of its own.
 */
using System.Collections.Generic;

public sealed class NamedItemMap : Dictionary<string, RowKey>
{
	public NamedItemMap()
	{
	}
}
