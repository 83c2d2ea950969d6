using UnityEngine;

/// <summary>
/// One swatch of the paints inventory: the paint's scroller texture, or its colour when it has
/// none, and a separator before the first paint of a category.
/// </summary>
public sealed class GuiPaintsRenderer : GuiListDraggableItemRenderer
{
	private ItemPaint m_Data;
	private Category m_Category;
	private GuiImage m_Image;
	private Material m_OrigMaterial;
	private GuiBehaviour m_Separator;

	/// <summary>
	/// The category the inventory is filtered to when this swatch is drawn.
	/// </summary>
	public Category Category
	{
		get { return m_Category; }
		set { m_Category = value; }
	}

	public ItemPaint Data
	{
		get { return m_Data; }
		set
		{
			m_Data = value;
			OnData();
		}
	}

	/// <summary>
	/// Whether this swatch shows the paint the paint shop has chosen.
	/// </summary>
	public bool IsSelected
	{
		get { return m_Data != null && PaintShop.Instance != null && m_Data.Equals(PaintShop.Instance.selectedPaint); }
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		GuiBehaviour item = GetChild<GuiBehaviour>("/Item", true);
		m_Image = item.GetChild<GuiImage>("Image", true);
		m_OrigMaterial = m_Image.Material;
		m_Separator = GetChild<GuiImage>("/Separator", false);
	}

	protected override void OnClearData()
	{
		Data = null;
	}

	private void OnData()
	{
		if (m_Data == null)
		{
			return;
		}

		Texture texture = m_Data.paint.scrollerTexture;
		if (texture != null && m_OrigMaterial != null)
		{
			// One material per paint, kept on the item, so every swatch showing it shares it.
			if (m_Data.guiMaterial == null)
			{
				m_Data.guiMaterial = new Material(m_OrigMaterial);
				m_Data.guiMaterial.name = string.Format("{0}_{1}", m_OrigMaterial.name, texture.name);
				m_Data.guiMaterial.SetTexture("_MainTex", texture);
			}
			m_Image.Material = m_Data.guiMaterial;
			m_Image.Color = Color.white;
		}
		else
		{
			// Renderers are reused, so a plain swatch goes back to the template material.
			m_Image.Material = m_OrigMaterial;
			m_Image.Color = m_Data.color;
		}
		m_Image.IsVisible = true;

		if (m_Separator != null)
		{
			m_Separator.IsVisible = m_Data.showSeparator;
		}
	}
}
