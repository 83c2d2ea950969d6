using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The photos of one model in the photo editor: thumbnails in scrollerGrid and the rendered photos
/// in the menu's EditedPhotoGroup. Tapping a thumbnail opens the photo, or deletes it while the
/// menu manages photos; scrolling the edited photos opens the one scrolled to, and tapping the
/// open photo shows it full screen.
/// </summary>
public class GuiPhotoEditorPhotosInventory : MonoBehaviour, IGuiListDataProvider
{
	private const string IMAGE_DELETE = "Delete";

	/// <summary>
	/// Data provider of the edited photos: the open photo shows its render, the others their
	/// thumbnails.
	/// </summary>
	private class EditedPhotosProvider : IGuiListDataProvider
	{
		private GuiPhotoEditorPhotosInventory m_Owner;
		private Material m_TemplateMaterial;

		public EditedPhotosProvider(GuiPhotoEditorPhotosInventory owner)
		{
			m_Owner = owner;
		}

		void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
		{
			GuiImage image = renderer.GetChild<GuiImage>(false);
			if (null == image)
			{
				return;
			}
			if (null == m_TemplateMaterial)
			{
				m_TemplateMaterial = image.Material;
			}

			ItemPhoto item = m_Owner.m_Items[index];
			image.Material = (null != item.materialRender) ? item.materialRender : m_Owner.GetThumbnailMaterial(item, m_TemplateMaterial);
			image.IsVisible = true;
		}

		int IGuiListDataProvider.ItemsCount { get { return m_Owner.m_Items.Count; } }
	}

	private GuiScroller m_ScrollerGrid;
	private GuiMenuPhotoEditor m_Menu;
	private EditedPhotosProvider m_EditedPhotos;
	private Material m_GridTemplateMaterial;

	private string m_PackageName;
	private PhotoMeta m_Meta;
	private List<ItemPhoto> m_Items = new List<ItemPhoto>();

	static private long photoThumbnailPostfixCounter = 0;

	/// <summary>
	/// The renderers are plain list items: the thumbnail goes on their image, and their "Delete"
	/// child shows while the menu manages photos.
	/// </summary>
	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiImage image = renderer.GetChild<GuiImage>(false);
		if (null != image)
		{
			if (null == m_GridTemplateMaterial)
			{
				m_GridTemplateMaterial = image.Material;
			}
			image.Material = GetThumbnailMaterial(m_Items[index], m_GridTemplateMaterial);
			image.IsVisible = true;
		}

