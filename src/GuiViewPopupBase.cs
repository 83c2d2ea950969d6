/// <summary>
/// A modal popup with a caption and a text.
/// </summary>
public class GuiViewPopupBase : GuiViewModal
{
	public const string CAPTION = "Caption";
	public const string TEXT = "Text";

	public GuiText Caption
	{
		get;
		private set;
	}

	public GuiText Text
	{
		get;
		private set;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		Caption = GetChild<GuiText>(CAPTION, false);
		Text = GetChild<GuiText>(TEXT, false);
	}
}
