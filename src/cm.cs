using System.Collections.Generic;

public sealed class cm : Dictionary<string, ItemField>
{
	public cm()
	{
	}
}
