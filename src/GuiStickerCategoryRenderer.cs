/*
 * Category list row that adds a shop image to the base category renderer and keeps it hidden by
 * default.
 */
using UnityEngine;


public sealed class GuiStickerCategoryRenderer : GuiCategoryRenderer
{
	private const string IMG_SHOP = "/Item/ShopImage";

	private GuiImage m_ShopImage;


	/// <summary>
	/// Write-only; writes are ignored while m_ShopImage is null.
	/// </summary>
	public bool showShopImage
	{
		set
		{
			if(m_ShopImage != null)
			{
				m_ShopImage.IsVisible = value;
			}
		}
	}


	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_ShopImage = this.GetChild<GuiImage>(IMG_SHOP, false);
		showShopImage = false;
	}
}
