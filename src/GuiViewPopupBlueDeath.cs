/// <summary>
/// The message the workbench shows when its hidden sequence is tapped.
/// </summary>
public sealed class GuiViewPopupBlueDeath : GuiViewPopupOk
{
}
