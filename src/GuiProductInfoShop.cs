using System;
using UnityEngine;

public sealed class GuiProductInfoShop : GuiProductInfoBase
{	
	#region CONSTANTS
	private const string MODEL_PRICE			= "/Price";
	private const string MODEL_PRICE_LABEL		= "/Price/Label";
	private const string MODEL_FREE				= "/Free";
	private const string MODEL_SOON				= "/Soon";
	private const string MODEL_OFFER			= "/Offer";
	private const string MODEL_GIFT				= "/Expert";

	#endregion

	#region MEMBERS
	/// <summary>
	/// The m_price text.
	/// </summary>
	public GuiText	m_PriceText;
	
	/// <summary>
	/// m_Price.
	/// </summary>
	public float	m_Price;
	
	/// <summary>
	/// The m_price group.
	/// </summary>
	private GuiGroup		m_PriceGroup;
	
	/// <summary>
	/// The m_free group.
	/// </summary>
	private GuiGroup		m_FreeGroup;

	/// <summary>
	/// The m_soon group.
	/// </summary>
	private GuiGroup		m_SoonGroup;

	/// <summary>
	/// The m_offer group.
	/// </summary>
	private GuiGroup		m_OfferGroup;

	/// <summary>
	/// The m_gift group.
	/// </summary>
	private GuiGroup		m_GiftGroup;

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="GuiProductInfoShop"/> class.
	/// </summary>
	public GuiProductInfoShop( ) : base() {}

	/// <summary>
	/// Init the specified group scroller and defMat.
	/// </summary>
	/// <param name='group'>
	/// Group.
	/// </param>
	/// <param name='scroller'>
	/// Scroller.
	/// </param>
	/// <param name='defMat'>
	/// Def mat.
	/// </param>
	public override void Init (GuiGroup group, GuiScrollingList scroller, Material defMat)
	{
		base.Init(group, scroller, defMat);
		
		// INIT PRICE TEXT IMAGE
		m_PriceText = m_Group.GetChild<GuiText>(MODEL_PRICE_LABEL, false);
		
		// INIT RELATED GROUPS
		m_PriceGroup = m_Group.GetChild<GuiGroup>(MODEL_PRICE, false);
		m_PriceGroup.IsVisible = false;
		
		m_FreeGroup = m_Group.GetChild<GuiGroup>(MODEL_FREE, false);
		m_FreeGroup.IsVisible = false;

		m_SoonGroup = m_Group.GetChild<GuiGroup>(MODEL_SOON, false);
		m_SoonGroup.IsVisible = false;

		m_OfferGroup = m_Group.GetChild<GuiGroup>(MODEL_OFFER, false);
		m_OfferGroup.IsVisible = false;

		m_GiftGroup = m_Group.GetChild<GuiGroup>(MODEL_GIFT, false);
		m_GiftGroup.IsVisible = false;
	}
	
	/// <summary>
	/// Invalidates the this type (GuiShopInfo).
	/// </summary>
	public override void Invalidate ()
	{
		base.Invalidate();
		// -1 marks that no price has been set for the tile yet.
		m_Price = -1;

		// DEFAULT PRICE
		if( m_OfferGroup )
		{
			m_OfferGroup.IsVisible = false;
		}
	}
	
	/// <summary>
	/// Releseds the action.
	/// </summary>
	protected override ProductInfo ReleasedAction()
	{
		ProductInfo pi = base.ReleasedAction();
		if (pi == null)
		{
			return null;
		}

		// PREPARE FUNCTION TO CALL IF ACCEPTED FROM POPUP
		Func<bool> onApply = delegate()
		{
			if (ProductIndexLoader.Instance.IsInCache(pi))
			{
				if (pi.ProductType == E_ProductType.Model)
				{
					Hub.Instance.TryToBuildModel(pi.PackageName);
				}
				return false;
			}
			
			GuiFrontendTelrotro.ShowError(E_Error.ShopNotInitializedYet);
			return false;
		};

		// DISPLAY IT
		GuiFrontendTelrotro.DisplayProductDetailPopup(pi, onApply, true);
		
		return null;
	}

	/// <summary>
	/// Changing image depends of states.
	/// </summary>
	/// <param name="st">St.</param>
	public override void SwitchGroup( E_ProductStatus st = E_ProductStatus.None )
	{
		// Each state shows exactly one of the six groups, and default hides them all. The offer
		// and gift badges are kept apart and set by SetOffer and SetGift.
		if (m_ActualState == st)
		{
			return;
		}
		
		switch (st)
		{
		case E_ProductStatus.Ready:
			m_PriceGroup.IsVisible 			= false;
			m_FreeGroup.IsVisible 			= false;
			m_ReadyGroup.IsVisible 			= true;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= false;
			m_SoonGroup.IsVisible			= false;
			break;
			
		case E_ProductStatus.Buy:
			m_PriceGroup.IsVisible 			= true;
			m_FreeGroup.IsVisible 			= false;
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= false;
			m_SoonGroup.IsVisible			= false;
			break;
		
		case E_ProductStatus.Free:
			m_PriceGroup.IsVisible 			= false;
			m_FreeGroup.IsVisible 			= true;
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= false;
			m_SoonGroup.IsVisible			= false;
			break;
			
		case E_ProductStatus.Downloading:
			m_PriceGroup.IsVisible 			= false;
			m_FreeGroup.IsVisible 			= false;
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= true;
			m_GetGroup.IsVisible 			= false;
			m_SoonGroup.IsVisible			= false;
			break;
			
		case E_ProductStatus.Get:
			m_PriceGroup.IsVisible 			= false;
			m_FreeGroup.IsVisible 			= false;
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= true;
			m_SoonGroup.IsVisible			= false;
			break;
		
		case E_ProductStatus.Soon:
			m_PriceGroup.IsVisible 			= false;
			m_FreeGroup.IsVisible 			= false;
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= false;
			m_SoonGroup.IsVisible			= true;
			break;

		default:
			m_PriceGroup.IsVisible 			= false;
			m_FreeGroup.IsVisible 			= false;
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= false;
			m_SoonGroup.IsVisible			= false;
			break;
		}
		
		m_ActualState = st;
	}

	public void SetOffer (bool val)
	{
		// The visibility is written only when it changes.
		if( m_OfferGroup.IsVisible != val )
		{
			m_OfferGroup.IsVisible = val;
		}
	}

	public void SetGift (bool val)
	{
		if( m_GiftGroup.IsVisible != val )
		{
			m_GiftGroup.IsVisible = val;
		}
	}
}
