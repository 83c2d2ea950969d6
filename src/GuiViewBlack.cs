/// <summary>
/// A dark backdrop pushed under a popup; it closes itself when it becomes the active top, which happens once that popup
/// is gone (the frontend activates only the top view, after the popup was pushed on the backdrop).
/// </summary>
public sealed class GuiViewBlack : GuiViewModal
{
	protected override void OnActivated()
	{
		base.OnActivated();

		Close();
	}
}
