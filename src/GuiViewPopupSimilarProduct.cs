/// <summary>
/// Shows a small popup describing a similar product. ProductData fills the description and name
/// from the product's text IDs, empties the price, and picks the accept button label by product
/// type. That label is 4150 for models, 4152 for bargains, 4151 for paints, 4153 for stickers and 0
/// for any other type. MoveTo recentres the popup horizontally on the given transform's centre x
/// while keeping its own y. The popup closes through the close button wired in OnInitialize, or
/// through a tap handled by GuiUtility.TryCloseViewOnTap against the base path.
/// </summary>
public sealed class GuiViewPopupSimilarProduct : GuiViewPopupYesNo
{
	private const string NAME_BASE = "/SimilarPopup";
	private const string NAME_TEXT_LABEL = "/SimilarPopup/TextLabel";
	private const string NAME_PRICE = "/SimilarPopup/Price";
	private const string NAME_MAIN = "/SimilarPopup/Name";
	private const string NAME_BT_LABEL = "/SimilarPopup/AcceptButton/Label";

	private GuiButton m_ButtonClose;
	private GuiText m_TextLabel;
	private GuiText m_TextPrice;
	private GuiText m_TextName;
	private GuiText m_ButtonLabel;

	/************************************************************************************************************************/
	/************************************************************************************************************************/

	// Common Public Methods
	
	/************************************************************************************************************************/
	/************************************************************************************************************************/

	public void ProductData(ProductInfo inf)
	{
		m_TextLabel.TextID = inf.DescriptionId;
		
		m_TextName.TextID = inf.DisplayNameId;
		
		m_TextPrice.Text = string.Empty;
		
		m_ButtonLabel.TextID = CheckProductTypeToLocalize(inf.ProductType);
	}

	public void MoveTo(GuiTransform t)
	{
	    GuiTransform tr = this.Root.GuiTransform;
        GuiTransformExtension.MoveCenterTo(tr, t.LocalPosition.center.x, tr.LocalPosition.center.y);
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_TextLabel = GetChild<GuiText>(NAME_TEXT_LABEL);
		m_TextPrice = GetChild<GuiText>(NAME_PRICE);
		m_TextName = GetChild<GuiText>(NAME_MAIN);
		m_ButtonLabel = GetChild<GuiText>(NAME_BT_LABEL);
		m_ButtonClose = GetChild<GuiButton>(CLOSE_BUTTON);
		
		m_ButtonClose.Released = delegate (GuiButton button) {
			Close();
		};
	}

	protected override void OnDeinitialize()
	{
		base.OnDeinitialize();
	}

	protected override void OnHandleEvent()
	{
		base.OnHandleEvent();

		GuiUtility.TryCloseViewOnTap(this, NAME_BASE, true);
	}

	private int CheckProductTypeToLocalize(E_ProductType type)
	{
		//adjusting localization for this view:
		switch (type)
		{
		case E_ProductType.Model:
			return 4150;
		case E_ProductType.Bargain:
			return 4152;
		case E_ProductType.Paint:
			return 4151;
		case E_ProductType.Sticker:
			return 4153;
		}
		return 0;
	}
}
