/// <summary>
/// Three orientation values: Any, or one axis, Horizontal or Vertical.
/// </summary>
public enum GuiOrientation
{
	Any,
	Horizontal,
	Vertical,
}
