using System;
using UnityEngine;

/// <summary>
/// A category of paints or stickers; the GameObject's name is its ID. Categories sort by
/// OrderOverride, lower first, then by ID.
/// </summary>
public class Category : MonoBehaviour, IComparable<Category>
{
	/// <summary>
	/// No category selected.
	/// </summary>
	public static readonly Category None = null;

	[LocalizedTextID]
	public int NameId;
	public int OrderOverride;

	public string Id
	{
		get { return name; }
	}

	public int CompareTo(Category other)
	{
		if (other == null)
			return 1;

		int result = OrderOverride.CompareTo(other.OrderOverride);
		return result != 0 ? result : string.CompareOrdinal(Id, other.Id);
	}
}
