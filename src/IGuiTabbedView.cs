/// <summary>
/// A view opened by a GuiTabBar is told which bar opened it.
/// </summary>
public interface IGuiTabbedView
{
	GuiTabBar Owner { set; }
}
