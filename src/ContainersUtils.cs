using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ContainersUtils
{
    /// <summary>
    /// Returning -1 tells null apart from an empty container.
    /// </summary>
    public static int SafeLength<T>(this T[] array) { return (array != null) ? array.Length : -1; }
    public static int SafeCount(this IList list) { return (list != null) ? list.Count : -1; }

	/// <summary>
	/// Fisher–Yates: each pass swaps a random slot among the first n with the last of them, then
	/// shrinks n.
	/// </summary>
	public static void Shuffle<T> (this T[] array)
	{
		int n = array.Length;
		while (n > 1) 
		{
			int k = MiscUtils.SysRandom.Next(0, n);
			n--;
			T temp = array[k];
			array[k] = array[n];
			array[n] = temp;
		}
	}

    public static void Shuffle<T> (this List<T> list)
    {
        int n = list.Count;
        while (n > 1) 
        {
            int k = MiscUtils.SysRandom.Next(0, n);
            n--;
            T temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }
    }

    /// <summary>
    /// Shuffles only idxFrom through idxTo inclusive. When idxTo &lt;= idxFrom, nothing happens.
    /// </summary>
    public static void Shuffle<T> (this T[] array, int idxFrom, int idxTo)
    {
        for (int i = idxTo; i > idxFrom; i--)
        {
            int k = MiscUtils.SysRandom.Next(idxFrom, i + 1);
            T temp = array[i];
            array[i] = array[k];
            array[k] = temp;
        }
    }

    public static void Shuffle<T> (this List<T> list, int idxFrom, int idxTo)
    {
        for (int i = idxTo; i > idxFrom; i--)
        {
            int k = MiscUtils.SysRandom.Next(idxFrom, i + 1);
            T temp = list[i];
            list[i] = list[k];
            list[k] = temp;
        }
    }

    /// <summary>
    /// Equality is checked with IndexOf, so each add is a linear scan.
    /// </summary>
    public static void AddUnique<T> (this List<T> list, T item)
    {
        if (list.IndexOf(item) == -1)
        {
            list.Add(item);
        }
    }

    /// <summary>
    /// For a value type T the check is always true, so the item is always added.
    /// </summary>
    public static void AddIfNotNull<T> (this List<T> list, T item)
    {
        if (item != null)    { list.Add(item); }
    }
    public static void AddIfNotNull (this IList list, object item)
    {
        if (item != null)    { list.Add(item); }
    }

    /// <summary>
    /// Throws on an empty list, as PopFirst and PopLast also do.
    /// </summary>
    public static T Last<T> (this List<T> list)
    {
        return list[list.Count - 1];
    }

    public static T PopFirst<T> (this List<T> list)
    {
        T first = list[0];
        // Removing index 0 shifts every remaining element down by one.
        list.RemoveAt(0);
        return first;
    }

    public static T PopLast<T> (this List<T> list)
    {
        int lastIdx = list.Count - 1;
        T last = list[lastIdx];
        list.RemoveAt(lastIdx);
        return last;
    }

    public static void Swap (this IList list, int idxA, int idxB)
    {
        if (idxA != idxB)
        {
            object tmp = list[idxA];
            list[idxA] = list[idxB];
            list[idxB] = tmp;
        }
    }

    public static void Swap<T> (this T[] array, int idxA, int idxB)
    {
        if (idxA != idxB)
        {
            T tmp = array[idxA];
            array[idxA] = array[idxB];
            array[idxB] = tmp;
        }
    }

    /// <summary>
    /// Shifts the elements between the two indices by one place. [a,b,c,d] with Move(0,2) gives
    /// [b,c,a,d].
    /// </summary>
    public static void Move<T> (this T[] array, int idxFrom, int idxTo)
    {
        if (idxFrom == idxTo)
        {
            return;
        }

        T tmp = array[idxFrom];
        if (idxFrom < idxTo)    { do    { array[idxFrom] = array[++idxFrom]; } while (idxFrom < idxTo); }
        else                    { do    { array[idxFrom] = array[--idxFrom]; } while (idxFrom > idxTo); }
        array[idxTo] = tmp;
    }

    public static T GetRandomItem<T> (this T[] array)
    {
        // Null or empty input gives default(T) instead of throwing.
        return (array != null && array.Length > 0) ? array[MiscUtils.SysRandom.Next(0, array.Length)] : default(T);
    }

    public static T GetRandomItem<T> (this List<T> list)
    {
        return (list != null && list.Count > 0) ? list[MiscUtils.SysRandom.Next(0, list.Count)] : default(T);
    }

    /// <summary>
    /// Sorts, then shuffles each run of elements that cmp calls equal, so ties come out in random
    /// order. A run ends at the first element that differs from the run's first.
    /// </summary>
    public static void SortAndRandomizeEqual<T> (this T[] array, Comparison<T> cmp)
    {
        Array.Sort(array, cmp);

        int idxStart = 0;
        int lenArray = array.Length;
        for (int i = 1; i < lenArray; i++)
        {
            if (cmp(array[idxStart], array[i]) != 0)
            {
                if ((i - idxStart) > 1)
                {
                    array.Shuffle(idxStart, i - 1);
                }
                idxStart = i;
            }
        }
        // The last run has no later unequal element to close it inside the loop.
        if ((lenArray - idxStart) > 1)
        {
            array.Shuffle(idxStart, lenArray - 1);
        }
    }

    public static void SortAndRandomizeEqual<T> (this List<T> list, Comparison<T> cmp)
    {
        list.Sort(cmp);

        int idxStart = 0;
        int lenList = list.Count;
        for (int i = 1; i < lenList; i++)
        {
            if (cmp(list[idxStart], list[i]) != 0)
            {
                if ((i - idxStart) > 1)
                {
                    list.Shuffle(idxStart, i - 1);
                }
                idxStart = i;
            }
        }
        if ((lenList - idxStart) > 1)
        {
            list.Shuffle(idxStart, lenList - 1);
        }
    }
}
