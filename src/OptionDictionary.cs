/*
 * String-keyed map of CompositeProfile values, using default case-sensitive key comparison.
 */
using System.Collections.Generic;

public sealed class OptionDictionary : Dictionary<string, CompositeProfile>
{
	public OptionDictionary()
	{
	}
}
