/// <summary>
/// The toast of a completed achievement, showing its name.
/// </summary>
public sealed class GuiViewPopUpAchievement : GuiViewPopupToast
{
	public void ShowPopUpAchievement(int nameId)
	{
		ShowToast(nameId);
	}
}
