/// <summary>
/// A product on offer ("Popup_Offer"): its name in the caption; the accept button opens the product's
/// detail popup, the close button closes.
/// </summary>
public sealed class GuiViewPopupOffer : GuiViewPopupBase
{
	private const string ACCEPT_BUTTON = "AcceptButton";
	private const string CLOSE_BUTTON = "CloseButton";

	private ProductInfo m_Product;

	public ShopSettings.ProductOffer AssignOffer
	{
		set
		{
			ProductIndexLoader loader = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance;

			m_Product = loader.productInfo.Find(info => info.PackageName == value.PackageName);

			if (m_Product != null && Caption != null)
			{
				Caption.TextID = m_Product.DisplayNameId;
			}
		}
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		GuiButton accept = GetChild<GuiButton>(ACCEPT_BUTTON, false);
		GuiButton close = GetChild<GuiButton>(CLOSE_BUTTON, false);

		if (accept != null)
		{
			accept.Released += OnAcceptReleased;
		}

		if (close != null)
		{
			close.Released += (GuiButton button) => { Close(); };
		}
	}

	private void OnAcceptReleased(GuiButton button)
	{
		// Opened while this popup is still stacked, so the detail popup is shown rather than the offer again.
		if (m_Product != null)
		{
			GuiFrontendTelrotro.DisplayProductDetailPopup(m_Product, null, true);
		}

		Close();
	}
}
