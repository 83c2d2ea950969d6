using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The photo studio's backgrounds as a scroller of thumbnails. Picking a picture puts it behind
/// the model; picking a dome switches the studio to the live background, which its close button
/// leaves again.
/// </summary>
public class GuiPhotoBackgroudsInventory : MonoBehaviour, IGuiListDataProvider
{
	private const int INVALID_INDEX = -1;

	private GuiScroller m_Scroller;
	private GuiMenuPhotoStudio m_Menu;
	private List<ItemBackground> m_Items = new List<ItemBackground>();

	/// <summary>
	/// The renderers are plain list items: the thumbnail goes on their image.
	/// </summary>
	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiImage image = renderer.GetChild<GuiImage>(false);
		if (image == null)
		{
			return;
		}

		ItemBackground item = m_Items[index];
		if (item.m_Material == null && image.Material != null)
		{
			item.m_Material = new Material(image.Material);
			item.m_Material.name += "_" + item.background.id;
			item.m_Material.mainTexture = item.background.textureGui;
		}
		if (item.m_Material != null)
		{
			image.Material = item.m_Material;
		}
		image.IsVisible = true;
	}

	int IGuiListDataProvider.ItemsCount
	{
		get { return m_Items.Count; }
	}

	public void OnInitialize()
	{
		if (m_Scroller == null)
		{
			m_Scroller = GetComponent<GuiScroller>();
		}
		m_Menu = GetComponentInParent<GuiMenuPhotoStudio>();

		m_Scroller.DataProvider = this;
		m_Scroller.Selection = INVALID_INDEX;
		m_Scroller.ItemChanged += OnBackgroundChanged;
	}

	public void OnDeinitialize()
	{
		m_Scroller.DataProvider = null;
		m_Scroller.ItemChanged -= OnBackgroundChanged;
		DestroyItems();
	}

	public void Show(bool show)
	{
		if (show)
		{
			CreateItems();
		}
		if (m_Scroller.IsVisible != show)
		{
			m_Scroller.IsVisible = show;
		}
		m_Scroller.Selection = INVALID_INDEX;
	}

	private void CreateItems()
	{
		DestroyItems();
		if (PhotoStudio.Instance == null)
		{
			return;
		}

		List<BackgroundBase> backgrounds = PhotoStudio.Instance.backgroundManager.backgrounds;
		for (int i = 0; i < backgrounds.Count; i++)
		{
			m_Items.Add(new ItemBackground(backgrounds[i]));
		}
		m_Scroller.Invalidate();
	}

	private void DestroyItems()
	{
		for (int i = 0; i < m_Items.Count; i++)
		{
			// The studio may still have one of them selected; only the list's material goes.
			m_Items[i].Destroy();
		}
		m_Items.Clear();
		m_Scroller.Invalidate();
	}

	private void OnBackgroundChanged(GuiWidget widget, int prevValue, int currValue)
	{
		// The studio clears the selection after each switch, so the same background can be
		// picked again; that -1 is no pick.
		if (currValue < 0 || currValue >= m_Items.Count)
		{
			return;
		}

		ItemBackground item = m_Items[currValue];
		PhotoStudio.Instance.selectedBackground = item;

		if (item.background.category == BackgroundBase.E_Category.E_CModel)
		{
			m_Menu.SwitchToLiveBackground(true, false);
		}
		else
		{
			GameCamera.Instance.Background.BackgroundTextureName = item.background.textureFullName;
		}
	}
}
