/// <summary>
/// Skip-tutorial popup that adds nothing beyond its callback base.
/// </summary>
public sealed class GuiViewPopupSkipTutorial : GuiViewPopupYesNoWithCallback
{
	public GuiViewPopupSkipTutorial()
	{
	}
}
