using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GUI product item base renderer.
/// </summary>
public abstract class GuiProductItemRendererBase<T> : GuiProductItemRendererBase where T : GuiProductInfoBase, new()
{
	#region CONSTANTS
	private const string MODEL_SMALL		= "ModelSmall_";
	private const string MODEL_FEATURE		= "Box/Bottom/LGroup/Bottom/Feature{0}/Text";
	private const string INSTANCE_IDENT		= " (Instance)";
	#endregion

	#region MEMBERS

	/// <summary>
	/// List of actual page
	/// </summary>
	protected List<T>			m_ActualPage;

	/// <summary>
	/// m_DefaultMaterial
	/// </summary>
	protected	Material		m_DefaultMaterial;
	
	// SCROLLER REFERENCE
	private GuiScrollingList	m_Scroller;

	#endregion
	
	#region PROTECTED

	/// <summary>
	/// Initializes a new instance of the <see cref="GuiProductItemRendererBase"/> class.
	/// </summary>
	protected GuiProductItemRendererBase( ) {}
	
	/// <summary>
	/// Gets the scroller.
	/// </summary>
	/// <value>
	/// The scroller.
	/// </value>
	public GuiScrollingList scroller
	{
		get { return m_Scroller; }
	}

	#endregion

	#region TEMPLATE METHODS
	/// <summary>
	/// Raises the clear data event.
	/// </summary>
	protected override void OnClearData( )
	{
		// Clearing data resets every tile to the loading placeholder and drops its box art
		// material.
		DisplayLoadImages();
	}

	/// <summary>
	/// Raises the initialize event.
	/// </summary>
	protected override void OnInitialize( )
	{
		base.OnInitialize();

		// TAKES DEFAULT MATERIAL AND CREATE NEW INSTANCE
		m_DefaultMaterial = new Material(this.GetChild<GuiImage>("/ModelSmall_0/Box/ModelImage", true).Material);

		// TAKES REFERENCE OF SCROLLING LIST
		m_Scroller = Parent.GetComponent<GuiScroller>();

		// PREPARING ACTUAL PAGE SIZE
		m_ActualPage = new List<T>();

		// PREPARE ITEMS
		PrepareGuiProductInfo();
	}

	/// <summary>
	/// Raises the deinitialize event.
	/// </summary>
	protected override void OnDeinitialize( )
	{
		// CLEANUP DEFAULT MATERIALS
		if (m_DefaultMaterial)
		{
			// This renderer created the material copy, so it destroys it here.
			Destroy(m_DefaultMaterial);
			m_DefaultMaterial = null;
		}

		// CLEANUP ACTUAL PAGE LIST
		m_ActualPage = null;

		// CLEANUP DATA
		m_Scroller = null;

		base.OnDeinitialize();
	}

	/// <summary>
	/// Raises the item data event.
	/// </summary>
	/// <param name='pinfo'>
	/// Pinfo.
	/// </param>
	/// <param name='index'>
	/// Index.
	/// </param>
	protected virtual void OnItemData( ProductInfo pinfo, int index, bool shop = true )
	{
		if (m_ActualPage[index].m_NewBadge != null)
		{
			m_ActualPage[index].m_NewBadge.IsVisible =
				ProductIndexLoader.Instance.IsNew(pinfo, shop);
		}
		
		// A stored value of 1 under the package name marks the product as ready; a missing key
		// reads as 0 and hides the Ready group.
		if( PlayerPrefs.GetInt(pinfo.PackageName) == 1 )
		{	
			m_ActualPage[index].m_Group.GetChild<GuiGroup>("/Ready", false).IsVisible = true;
		}
		else
		{	
			m_ActualPage[index].m_Group.GetChild<GuiGroup>("/Ready", false).IsVisible = false;
		}
	}
	
	/// <summary>
	/// Raises the data event.
	/// </summary>
	protected sealed override void OnData( )
	{
		// OnData can run before OnInitialize or after OnDeinitialize; then it does nothing.
		if (data == null || m_ActualPage == null)
		{
			return;
		}
		
		ProductInfo[] elements = ProductIndexLoader.Instance.GetFilteredItems(E_ProductType.None);
		if (elements == null)
		{
			return;
		}
		
		// Page k starts at element k * itemsPerPage; with 6 tiles per page, page 2 covers elements
		// 12 to 17.
		int index = ItemIndex * itemsPerPage, actual = 0;
		for (int i = 0; i < itemsPerPage; ++i)
		{
			actual = (index + i);
			// Slots past the end of the filtered list are hidden, so a short last page shows only
			// its real products.
			if (actual < elements.Length) 
			{
				// DISPLAY GROUP
				if (!m_ActualPage[i].m_Group.IsVisible)
				{
					m_ActualPage[i].m_Group.IsVisible = true;
				}

				// Art slots are indexed by tile position i, not by element index actual.
				if (data.m_Arts[i] == null)
				{
					DisplayLoadImage(i);
				}
				else
				{					
					// SET PRODUCT INFO
					m_ActualPage[i].m_Type 			= data.m_Arts[i].type;
					m_ActualPage[i].m_ItemIndex	= data.m_Arts[i].index;

					// PRODUCT TYPE SPECIFIC DATA
					OnItemData(elements[actual], i);

					// IS MATERIAL SET AND IS IT ON THE LIST?
					if (elements[actual].BoxArt != null)
					{
						if (elements[actual].ProductType == E_ProductType.Model)
						{
							DisplayModelImage(i);
						}
						else 
						{
							DisplayNonModelImage(i);
						}
					}
					else
					{
						DisplayLoadImage(i);
					}
				}
			}
			else
			{
				m_ActualPage[i].m_Group.IsVisible = false;
			}
		}
	}
	
