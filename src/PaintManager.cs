/*
 * Holds the registered paints in a list that is re-sorted by category and colour on every
 * registration. It also builds, on demand, an array of the distinct categories that have paints.
 * Registering or unregistering clears that cached array, so the next nonEmptyCategories read
 * rebuilds it from the current list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaintManager
{
	public List<Paint> paints {
		get { return m_Paints; }
	}
	public Category[] nonEmptyCategories {
		get {
            CollectNonEmptyCategories();
			return m_NonEmptyCategories;
		}
	}
	
	private Category[] m_NonEmptyCategories;

	private List<Paint> m_Paints = new List<Paint>();

	public bool RegisterPaint(Paint paint)
	{
        // Duplicates are matched by GameObject name, not by reference, so a second paint with the
        // same name is rejected and false is returned.
        if (m_Paints.Find(p => p.name == paint.name) != null)
            return false;

		m_Paints.Add(paint);
		SortPaints();
        m_NonEmptyCategories = null;
        return true;
	}

    public bool UnregisterPaint(Paint paint)
    {
        if (m_Paints.Find(p => p.name == paint.name) == null)
            return false;

        m_Paints.Remove(paint);
        m_NonEmptyCategories = null;
        return true;
    }

    public Paint FindPaint(string name)
    {
        return paints.Find(p => p.name == name);
    }

	private void CollectNonEmptyCategories()
	{
        if (m_NonEmptyCategories != null)
            return;

		FastList<Category> categories = new FastList<Category>();

		// Each category appears once, in the order of its first paint in the sorted list.
		m_Paints.ForEach(delegate(Paint obj)
		{
			categories.AddUnique(obj.category);
		});
		
		m_NonEmptyCategories = categories.ToArray();
	}

	public void SortPaints()
	{
        m_Paints.Sort(CompareCategory);
        m_Paints.Sort(CompareColor);
	}

	private static int CompareCategory(Paint paint1, Paint paint2)
	{
		return paint1.category.CompareTo(paint2.category);
	}

	/// <summary>
	/// Paints in different categories fall back to category order. Within one category, each colour
	/// gets the score hue/360*3 + saturation*2 + lightness and paints are ordered by that score,
	/// ascending. For example, hue 180, saturation 0.5 and lightness 0.5 gives 1.5 + 1 + 0.5 = 3.0.
	/// </summary>
	private static int CompareColor(Paint paint1, Paint paint2)
	{
        if (paint1.category != paint2.category)
            return CompareCategory(paint1, paint2);

        Texture tex = null;
        float h1, s1, l1, h2, s2, l2;
        Color c1 = (tex == null ? paint1.color : paint1.material.color);
        Color c2 = (tex == null ? paint2.color : paint2.material.color);

        RenderUtils.RGBtoHSL(c1, out h1, out s1, out l1);
        RenderUtils.RGBtoHSL(c2, out h2, out s2, out l2);

        h1 = ((h1 / 360) * 3.0f) + (s1 * 2.0f) + (l1 * 1.0f);
        h2 = ((h2 / 360) * 3.0f) + (s2 * 2.0f) + (l2 * 1.0f);
        if (h1 > h2)
            return 1;
        else if (h1 < h2)
            return -1;

        return 0;
	}
}
