/// <summary>
/// A renderer that can be dragged out of its list: a touch on it moving across the list's direction drags
/// the item (the list's ItemDragging, then ItemDragged) instead of scrolling.
/// </summary>
public class GuiListDraggableItemRenderer : GuiListItemRenderer
{
	[UnityEngine.SerializeField] private bool m_Draggable = true;

	public bool IsDraggable
	{
		get { return m_Draggable; }
		set { m_Draggable = value; }
	}
}
