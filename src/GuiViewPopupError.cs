/// <summary>
/// The error message of GuiFrontendTelrotro.ShowError ("Popup_Error").
/// </summary>
public sealed class GuiViewPopupError : GuiViewPopupOk
{
}
