/*
 * Adds nothing to Dictionary; each constructor passes its capacity or key comparer to the base.
 */
using System.Collections.Generic;

public class FastDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	public FastDictionary()
	{
	}

	public FastDictionary(int capacity) : base(capacity)
	{
	}

	public FastDictionary(IEqualityComparer<TKey> comparer) : base(comparer)
	{
	}
}
