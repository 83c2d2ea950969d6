/// <summary>
/// What a GuiText does with text that does not fit its rect: Overflow lets it out, Shrink lowers the font
/// size until it fits.
/// </summary>
public enum TextAutoSize
{
	Overflow,
	Shrink,
}
