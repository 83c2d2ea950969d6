using UnityEngine;

/// <summary>
/// Shows one item of a GuiCoreList. The list clones its renderers from a template child, tells each the
/// index of the item it shows (-1 for none) and lets its data provider fill it. A renderer passes its touches
/// on to the list.
/// </summary>
public class GuiListItemRenderer : GuiButton
{
	[System.NonSerialized] private int m_ItemIndex = -1;

	public GuiListItemRenderer()
	{
		InputOpacity = E_InputOpacity.Transparent;
	}

	public int ItemIndex
	{
		get { return m_ItemIndex; }
	}

	/// <summary>
	/// The renderer no longer shows its item: drop what it holds of it.
	/// </summary>
	protected virtual void OnClearData()
	{
	}

	internal void SetItemIndex_Internal(int index)
	{
		if (index < 0 && m_ItemIndex >= 0)
		{
			OnClearData();
		}

		m_ItemIndex = index;
	}
}
