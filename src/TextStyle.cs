/// <summary>
/// How a GuiText lays out its lines.
/// </summary>
public enum TextStyle
{
	SingleLine,
	MultiLinesDown,
}
