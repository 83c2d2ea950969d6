/// <summary>
/// A message with one button that closes it ("Popup_DiskFullOk").
/// </summary>
public class GuiViewPopupOk : GuiViewPopupBase
{
	public const string OK_BUTTON = "OkButton";

	protected override void OnInitialize()
	{
		base.OnInitialize();

		GuiButton button = GetChild<GuiButton>(OK_BUTTON, false);

		if (button != null)
		{
			button.Released += (GuiButton released) => { Close(); };
		}
	}
}
