/// <summary>
/// Asks whether the progress saved in the cloud replaces the local one.
/// </summary>
public sealed class GuiViewPopupAppCloudSynced : GuiViewPopupYesNoWithCallback
{
}
