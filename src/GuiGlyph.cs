using UnityEngine;

/// <summary>
/// One letter of a GuiFont: its advance, its rect relative to the pen and its UV rect in the font texture.
/// </summary>
public struct GuiGlyph
{
	public char Letter;
	public GuiFont Font;
	public int Advance;
	public Rect Position;
	public Rect Mapping;
	public bool Flipped;
}
