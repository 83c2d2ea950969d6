/*
 * Supplies per-page material data to a scrolling list's item renderers and releases the materials
 * of pages that scroll out of view. Renderers are registered as UpdateRenderer hands them page
 * data. Update then walks them, releases materials left behind, and fills each renderer's current
 * page from a ProductInfo array. Set scroller and itemsPerPage before calling CreatePages.
 * DestroyPages, disposal or a box-art cache release empties everything and halts registration and
 * updates until pages are created again and the cache release has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class GuiListProductProvider<T> : IDisposable where T : GuiListItemRenderer
{
	public GuiListProductProvider()
	{
		m_RegisteredRenderers = new List<PageRenderer>();
		SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.CacheWillBeReleased += OnArtsCacheWillBeReleased;
		SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.CacheReleased += OnArtsCacheReleased;
	}


	public GuiScrollingList scroller
	{
		set
		{
			m_Scroller = value;
		}
	}
	public int itemsPerPage
	{
		set
		{
			m_actualPageItemCount = value;
		}
	}
	public Material defaultMaterial
	{
		set
		{
			m_defMat = value;
		}
	}

	~GuiListProductProvider()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
	}

	void Dispose(bool disposing)
	{
		if(!m_IsDisposed)
		{
			if(disposing)
			{				
				if(SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance != null)
				{
					SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.CacheWillBeReleased -= OnArtsCacheWillBeReleased;
					SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.CacheReleased -= OnArtsCacheReleased;
				}
				DestroyPages();
			}
		}
		// Set in both paths, so a later finalizer call does nothing.
		m_IsDisposed = true;
	}

	public PageData UpdateRenderer(int index, GuiListItemRenderer renderer)
	{
		T rendr = renderer as T;
		if(rendr == null)
			return null;

		// Registration is skipped while idle or during a cache release, so no renderer is kept for
		// pages being torn down.
		if(!m_Idle &&  !m_Pending && !m_RegisteredRenderers.Exists((PageRenderer item) => item.renderer == rendr))
			ContainersUtils.AddUnique(m_RegisteredRenderers, new PageRenderer(rendr));
		
		return m_Pages[index];
	}

	public int ItemsCount
	{
		get
		{
			return m_Pages==null ? 0 : m_Pages.Length;
		}
	}

	public void Update(ProductInfo[] items)
	{
		if(m_Pages==null)
			return;
		
		if(items==null)
			return;
		
		if(m_Idle || m_Pending)
		       return;

		for (int r=0; r<m_RegisteredRenderers.Count; r++)
		{
			T itr = m_RegisteredRenderers[r].renderer;
			int index = itr.ItemIndex;
			int oldIndex = m_RegisteredRenderers[r].oldIndex;

			if(oldIndex!=index)
			{
				if(index<0)
				{
					// A renderer that lost its item frees its old page only when that page lies
					// past LastVisible; with LastVisible 5, page 7 is freed and page 3 is kept.
					if(oldIndex>-1 && oldIndex>m_Scroller.LastVisible)
						m_Pages[oldIndex].ReleaseMaterials();
					
					continue;
				}
				
				if(oldIndex>-1)
				{
					// A page still in the visible range keeps its materials.
					if(oldIndex<m_Scroller.FirstVisible || oldIndex>m_Scroller.LastVisible)
						m_Pages[oldIndex].ReleaseMaterials();
				}
				
				m_RegisteredRenderers[r].oldIndex = index;
			}

			PageData page = m_Pages[index];
			// With 4 items per page, page 2 fills its materials from items 8 to 11 and stops early
			// if the array ends.
			int startItem = index*m_actualPageItemCount;

			for(int i = 0; i<page.m_Materials.Length; i++)
			{
				if(startItem + i < items.Length)
				{
					page.InitializeMaterials(i, items[startItem+i], m_defMat, m_Scroller);
				}
				else
				{
					break;
				}
			}
		}
	}

	public void CreatePages(int pageCount)
	{
		m_Pages = new PageData[pageCount];
		for (int p=0; p<m_Pages.Length; p++)
		{
			m_Pages[p] = new PageData(m_actualPageItemCount);
		}
		m_Idle = false;
		m_Scroller.Invalidate();
	}

	public void DestroyPages()
	{
		if(SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance != null)
			SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.Interrupt();
		ReleaseAllPages();
	}

	public bool IsPageLoaded()
	{
		if(m_RegisteredRenderers==null || m_RegisteredRenderers.Count<=0)
			return false;

		if(m_Pages==null)
			return false;

		// Only visible renderers count, and the result is true when each of their pages reports
		// loaded.
		bool loaded = true;
		for (int t=0; t<m_RegisteredRenderers.Count; t++)
		{
			T itr = m_RegisteredRenderers[t].renderer;
			if(itr.IsVisible)
				loaded &= m_Pages[itr.ItemIndex].loaded;
		}
		
		return loaded;
	}

	void OnArtsCacheWillBeReleased()
	{
		DestroyPages();
		// DestroyPages has already set m_Idle, and m_Pending keeps updates off until
		// OnArtsCacheReleased clears it.
		m_Pending = true;
	}
	
	void OnArtsCacheReleased()
	{
		m_Pending = false;
	}
	
	void ReleaseAllPages()
	{
		if(m_Pages==null)
			return;
		
		m_Idle = true;
		for (int p=0; p<m_Pages.Length; p++)
		{
			m_Pages[p].ReleaseMaterials();
		}
		// A null array makes ItemsCount 0 and makes Update return early until CreatePages runs.
		m_Pages = null;
		m_RegisteredRenderers.Clear();
		
		if(m_Scroller != null)
			m_Scroller.Invalidate();
	}

	sealed class PageRenderer
	{
		public PageRenderer(T rnd)
		{
			// -1 marks a renderer that has not yet shown any page.
			oldIndex = -1;
			m_Renderer = rnd;
		}

		PageRenderer()
		{
		}

		public T renderer
		{
			get
			{
				return m_Renderer;
			}
		}

		public int oldIndex
		{
			get;
			set;
		}

		T m_Renderer;
	}

	GuiScrollingList m_Scroller; 
	PageData[] m_Pages;
	int m_actualPageItemCount = 1;
	List<PageRenderer> m_RegisteredRenderers;
	Material m_defMat;
	/// <summary>
	/// Starts true, so nothing registers or updates before CreatePages.
	/// </summary>
	bool m_Idle = true;
	bool m_Pending = false;
	bool m_IsDisposed = false;

}
