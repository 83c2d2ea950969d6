/*
 * Runs the photo gallery menu inside the hub. It wires the back button and initializes the first
 * gallery inventory found among its children. It also listens to the hub's album event and the
 * photo editor's show event. Showing the menu, or closing the editor, refreshes the items and
 * reopens the gallery through Hub.Instance.
 */
using UnityEngine;
using Common;

public class GuiMenuPhotoGallery : GuiMenu
{
	private GuiPhotoGalleryInventory		m_PhotoGalleryInventory;
	
	protected override void OnInitialize()
	{
		base.OnInitialize();
		
		// The back button is optional, so wiring is skipped when none is found.
		if (m_buttonBack)
		{
			m_buttonBack.Released = (button) =>
			{
				ButtonBack();
			};
		}

		GuiPhotoGalleryInventory[] photoInventory = GetComponentsInChildren<GuiPhotoGalleryInventory>(true);
		m_PhotoGalleryInventory = (photoInventory.Length > 0) ? photoInventory[0] : null;
		if (null != m_PhotoGalleryInventory)
		{
			m_PhotoGalleryInventory.OnInitialize();
		}

		Hub.Instance.ShowPhotoAlbum += OnShowPhotoAlbum;
		PhotoEditor.Instance.ShowPhotoEditor += OnShowPhotoEditor;
	}
	
	protected override void OnDeinitialize()
	{
		if (null != Hub.Instance)
		{
			Hub.Instance.ShowPhotoAlbum -= OnShowPhotoAlbum;
		}
		
		if (null != PhotoEditor.Instance)
		{
			PhotoEditor.Instance.ShowPhotoEditor -= OnShowPhotoEditor;
		}
		
		base.OnDeinitialize();
	}
	
	protected override void OnVisible()
	{
		base.OnVisible();
        
		m_PhotoGalleryInventory.RefreshItems();
        Hub.Instance.OpenPhotoGallery();
    }
	
	protected override void OnHidden()
	{
		base.OnHidden();
	}
		
	protected override void OnUpdate()
	{
		base.OnUpdate();
	}
	
	private void OnShowPhotoAlbum(bool show)
	{
		m_PhotoGalleryInventory.Show(show, Frontend);
	}	
	
	private void OnShowPhotoEditor(bool show, int modelNameId, string packageName)
	{
		// Only closing the editor triggers a refresh, so edits and deletions appear in the
		// gallery.
		if (!show && (null != m_PhotoGalleryInventory))
		{
			m_PhotoGalleryInventory.RefreshItems();
			Hub.Instance.OpenPhotoGallery();
		}
	}	
	
	/// <summary>
	/// Closes this menu, hides the album if one exists, then returns the hub to its main view.
	/// </summary>
	private void ButtonBack()
	{
		Close(true);

		if (PhotoAlbum.Instance != null)
		{
			PhotoAlbum.Instance.Show(false);
		}

		Hub.Instance.OpenHub();
	}
	
	protected override bool OnEscape()
	{
		if (GuiEvent.Current.EventType == GuiEvent.Type.KeyUp)
		{
			ButtonBack();
			return true;
			
		}
		return false;
	}
}
