/// <summary>
/// GUI product item renderer.
/// </summary>
public sealed class GuiProductItemRendererCollection : GuiProductItemRendererBase<GuiProductInfoCollection>
{
	protected override void OnItemData( ProductInfo pinfo, int index, bool shop = false )
	{
		// INO IF IT IS NEW
		base.OnItemData(pinfo, index, false);
		
		// IF IT IS NOT INITIALIZED YET
		if (pinfo.BoxArt == null)
		{
			// Tiles without box art show no status group.
			m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.None);
		}
		else
		{
			// WAS IT DOWNLOADED ALREADY, IS IT DOWNLOADING NOW OR MUST BE DOWNLOADED?
			bool isDownloading = false;
			bool isInCache = ProductIndexLoader.Instance.IsInCache(m_ActualPage[index].m_ItemIndex, m_ActualPage[index].m_Type, out isDownloading);
			// Cached products show no status badge in the collection; only Get or Downloading is
			// shown.
			if (isInCache)
			{
				// IS IN CACHE AND IS READY TO USE
				m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.None);
			}
			else
			{
				if (!isDownloading)
				{
					// IS MY OWN, BUT I MUST DOWNLOAD IT
					m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.Get);
				}
				else
				{
					// JUST DOWNLOADING
					m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.Downloading);
				}
			}
		}
	}
}
