/// <summary>
/// The list of running downloads ("Screen_DownloadList").
/// </summary>
public sealed class GuiViewDownloadList : GuiView
{
}
