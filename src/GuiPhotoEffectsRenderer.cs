/*
 * Shows one ItemPhotoEffect in a list cell. The cell's GuiImage gets a material cloned from its
 * original material and textured with the effect's render, and the label shows the effect's text
 * id. The clone is cached on the ItemPhotoEffect (m_Material), so each effect gets one material
 * that is reused when cells are recycled. OnClearData puts the original material back before the
 * cell takes other data.
 */
using UnityEngine;

public class GuiPhotoEffectsRenderer : GuiListItemRenderer
{
	private ItemPhotoEffect m_Data;
	private GuiImage m_Image;
	private GuiText m_EffectLabel;
	private Material m_OrigItemMaterial;

	/// <summary>
	/// This counter is shared by all instances, so each cloned material gets a distinct name suffix
	/// such as "_0", "_1" and so on.
	/// </summary>
	static private long photoEffectPostfixCounter = 0;

	/// \brief Property for setting up the renderer's data.
	///
	/// Property for setting up the renderer's data. Upon access calls OnData().
	public ItemPhotoEffect Data { get { return m_Data; } set { m_Data = value; OnData(); } }

	protected override void OnClearData()
	{
		if(null!=m_OrigItemMaterial)
		{
			m_Image.Material = m_OrigItemMaterial;
		}
		Data = null;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_Image = GetChild<GuiImage>(false);
		m_EffectLabel = GetChild<GuiText>(false);
	}

	protected override void OnDeinitialize()
	{
		base.OnDeinitialize();
	}
	void OnData()
	{
		if(null!=m_Data)
		{
			// A cleared cell may have a null material. The remembered original is restored so it
			// can serve as the clone template again.
			if(null==m_Image.Material && null!=m_OrigItemMaterial)
			{
				m_Image.Material = m_OrigItemMaterial;
			}

			if(null!=m_Image.Material)
			{
				if(null==m_Data.m_Material)
				{
					if(null==m_OrigItemMaterial)
					{
						// The first material this cell sees is kept as the template for all later
						// clones and for restoring on clear.
						m_OrigItemMaterial = m_Image.Material;
					}
					m_Data.m_Material = new Material(m_OrigItemMaterial);
					m_Data.m_Material.name += "_" + photoEffectPostfixCounter;
					++photoEffectPostfixCounter;
					m_Data.m_Material.mainTexture = m_Data.photoEffect.textureRender;
				}
				m_Image.Material = m_Data.m_Material;
			}

			m_Image.IsVisible = true;

			if(null!=m_EffectLabel)
			{
				m_EffectLabel.TextID = m_Data.photoEffect.labelId;
			}
		}
	}
}
