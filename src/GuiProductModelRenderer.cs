/*
 * Shows one box-art image for a list item: a loading image until page data arrives, then either
 * the model image or the non-model image using the page's first material. Assigning data runs
 * OnData, which picks the image from the raw product info of the first art entry. Clearing, hiding
 * and deinitializing set data to null, and clearing and hiding also put back the loading image.
 * OnInitialize must run before data is set, because the display methods use the image fields it
 * fills.
 */
using UnityEngine;

/// <summary>
/// GUI product item renderer.
/// </summary>
public class GuiProductModelRenderer : GuiListItemRenderer
{
	#region CONSTANTS
	
	private const string NAME_BOXART_IMG_MODEL			= "/Box/BoxArt";
	private const string NAME_BOXART_IMG_LOAD			= "/Box/LoadingImg";
	private const string NAME_BOXART_IMG_NON_MODEL		= "/Box/StickersImage";
	
	#endregion

	#region MEMBERS
	private GuiImage		m_BoxArtModel;
	private	GuiImage		m_BoxArtLoad;
	private	GuiImage		m_BoxArtNonModel;
	/// <summary>
	/// Taken from the model image at initialization and put back on both art images whenever the
	/// loading image is shown.
	/// </summary>
	private Material		m_DefaultMaterial;
	
	private PageData		m_Data;
	
	#endregion

	#region PROPERTIES

	public PageData data
	{
		protected get
		{
			return m_Data;
		}
		set 
		{ 
			m_Data = value;
			// Runs on every assignment, null included; null returns early, so callers that clear
			// data show the loading image themselves.
			OnData();
		}
	}
	
	#endregion

	#region TEMPLATE_METHODS
	protected override void OnClearData()
	{
		data = null;
		DisplayLoadImage();
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		
		// INITIALIZE DATA
		m_BoxArtModel 		= this.GetChild<GuiImage>(NAME_BOXART_IMG_MODEL, false);
		m_BoxArtModel.IsVisible = false;
		
		m_BoxArtLoad 		= this.GetChild<GuiImage>(NAME_BOXART_IMG_LOAD, false);
		m_BoxArtLoad.IsVisible = true;
		
		m_BoxArtNonModel 	= this.GetChild<GuiImage>(NAME_BOXART_IMG_NON_MODEL, false);
		m_BoxArtNonModel.IsVisible = false;

		// COPY DEFAULT MATERIAL
		m_DefaultMaterial = m_BoxArtModel.Material;
	}

	protected override void OnDeinitialize()
	{
		data = null;
		
		m_BoxArtModel 		= null;
		m_BoxArtLoad 		= null;
		m_BoxArtNonModel 	= null;
		m_DefaultMaterial	= null;

		base.OnDeinitialize();
	}

	protected override void OnHidden()
	{
		data = null;
		DisplayLoadImage();
	}
	#endregion

	#region OWN_METHODS
	
	private void OnData()
	{
		if (data == null)
		{
			return;
		}
		
		// IS MATERIAL SET AND IS IT ON THE LIST?
		if (data.m_Materials[0] != null && data.m_Arts[0] != null)
		{
			BoxArt art = data.m_Arts[0];
			// The raw product's ProductType chooses between the model and non-model image.
			ProductInfo raw = ProductIndexLoader.Instance.GetRawItem(art.index, art.type);
			if (raw.BoxArt != null)
			{
				if (raw.ProductType == E_ProductType.Model)
				{
					DisplayModelImage();
				}
				else 
				{
					DisplayNonModelImage();
				}
			}
			else
			{
				DisplayLoadImage();
			}
		}
		else
		{
			DisplayLoadImage();
		}
	}
	
	/// <summary>
	/// Displaies the load image.
	/// </summary>
	protected virtual void DisplayLoadImage()
	{
		m_BoxArtNonModel.IsVisible 		= false;
		m_BoxArtModel.IsVisible 		= false;

		m_BoxArtNonModel.Material 		= m_DefaultMaterial;
		m_BoxArtModel.Material 			= m_DefaultMaterial;
		
		m_BoxArtLoad.IsVisible 			= true;
	}
	
	/// <summary>
	/// Displaies the model image.
	/// </summary>
	private void DisplayModelImage()
	{
		// The other art image is hidden first so at most one art image is visible.
		m_BoxArtNonModel.IsVisible 		= false;
		DisplayModel(m_BoxArtModel);
	}
	
	/// <summary>
	/// Displaies the non model image.
	/// </summary>
	private void DisplayNonModelImage()
	{			
		m_BoxArtModel.IsVisible 		= false;
		DisplayModel(m_BoxArtNonModel);
	}
	
	/// <summary>
	/// Displaies the model.
	/// </summary>
	/// <param name='img'>
	/// Image.
	/// </param>
	protected virtual void DisplayModel( GuiImage img )
	{
		// Material, visibility and the loading image change only when the material differs from
		// the current one.
		if (img.Material != data.m_Materials[0])
		{
			img.Material							= data.m_Materials[0];
			img.IsVisible 							= true;
			m_BoxArtLoad.IsVisible					= false;
		}
	}

	
	#endregion
}
