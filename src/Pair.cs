/*
 * An immutable pair of two values with value-based equality, hashing and text form.
 */
using System;
using System.Collections.Generic;

internal sealed class Pair<T0, T1>
{
	[global::System.Diagnostics.DebuggerHidden]
	public Pair(T0 arg, T1 arg2)
	{
		this.item = arg;
		this.item2 = arg2;
	}

	public T0 First()
	{
		return this.item;
	}

	public T1 Second()
	{
		return this.item2;
	}

	[global::System.Diagnostics.DebuggerHidden]
	public override bool Equals(object obj)
	{
		Pair<T0, T1> other;
		// Equal when it is the same object, or another Pair with identical type arguments whose
		// items match under their default comparers.
		return this == obj || (other = (obj as Pair<T0, T1>)) != null && EqualityComparer<T0>.Default.Equals(this.item, other.item) && EqualityComparer<T1>.Default.Equals(this.item2, other.item2);
	}

	[global::System.Diagnostics.DebuggerHidden]
	public override int GetHashCode()
	{
		// Mixes both item hashes with fixed constants. Null items hash as 0, so equal pairs hash
		// alike.
		return (-825025814 + EqualityComparer<T0>.Default.GetHashCode(this.item)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.item2);
	}

	[global::System.Diagnostics.DebuggerHidden]
	public override string ToString()
	{
		string format = StringDecoder.Decode(49311223);
		object[] array = new object[]
		{
			this.item != null ? this.item.ToString() : null,
			this.item2 != null ? this.item2.ToString() : null
		};
		// Null items are passed as null and format as empty text.
		return string.Format(null, format, array);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T0 item;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T1 item2;
}
