using System;
using UnityEngine;

public sealed class GuiProductInfoCollection : GuiProductInfoBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="GuiProductInfoCollection"/> class.
	/// </summary>
	public GuiProductInfoCollection( ) : base() {}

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
	}

	/// <summary>
	/// Invalidates the this type (GuiCollectionInfo).
	/// </summary>
	public override void Invalidate()
	{
		base.Invalidate();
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
			
			return false;
		};
		
		// DISPLAY IT
		GuiFrontendTelrotro.DisplayProductDetailPopup(pi, onApply, false);
		
		// Returns null because the popup, not the caller, handles the tap.
		return null;
	}
	
	/// <summary>
	/// Changing image depends of states.
	/// </summary>
	/// <param name="st">St.</param>
	public override void SwitchGroup( E_ProductStatus st = E_ProductStatus.None )
	{
		// Switching to the current state is skipped, so repeated refreshes don't reset visibility.
		if (m_ActualState == st)
		{
			return;
		}
		
		switch (st)
		{
		case E_ProductStatus.Ready:
			m_ReadyGroup.IsVisible 			= true;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= false;
			break;
		
		case E_ProductStatus.Downloading:
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= true;
			m_GetGroup.IsVisible 			= false;
			break;
			
		case E_ProductStatus.Get:
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= true;
			break;

		// Update hides all three groups, the same as the default.
		case E_ProductStatus.Update:
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= false;
			break;
			
		default:
			m_ReadyGroup.IsVisible 			= false;
			m_DownloadingGroup.IsVisible 	= false;
			m_GetGroup.IsVisible 			= false;
			break;
		}
		
		m_ActualState = st;
	}
}
