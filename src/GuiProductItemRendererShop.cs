/// <summary>
/// GUI product item renderer.
/// </summary>
public sealed class GuiProductItemRendererShop : GuiProductItemRendererBase<GuiProductInfoShop>
{
	protected override void OnItemData( ProductInfo pinfo, int index, bool shop = true )
	{
		// INO IF IT IS NEW
		base.OnItemData(pinfo, index, true);
		
		// IF IT IS NOT INITIALIZED YET
		if (pinfo.BoxArt == null)
		{
			m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.None);
		}
		else
		{
			// WAS IT DOWNLOADED ALREADY, IS IT DOWNLOADING NOW OR MUST BE DOWNLOADED?
			bool isDownloading	= false;
			bool isInCache		= ProductIndexLoader.Instance.IsInCache(m_ActualPage[index].m_ItemIndex, m_ActualPage[index].m_Type, out isDownloading);
			bool isFree 		= ProductIndexLoader.Instance.IsFree(pinfo);

			// Owned or free products lose the offer badge and may show the gift badge. The other
			// branch sets neither badge, so they keep their last state.
			if( ProductIndexLoader.Instance.IsPurchased(pinfo) || isFree )
			{
				m_ActualPage[index].SetOffer( false );
				m_ActualPage[index].SetGift( ProductIndexLoader.Instance.IsGift(pinfo) );
				// Downloading takes priority over ready, free and get.
				if (isDownloading)
				{
					// JUST DOWNLOADING
					m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.Downloading);
				}
				else
				{
					// CHECK THE TYPE /IF IT IS NOT BARGAIN, DO THE NORMAL THING
					if (pinfo.ProductType != E_ProductType.Bargain)
					{
						// ADD PLAY BUTTON FIRST
						if (isInCache)
						{
							m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.Ready);
						}
						// OR IS IN ANOTHER GROUP
						else if (isFree)
						{
							m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.Free);
						}
						// IS MY OWN BUT I MUST DOWNLOAD IT
						else 
						{
							m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.Get);
						}
					}
					else
					{
						// TO THE READY GROUP FIRST
						m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.Ready);
					}
				}
			}
			else
			{	
				// Products neither purchased nor free also switch to the Free state here.
				m_ActualPage[index].SwitchGroup(GuiProductInfoBase.E_ProductStatus.Free);
			}
		}
	}
}
