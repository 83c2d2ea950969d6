/// <summary>
/// Feeds a GuiCoreList: the number of items and the data of each item shown by a renderer.
/// </summary>
public interface IGuiListDataProvider
{
	int ItemsCount { get; }

	void UpdateRenderer(int index, GuiBehaviour renderer);
}
