/// <summary>
/// A view that keeps input from the views below it: every touch that reaches it is used, and the views
/// below are not hit. The views below stay shown.
/// </summary>
public class GuiViewModal : GuiView
{
}
