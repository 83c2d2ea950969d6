using System;
using UnityEngine;

/// <summary>
/// A source of glyphs for GuiText.
/// </summary>
public abstract class GuiFont : MonoBehaviour
{
	/// <summary>
	/// Raised when the glyphs given out earlier are no longer valid, so texts measure again.
	/// </summary>
	internal event Action Invalidated_Internal;

	public abstract Material Material { get; }

	public abstract string MaterialName { get; }

	public abstract bool Contains(char ch);

	public abstract bool GetGlyph(char ch, int size, FontStyle style, out GuiGlyph glyph);

	public abstract void PrepareGlyphs(string characters, int size, FontStyle style);

	internal abstract void Initialize_Internal();

	internal abstract void Deinitialize_Internal();

	protected void Invalidate()
	{
		if (Invalidated_Internal != null)
		{
			Invalidated_Internal();
		}
	}

	protected void OnDestroy()
	{
		Deinitialize_Internal();
	}
}
