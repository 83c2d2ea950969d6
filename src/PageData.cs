using UnityEngine;

/// <summary>
/// One page of a product list: per slot the product's box art (asked of the box art loader) and a copy of
/// the default material that shows it once loaded.
/// </summary>
public sealed class PageData
{
	public Material[] m_Materials;
	public BoxArt[] m_Arts;
	/// <summary>
	/// True when every filled slot shows its box art.
	/// </summary>
	public bool loaded;

	public PageData(int items)
	{
		m_Materials = new Material[items];
		m_Arts = new BoxArt[items];
	}

	/// <summary>
	/// Puts the product in the slot: its box art is asked for (not while the list is dragged) and shown
	/// on the slot's material once the loader has it.
	/// </summary>
	public void InitializeMaterials(int slot, ProductInfo info, Material defaultMaterial, GuiScrollingList scroller)
	{
		ProductIndexLoader loader = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance;
		int index = loader.GetRawIndex(info);
		BoxArt art = m_Arts[slot];

		if (art == null || art.index != index || art.type != info.ProductType)
		{
			ReleaseSlot(slot);

			art = new BoxArt(index, info.ProductType);
			m_Arts[slot] = art;
		}

		if (m_Materials[slot] == null)
		{
			m_Materials[slot] = new Material(defaultMaterial);
		}

		if (info.BoxArt == null)
		{
			if (scroller == null || !scroller.IsDragging)
			{
				SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.DownloadBoxArt(art);
			}
		}
		else if (m_Materials[slot].mainTexture != info.BoxArt)
		{
			m_Materials[slot].mainTexture = info.BoxArt;
			// The list fills its items again, so the slot shows the art in place of the loading image.
			if (scroller != null)
			{
				scroller.Invalidate();
			}
		}

		loaded = true;

		for (int i = 0; i < m_Arts.Length; ++i)
		{
			loaded &= m_Arts[i] == null || loader.GetRawItem(m_Arts[i].index, m_Arts[i].type).BoxArt != null;
		}
	}

	/// <summary>
	/// Lets go of the page's box arts and materials.
	/// </summary>
	public void ReleaseMaterials()
	{
		for (int i = 0; i < m_Arts.Length; ++i)
		{
			ReleaseSlot(i);
		}

		loaded = false;
	}

	private void ReleaseSlot(int slot)
	{
		BoxArtLoader boxArtLoader = SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance;

		if (m_Arts[slot] != null && boxArtLoader != null)
		{
			boxArtLoader.DeleteBoxArt(m_Arts[slot]);
		}

		if (m_Materials[slot] != null)
		{
			Object.Destroy(m_Materials[slot]);
		}

		m_Arts[slot] = null;
		m_Materials[slot] = null;
	}
}
