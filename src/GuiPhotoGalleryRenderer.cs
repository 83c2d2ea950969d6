/*
 * Draws one gallery row. It finds or creates one photo slot per GALLERY_ITEMS_PER_LINE under
 * "PagePhotoGroup", fills each slot from the row's GallerySubItems and hides slots that have no
 * entry. Each thumbnail material is cloned once from the slot's original material and cached on
 * the ItemPhoto, so recycled rows reuse it. A button release is matched to its slot and opens
 * PhotoEditor for that package, unless the scroller is dragging. OnInitialize must run first,
 * because it finds the parent inventory and builds the slots that OnData and OnClearData index.
 */
using UnityEngine;

public class GuiPhotoGalleryRenderer : GuiListItemRenderer
{
	private const string PHOTO_ITEM = "PhotoGroup_";

	private GuiPhotoGalleryInventory m_Inventory;
	private GuiPhotoGalleryInventory.ItemPhotos m_Data;
	private GalleryItemRenderer[] m_ItemRenderers;

	/// <summary>
	/// This counter is shared by all rows, so each cloned thumbnail material gets a distinct name
	/// suffix.
	/// </summary>
	static private long backgroundPostfixCounter = 0;

	/// \brief Property for setting up the renderer's data.
	///
	/// Property for setting up the renderer's data. Upon access calls OnData().
	public GuiPhotoGalleryInventory.ItemPhotos Data { get { return m_Data; } set { m_Data = value; OnData(); } }

	protected override void OnClearData()
	{
		// Original materials are put back on every slot, so the next data starts from the template
		// material.
		for(int i=0; i<GuiPhotoGalleryInventory.GALLERY_ITEMS_PER_LINE; ++i)
		{
			m_ItemRenderers[i].m_Image.Material = m_ItemRenderers[i].m_OrigItemMaterial;
		}
		Data = null;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		// The inventory supplies the scroller for the drag check and the Frontend passed to
		// PhotoEditor.
		m_Inventory = Parent.GetComponent<GuiPhotoGalleryInventory>();
		m_ItemRenderers = new GalleryItemRenderer[GuiPhotoGalleryInventory.GALLERY_ITEMS_PER_LINE];
		PrepareItemRenderers(GuiPhotoGalleryInventory.GALLERY_ITEMS_PER_LINE,
			GetChild<GuiGroup>("PagePhotoGroup", true), ref m_ItemRenderers);
	}

	protected override void OnDeinitialize()
	{
		OnClearData();
		m_ItemRenderers = null;
		base.OnDeinitialize();
	}

	/// <summary>
	/// Slots made earlier are found by their " (Instance)" name and reused, so initializing again
	/// adds no duplicates. Otherwise each slot, including slot 0, is cloned from "PhotoGroup_0",
	/// given the same parent and local position as "PhotoGroup_i", and that placeholder is hidden.
	/// For example, slot 2 becomes "PhotoGroup_2 (Instance)" at the position of "PhotoGroup_2".
	/// </summary>
	private void PrepareItemRenderers(int count, GuiGroup line, ref GalleryItemRenderer[] renderers)
	{
		string name;
		GuiGroup photo;
		GuiGroup template0 = line.GetChild<GuiGroup>(PHOTO_ITEM + 0);
		for(int i=0; i<count; ++i)
		{
			name = PHOTO_ITEM + i + " (Instance)";
			photo = line.GetChild<GuiGroup>(name);
			if(null == photo)
			{
				GuiGroup group = line.GetChild<GuiGroup>(PHOTO_ITEM + i);
				GuiBehaviour behaviour;

				behaviour = template0.Instantiate();

				photo = behaviour.GetComponent<GuiGroup>();
				photo.Name = name;
				photo.GuiTransform.Parent = group.GuiTransform.Parent;
				photo.GuiTransform.LocalPosition = group.GuiTransform.LocalPosition;

				group.IsVisible = false;
			}
			renderers[i] = new GalleryItemRenderer(photo, OnButtonReleased);
		}
	}

