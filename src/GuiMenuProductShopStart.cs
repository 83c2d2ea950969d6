/// <summary>
/// Start screen with four buttons, one for each of Model, Bargain, Paint and Sticker. A press
/// pushes the shop view through Frontend.PushView and, only if the pushed view is a
/// GuiMenuProductShop, selects that category and closes this menu. If not, this menu stays open.
/// Escape returns false.
/// </summary>
public sealed class GuiMenuProductShopStart : GuiMenu
{
	private GuiButton m_buttonModels;

	private GuiButton m_buttonBundles;

	private GuiButton m_buttonPaints;

	private GuiButton m_buttonStickers;

	public GuiMenuProductShopStart()
	{
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		m_buttonModels = GetChild<GuiButton>("buttons/button_models");
		m_buttonBundles = GetChild<GuiButton>("buttons/button_bundles");
		m_buttonPaints = GetChild<GuiButton>("buttons/button_paints");
		m_buttonStickers = GetChild<GuiButton>("buttons/button_stickers");
		m_buttonModels.Released = delegate
		{
			OpenShopCategory(E_ProductType.Model);
		};
		m_buttonBundles.Released = delegate
		{
			OpenShopCategory(E_ProductType.Bargain);
		};
		m_buttonPaints.Released = delegate
		{
			OpenShopCategory(E_ProductType.Paint);
		};
		m_buttonStickers.Released = delegate
		{
			OpenShopCategory(E_ProductType.Sticker);
		};
	}

	protected override void OnDeinitialize()
	{
		base.OnDeinitialize();
	}

	protected override void OnVisible()
	{
		base.OnVisible();
	}

	protected override void OnHidden()
	{
		base.OnHidden();
	}

	protected override bool OnEscape()
	{
		return false;
	}

	private void OpenShopCategory(E_ProductType cat)
	{
		GuiView guiView = Frontend.PushView(GuiFrontendHub.viewName_ScreenShop);
		if ((bool)(guiView as GuiMenuProductShop))
		{
			GuiMenuProductShop guiMenuProductShop = guiView as GuiMenuProductShop;
			guiMenuProductShop.SetProductCategory(cat);
			Close();
		}
	}
}
