using System.Collections.Generic;

public sealed class NamedItemMap : Dictionary<string, bv>
{
	public NamedItemMap()
	{
	}
}
