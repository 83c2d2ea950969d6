/*
 * Renders one sticker entry in a draggable list: its image, an optional shadow, a name label and a
 * separator, with the image tinted by a colour. SetData redraws only when the item or colour
 * changes; clearing passes null, which hides the image, shadow and label. Each item's material is
 * made once by copying the image material with the item texture, then cached on the item for the
 * shadow and later redraws.
 */
using UnityEngine;

public sealed class GuiStickerRenderer : GuiListDraggableItemRenderer
{
	private ItemSticker m_Item;
	private GuiImage m_Image;
	private GuiImage m_Shadow;
	private GuiText m_Label;
	private GuiBehaviour m_Separator;
	private Color m_Color = Color.white;

	public void SetData(ItemSticker item, Color color)
	{
		if (m_Item == item && m_Color == color)
		{
			return;
		}

		m_Item = item;
		m_Color = color;
		OnData();
	}

	protected override void OnClearData()
	{
		SetData(null, Color.white);
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		GuiBehaviour item = GetChild<GuiBehaviour>("/Item", true);
		m_Image = item.GetChild<GuiImage>("Image", true);
		m_Shadow = item.GetChild<GuiImage>("Shadow", false);
		m_Label = item.GetChild<GuiText>("Label", false);
		m_Separator = GetChild<GuiImage>("/Separator", false);
	}
	
	private void OnData()
	{
		if (m_Item == null)
		{
			m_Image.IsVisible = false;
			if (m_Shadow != null)
			{
				m_Shadow.IsVisible = false;
			}
			if (m_Label != null)
			{
				m_Label.IsVisible = false;
			}
			return;
		}

		// Without a texture or a template material the controls keep their previous state.
		if (m_Item.GuiTexture == null)
		{
			return;
		}

		if (m_Image.Material == null)
		{
			return;
		}

		if (m_Item.GuiMaterial == null)
		{
			m_Item.GuiMaterial = new Material(m_Image.Material);
			m_Item.GuiMaterial.name = string.Format("{0}_{1}", m_Image.Material.name, m_Item.GuiTexture.name);
			m_Item.GuiMaterial.SetTexture("_MainTex", m_Item.GuiTexture);
		}

		m_Image.IsVisible = true;
		m_Image.Material = m_Item.GuiMaterial;
		m_Image.Mapping = m_Item.GuiMapping;
		m_Image.Color = m_Color;

		if (m_Shadow != null)
		{
			m_Shadow.IsVisible = true;
			m_Shadow.Material = m_Item.GuiMaterial;
			m_Shadow.Mapping = m_Item.GuiMapping;
		}

		if (m_Label != null)
		{
			// A NameId of 0 hides the label.
			m_Label.IsVisible = (m_Item.NameId != 0);
			m_Label.TextID = m_Item.NameId;
		}

		if (m_Separator != null)
		{
			m_Separator.IsVisible = m_Item.ShowSeparator;
		}
	}
}
