/// <summary>
/// The hub's button of the current offer: shown while it is let be visible and an offer is assigned; a tap
/// opens the offer popup.
/// </summary>
public sealed class GuiViewOffersButton : GuiView
{
	private GuiButton m_Button;
	private bool m_Visible = true;
	private ShopSettings.ProductOffer m_Offer;

	public bool Visible
	{
		get { return m_Visible; }
		set
		{
			m_Visible = value;
			Refresh();
		}
	}

	public ShopSettings.ProductOffer AssignOffer
	{
		get { return m_Offer; }
		set
		{
			m_Offer = value;
			Refresh();
		}
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_Button = GetChild<GuiButton>(true);

		if (m_Button != null)
		{
			m_Button.Released += OnButtonReleased;
		}

		Refresh();
	}

	private void OnButtonReleased(GuiButton button)
	{
		GuiViewPopupOffer popup = Frontend.PushView<GuiViewPopupOffer>();

		if (popup != null)
		{
			popup.AssignOffer = m_Offer;
		}
	}

	private void Refresh()
	{
		if (m_Button != null)
		{
			m_Button.IsVisible = m_Visible && !string.IsNullOrEmpty(m_Offer.PackageName);
		}
	}
}