	void OnData()
	{
		if(null!=m_Data)
		{
			for(int index=0; index<m_ItemRenderers.Length; ++index)
			{
				// For example, a row with one entry fills slot 0 and hides slots 1 and 2.
				if(m_Data.m_GallerySubItems.Count>index)
				{
					// A slot cleared to a null material gets its original back, so it can serve as
					// the clone template.
					if(null==m_ItemRenderers[index].m_Image.Material && null!=m_ItemRenderers[index].m_OrigItemMaterial)
					{
						m_ItemRenderers[index].m_Image.Material = m_ItemRenderers[index].m_OrigItemMaterial;
					}

					if(null!=m_ItemRenderers[index].m_Image.Material)
					{
						if(null==m_Data.m_GallerySubItems[index].m_ItemPhoto.materialThumbnail)
						{
							// The clone is made from the material captured when the slot was
							// built, and it is stored on the ItemPhoto so later rows showing the
							// same photo reuse it.
							m_Data.m_GallerySubItems[index].m_ItemPhoto.materialThumbnail = new Material(m_ItemRenderers[index].m_OrigItemMaterial);
							m_Data.m_GallerySubItems[index].m_ItemPhoto.materialThumbnail.name += "_" + backgroundPostfixCounter;
							++backgroundPostfixCounter;
							m_Data.m_GallerySubItems[index].m_ItemPhoto.materialThumbnail.mainTexture = m_Data.m_GallerySubItems[index].m_ItemPhoto.textureThumbnail;
						}
						m_ItemRenderers[index].m_Image.Material = m_Data.m_GallerySubItems[index].m_ItemPhoto.materialThumbnail;
					}

					// A filled slot shows its Occupied group and hides its Empty group.
					m_ItemRenderers[index].m_OccupiedGroup.IsVisible = true;
					m_ItemRenderers[index].m_EmptyGroup.IsVisible = false;
					m_ItemRenderers[index].m_ModelName.TextID = m_Data.m_GallerySubItems[index].m_ModelNameId;
					m_ItemRenderers[index].m_PhotosCount.Text = m_Data.m_GallerySubItems[index].m_PhotosCount.ToString();
					m_ItemRenderers[index].m_Image.IsVisible = true;
					m_ItemRenderers[index].m_PhotoGroup.IsVisible = true;
				}
				else
				{
					m_ItemRenderers[index].m_PhotoGroup.IsVisible = false;
				}
			}
		}
	}

	/// <summary>
	/// Holds the child widgets of one slot, found by fixed child names, and the thumbnail material
	/// the slot had when it was built.
	/// </summary>
	class GalleryItemRenderer
	{
		public GuiGroup m_PhotoGroup;
		public GuiGroup m_EmptyGroup;
		public GuiGroup m_OccupiedGroup;
		public GuiImage m_Image;
		public GuiText m_PhotosCount;
		public GuiText m_ModelName;
		public Material m_OrigItemMaterial;
		public GuiButton m_ItemButton;

		public GalleryItemRenderer(GuiGroup renderer, GuiButtonHandler buttonReleased)
		{
			m_PhotoGroup = renderer;
			m_EmptyGroup = m_PhotoGroup.GetChild<GuiGroup>("Empty");
			m_OccupiedGroup = m_PhotoGroup.GetChild<GuiGroup>("Occupied");
			m_Image = m_PhotoGroup.GetChild<GuiImage>("Thumbnail");
			m_PhotosCount = m_PhotoGroup.GetChild<GuiText>("Number");
			m_ModelName = m_PhotoGroup.GetChild<GuiText>("Name");
			m_OrigItemMaterial = m_Image.Material;
			m_ItemButton = m_PhotoGroup.GetChild<GuiButton>("Button");
			m_ItemButton.Released += buttonReleased;
			m_ItemButton.InputOpacity = E_InputOpacity.Transparent;
		}
	}

	void OnButtonReleased(GuiButton button)
	{
		// A release that ends a drag gesture does not open the editor.
		if(!m_Inventory.scroller.IsDragging)
		{
			for(int i=0, c=m_ItemRenderers.Length; i<c; ++i)
			{
				if(button == m_ItemRenderers[i].m_ItemButton)
				{
					// Releases on slots that have no entry in the current row are ignored.
					if(m_Data.m_GallerySubItems.Count>i)
					{
						PhotoEditor.Instance.Show(true, m_Inventory.Frontend, m_Data.m_GallerySubItems[i].m_ModelNameId, m_Data.m_GallerySubItems[i].m_PackageName);
					}
					break;
				}
			}
		}
	}
}
