/// <summary>
/// A category tab of a list: its text is its label.
/// </summary>
public class GuiCategoryRenderer : GuiListItemRenderer
{
}
