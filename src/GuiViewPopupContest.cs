/// <summary>
/// Tells of a contest starting or ending ("Popup_ContestStart", "Popup_ContestEnd"); yes opens its page.
/// </summary>
public sealed class GuiViewPopupContest : GuiViewPopupYesNo
{
}
