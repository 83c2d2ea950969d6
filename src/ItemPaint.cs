using System;
using UnityEngine;

/// <summary>
/// One entry of the paints inventory. A catalogue entry has no use mask; a copy listed under
/// "Recent" carries the uses (painting, stickers) that keep it there. Two entries are equal when
/// they hold the same paint with the same mask, so rebuilding the list adds no duplicates.
/// </summary>
public class ItemPaint
{
	[Flags]
	public enum UseMask
	{
		None = 0,
		Paint = 1,
		Sticker = 2,
	}

	private Paint m_Paint;

	public ItemPaint(Paint paint)
	{
		m_Paint = paint;
		useMask = UseMask.None;
	}

	public Paint paint
	{
		get { return m_Paint; }
	}

	public string name
	{
		get { return m_Paint.name; }
	}

	public Color color
	{
		get { return m_Paint.color; }
	}

	public UseMask useMask
	{
		get;
		set;
	}

	public bool showSeparator
	{
		get;
		set;
	}

	/// <summary>
	/// The swatch material made for the paint's scroller texture; created by GuiPaintsRenderer.
	/// </summary>
	public Material guiMaterial
	{
		get;
		set;
	}

	public void Destroy()
	{
		if (guiMaterial != null)
		{
			UnityEngine.Object.Destroy(guiMaterial);
			guiMaterial = null;
		}
	}

	public override bool Equals(object obj)
	{
		ItemPaint other = obj as ItemPaint;
		if ((object)other == null)
		{
			return false;
		}
		return other.m_Paint == m_Paint && other.useMask == useMask;
	}

	public override int GetHashCode()
	{
		return ((object)m_Paint == null ? 0 : m_Paint.GetHashCode()) ^ (int)useMask;
	}
}

public static class ItemPaintUseMaskExtension
{
	public static bool HasAny(this ItemPaint.UseMask mask)
	{
		return mask != ItemPaint.UseMask.None;
	}

	public static ItemPaint.UseMask RemoveFlag(this ItemPaint.UseMask mask, ItemPaint.UseMask flag)
	{
		return mask & ~flag;
	}
}
