using System.Collections.Generic;

/// <summary>
/// A list that also hands out its items as a plain array.
/// </summary>
public class FastList<T> : List<T>
{
	public FastList()
	{
	}

	public FastList(int capacity) : base(capacity)
	{
	}

	public T[] RawArray()
	{
		return ToArray();
	}
}