	/// <summary>
	/// Raises the data changed event.
	/// </summary>
	protected sealed override void DataChanged( )
	{
		if (m_ActualPage != null)
		{
			for (int i = 0; i < m_ActualPage.Count; ++i)
			{
				T currentInfo = m_ActualPage[i];
				currentInfo.Invalidate();
			}
		}
	}
	#endregion

	#region OWN METHODOS
	
	private void DisplayLoadImages()
	{
		if (m_ActualPage != null)
		{
			for (int i = 0; i < m_ActualPage.Count; ++i)
			{
				DisplayLoadImage(i);
			}
		}
	}
	
	/// <summary>
	/// Initializes product/product pages - preparing the GUI elements to work with it.
	/// </summary>
	private void PrepareGuiProductInfo( )
	{
		string name			= string.Empty;
		GuiGroup sample		= null, current = null;
		int cnt				= 0;

		// Every created tile is cloned from the first tile, ModelSmall_0, while taking the parent
		// and position of its own placeholder.
		GuiGroup template	= this.GetChild<GuiGroup>(MODEL_SMALL + cnt);

		// Tiles already instanced under the " (Instance)" name are reused; otherwise the next
		// ModelSmall_N placeholder is cloned and hidden. The loop ends at the first index with
		// neither.
		do
		{
			// DEFINE INSTANCE NAME OF CURRENT ELEMENT
			name			= MODEL_SMALL + cnt + INSTANCE_IDENT;
			
			// GET THE INSTANCE IF ALREADY EXIST
			current			= this.GetChild<GuiGroup>(name);
			if (current == null)
			{
				// IF SETUPED SPRITE IS ON ITS PLACE - CREATE INSTANCE OF IT
				sample		= this.GetChild<GuiGroup>(MODEL_SMALL + cnt);
				if (sample != null)
				{
					// INITIALIZE ITEM INSTANCE
					GuiBehaviour instance				= template.Instantiate();
					current								= instance.GetComponent<GuiGroup>();
					current.Name						= name;
					current.GuiTransform.Parent			= sample.GuiTransform.Parent;
					current.GuiTransform.LocalPosition	= sample.GuiTransform.LocalPosition;
					// The placeholder is hidden so only its clone is drawn in that spot.
					sample.IsVisible					= false;
				}
				else
				{
					// BREAK IF IT ISNT THERE
					break;
				}
			}
			
			// CREATE REFERENCE OBJECT
			T item			= new T();
			item.Init(current, m_Scroller, m_DefaultMaterial);
			
			// ADD IT AT THE END OF LIST
			m_ActualPage.Add(item);
			
			// SIGN CURRENT INSTANCE (TILE)
			++cnt;
			
		} while (current != null || sample != null);
	}

	/// <summary>
	/// Displaies the load image.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	private void DisplayLoadImage( int index )
	{
		// Runs only while the placeholder is hidden, so calling it again on a loading tile changes
		// nothing.
		if( !m_ActualPage[index].m_LoadingImage.IsVisible )
		{
			m_ActualPage[index].m_ModelImage.IsVisible = false;
			m_ActualPage[index].m_OtherImage.IsVisible = false;
			
			// Resetting both images to the default material drops any reference to the earlier
			// product's art.
			m_ActualPage[index].m_OtherImage.Material = m_DefaultMaterial;
			m_ActualPage[index].m_ModelImage.Material = m_DefaultMaterial;

			m_ActualPage[index].m_LoadingImage.IsVisible = true;
		}
	}
	
	/// <summary>
	/// Displaies the model image.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	private void DisplayModelImage( int index )
	{
		DisplayImage(m_ActualPage[index].m_ModelImage, index);
	}

	/// <summary>
	/// Displaies the non model image.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	private void DisplayNonModelImage( int index )
	{			
		DisplayImage(m_ActualPage[index].m_OtherImage, index);
	}
	
	private void DisplayImage( GuiImage img, int index )
	{
		// The material slot matches the tile index, just like data.m_Arts.
		img.Material = data.m_Materials[index];
		m_ActualPage[index].m_LoadingImage.IsVisible = false;
		img.IsVisible = true;
	}
	#endregion
}
