/// <summary>
/// Shows one product in the popup. The parts label gets text 4101 for models, 4104 for bargains and
/// 4103 otherwise, and the count shows NumberOfItems. A one-entry load array and a single data page
/// are created for the product. Initialization suspends and disables the scroller, and
/// OnUpdateReleased closes the popup.
/// </summary>
public sealed class GuiViewPopupProductStandard : GuiViewPopupProductBase<GuiProductModelRenderer>
{
	/************************************************************************************************************************/
	/************************************************************************************************************************/
	
	//	Common Protected Methods
	
	/************************************************************************************************************************/
	/************************************************************************************************************************/
	
	protected override void AboutProduct(ProductInfo inf)
	{
		m_PartsLabel.Text = TextDatabase.Localize[(inf.ProductType == E_ProductType.Model) ? 4101 : ((inf.ProductType == E_ProductType.Bargain) ? 4104 : 4103)];
		m_PartsCount.Text = inf.NumberOfItems.ToString();
		
		int cnt = 1;

		m_ToLoad = new ProductInfo[cnt];
		m_ToLoad[cnt - 1] = inf;
		
		m_DataProvider.CreatePages(cnt);
	}
	
	
	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_Scroller.IsSuspended = true;
		m_Scroller.IsEnabled = false;

		
		m_Initialized = true;
	}

	protected override void OnDeinitialize()
	{
		base.OnDeinitialize();
	}

	private void OnUpdateReleased(GuiButton button)
	{
		Close();
	}
}
