/*
 * Base list renderer for one page of products. Setting data calls DataChanged first when the new
 * page compares unequal to the old one, then stores the page and calls OnData every time. The item
 * list sets itemsPerPage before data.
 */
using UnityEngine;

public abstract class GuiProductItemRendererBase : GuiListItemRenderer
{
	private PageData		m_Data;
	private int				m_ItemsPerPage;

	protected abstract void OnData();
	protected abstract void DataChanged();


	public PageData data
	{
		protected get { return m_Data; }
		set
		{
			if(value != m_Data)
			{
				this.DataChanged();
			}
			m_Data = value; OnData();
		}
	}

	public int itemsPerPage
	{
		protected get { return m_ItemsPerPage; }
		set
		{
			m_ItemsPerPage = value;
		}
	}
}
