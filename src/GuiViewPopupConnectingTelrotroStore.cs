/// <summary>
/// Shown while the store is being reached; it takes all input until it is hidden.
/// </summary>
public sealed class GuiViewPopupConnectingTelrotroStore : GuiViewModal
{
}
