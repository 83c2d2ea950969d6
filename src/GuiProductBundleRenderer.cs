/*
 * Adds "Owned" and "Free" badges to the product model renderer's box art; both start hidden. After
 * the base displays an image, the product for the first art entry is looked up. A purchased
 * product shows Owned; otherwise a free product shows Free. While the loading image is displayed,
 * neither badge shows.
 */
using UnityEngine;

public sealed class GuiProductBundleRenderer : GuiProductModelRenderer
{
	private const string NAME_BOXART_GROUP_OWNED = "/Box/Owned";
	private const string NAME_BOXART_GROUP_FREE = "/Box/Free";

	private GuiGroup	m_OwnedGroup;
	private GuiGroup	m_FreeGroup;

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_OwnedGroup = GetChild<GuiGroup>(NAME_BOXART_GROUP_OWNED);
		m_OwnedGroup.IsVisible = false;

		m_FreeGroup = GetChild<GuiGroup>(NAME_BOXART_GROUP_FREE);
		m_FreeGroup.IsVisible = false;
	}

	protected override void OnDeinitialize()
	{
		m_OwnedGroup = null;
		m_FreeGroup = null;

		base.OnDeinitialize();
	}

	protected override void DisplayModel(GuiImage img)
	{
		base.DisplayModel(img);
		// Both badges are reset first, so a badge from the previous product never stays on.
		m_OwnedGroup.IsVisible =
		m_FreeGroup.IsVisible = false;
		if(img.IsVisible)
		{
			ProductIndexLoader loader = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance;
			// Only the first art entry decides the badge, so data.m_Arts must have at least one
			// element.
			ProductInfo pi = loader.GetRawItem(data.m_Arts[0].index, data.m_Arts[0].type);
			if(null!=pi)
			{
				// Purchase is checked first, so a product that is both free and purchased shows
				// only Owned.
				if(loader.IsPurchased(pi))
				{
					m_OwnedGroup.IsVisible = true;
				}
				else if(loader.IsFree(pi))
				{
					m_FreeGroup.IsVisible = true;
				}
			}
		}
	}

	protected override void DisplayLoadImage()
	{
		m_OwnedGroup.IsVisible =
		m_FreeGroup.IsVisible = false;
		base.DisplayLoadImage();
	}
}
