using System.Collections.Generic;

/// <summary>
/// A stack that holds at most a given number of items; pushing onto a full stack drops the oldest one.
/// </summary>
public class LimitedSizeStack<T>
{
	readonly LinkedList<T> m_Items = new LinkedList<T>();
	readonly int m_MaxSize;

	public LimitedSizeStack(int maxSize)
	{
		m_MaxSize = maxSize;
	}

	public int Count
	{
		get { return m_Items.Count; }
	}

	public void Push(T item)
	{
		if (m_Items.Count >= m_MaxSize)
		{
			m_Items.RemoveFirst();
		}
		m_Items.AddLast(item);
	}

	public T Pop()
	{
		T item = m_Items.Last.Value;
		m_Items.RemoveLast();
		return item;
	}

	public void Clear()
	{
		m_Items.Clear();
	}
}
