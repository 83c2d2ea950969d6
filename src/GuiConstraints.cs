/// <summary>
/// Edges of the parent that a GuiTransform keeps its distance to.
/// </summary>
[System.Flags]
public enum GuiConstraints
{
	None = 0,
	Left = 1,
	Right = 2,
	Top = 4,
	Bottom = 8,
}
