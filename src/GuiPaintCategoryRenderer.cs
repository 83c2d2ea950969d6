/*
 * Adds an optional shop image to the category renderer; the image is found once at initialization
 * and stays hidden until a caller sets showShopImage.
 */
using UnityEngine;
public class GuiPaintCategoryRenderer : GuiCategoryRenderer
{
	//--------------------------------------
	// CONST
	//--------------------------------------
	private const string IMG_SHOP = "/Item/ShopImage";	
	
	//--------------------------------------
	// VARIABLES
	//--------------------------------------
	private GuiImage m_ShopImage;
	
	//--------------------------------------
	// GET / SET
	//--------------------------------------
	public bool showShopImage 
	{
		set
		{
			// Before initialization, or when the child is missing, the value is dropped and not
			// stored for later.
			if(m_ShopImage != null)
			{
				m_ShopImage.IsVisible = value;
			}
		}
	}
	
	//--------------------------------------
	// CALLBACK FUNCTIONS
	//--------------------------------------
    protected override void OnInitialize()
	{
		base.OnInitialize();
		
		m_ShopImage = GetChild<GuiImage>(IMG_SHOP, false);
		// Starts the image hidden, whatever its visibility was before.
		showShopImage = false;
	}

}