		GuiBehaviour deleteIcon = renderer.GetChild<GuiBehaviour>(IMAGE_DELETE, false);
		if (null != deleteIcon)
		{
			deleteIcon.IsVisible = m_Menu.tapToDeletePhoto;
		}
	}

	int IGuiListDataProvider.ItemsCount { get { return m_Items.Count; } }

	public GuiScroller scrollerGrid
	{
		get { return m_ScrollerGrid; }
	}

	public void OnInitialize()
	{
		if (null == m_ScrollerGrid)
		{
			m_ScrollerGrid = GetComponent<GuiScroller>();
		}
		m_Menu = GetComponentInParent<GuiMenuPhotoEditor>();
		m_EditedPhotos = new EditedPhotosProvider(this);

		m_ScrollerGrid.DataProvider = this;
		m_ScrollerGrid.Selection = -1;
		m_ScrollerGrid.ItemReleased += OnPhotoReleased;

		m_Menu.m_EditedPhotoGroup.DataProvider = m_EditedPhotos;
		m_Menu.m_EditedPhotoGroup.Scrolled += OnEditedPhotoScrolled;
		m_Menu.m_EditedPhotoGroup.ItemReleased += OnEditedPhotoReleased;
	}

	void OnDestroy()
	{
		if (null != m_ScrollerGrid)
		{
			m_ScrollerGrid.DataProvider = null;
			m_ScrollerGrid.ItemReleased -= OnPhotoReleased;
		}
		if (null != m_Menu && null != m_Menu.m_EditedPhotoGroup)
		{
			m_Menu.m_EditedPhotoGroup.DataProvider = null;
			m_Menu.m_EditedPhotoGroup.Scrolled -= OnEditedPhotoScrolled;
			m_Menu.m_EditedPhotoGroup.ItemReleased -= OnEditedPhotoReleased;
		}
		DestroyItems();
	}

	/// <summary>
	/// Showing loads the photos of the package; hiding releases them.
	/// </summary>
	public void Show(bool show, string packageName)
	{
		DestroyItems();
		if (show)
		{
			m_PackageName = packageName;
			m_Meta = PhotoMeta.Load(packageName);
			for (int i = 0, count = m_Meta.ItemsCount(); i < count; ++i)
			{
				m_Items.Add(new ItemPhoto(m_Meta.GetExistingItem(i), packageName));
			}
		}
		Invalidate();
	}

	/// <summary>
	/// Redraws the lists and the open photo, whose render target may have been lost.
	/// </summary>
	public void RefreshState()
	{
		PhotoEditor editor = PhotoEditor.Instance;
		if (null != editor.selectedItemPhoto)
		{
			editor.RenderPhoto(true, editor.selectedItemPhoto, editor.selectedPhotoEffect, editor.selectedPhotoBorder, null);
		}
		Invalidate();
	}

	private void Invalidate()
	{
		m_ScrollerGrid.Invalidate();
		m_Menu.m_EditedPhotoGroup.Invalidate();
	}

	private void DestroyItems()
	{
		for (int i = 0; i < m_Items.Count; ++i)
		{
			m_Items[i].Destroy();
		}
		m_Items.Clear();
	}

	private Material GetThumbnailMaterial(ItemPhoto item, Material template)
	{
		if (null == item.materialThumbnail && null != template)
		{
			item.materialThumbnail = new Material(template);
			item.materialThumbnail.name += "_" + photoThumbnailPostfixCounter;
			++photoThumbnailPostfixCounter;
			item.materialThumbnail.mainTexture = item.textureThumbnail;
		}
		return item.materialThumbnail;
	}

	private void OnPhotoReleased(GuiCoreList list, GuiBehaviour renderer, int index)
	{
		// A release at the end of a drag is no tap.
		if (m_ScrollerGrid.IsDragging || index < 0 || index >= m_Items.Count)
		{
			return;
		}

		if (m_Menu.tapToDeletePhoto)
		{
			DeletePhoto(index);
		}
		else
		{
			OpenPhoto(index);
			m_Menu.ShowPhotoEdit(index);
		}
	}

	private void OnEditedPhotoScrolled()
	{
		int index = m_Menu.m_EditedPhotoGroup.Selection;
		if (index < 0 || index >= m_Items.Count || m_Items[index] == PhotoEditor.Instance.selectedItemPhoto)
		{
			return;
		}

		// The photo left is saved as the menu saves it when going back to browsing.
		ItemPhoto previous = PhotoEditor.Instance.selectedItemPhoto;
		if (null != previous)
		{
			previous.UpgradeAndSaveThumbnail();
			previous.materialFull = null;
			previous.textureFull = null;
		}
		OpenPhoto(index);
		Invalidate();
	}

	private void OnEditedPhotoReleased(GuiCoreList list, GuiBehaviour renderer, int index)
	{
		if (m_Menu.m_EditedPhotoGroup.IsDragging || index < 0 || index >= m_Items.Count)
		{
			return;
		}

		if (m_Items[index] == PhotoEditor.Instance.selectedItemPhoto)
		{
			m_Menu.ShowFullscreenImage(m_Items[index]);
		}
	}

	/// <summary>
	/// Makes the photo the editor's photo and renders it with its effect and border, which become
	/// the editor's selection.
	/// </summary>
	private void OpenPhoto(int index)
	{
		ItemPhoto item = m_Items[index];
		PhotoEditor editor = PhotoEditor.Instance;

		// The render reads the selected photo, so it is set first.
		editor.selectedItemPhoto = item;
		editor.UpdateFilterAndBorderOnItem(item);
		editor.selectedPhotoEffectId = item.effectIdDesire;
		editor.selectedPhotoBorderId = item.borderIdDesire;
	}

	private void DeletePhoto(int index)
	{
		ItemPhoto item = m_Items[index];

		m_Meta.DeleteItem(item.data);
		m_Meta.Save();
		GameSave.DeletePhoto(m_PackageName, item.data.Guid);

		item.Destroy();
		m_Items.RemoveAt(index);
		Invalidate();

		if (0 == m_Items.Count)
		{
			m_Menu.AllPhotosDeleted();
		}
	}
}
