/*
 * String-keyed map of ServerProfile values, using default case-sensitive key comparison.
 */
using System.Collections.Generic;

public sealed class ItemDictionary : Dictionary<string, ServerProfile>
{
	public ItemDictionary()
	{
	}
}
