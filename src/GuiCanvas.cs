using UnityEngine;

/// <summary>
/// The drawing surface of a GuiFrontend: canvas points are screen pixels with the origin at the top left,
/// so the y axis runs down. It follows the screen size and reports each change through LayoutChanged.
/// </summary>
public class GuiCanvas
{
	public delegate void LayoutChangedDelegate(ref Rect previous, ref Rect current);

	public event LayoutChangedDelegate LayoutChanged;

	private Rect m_Rect;

	public Vector2 Size
	{
		get { return new Vector2(m_Rect.width, m_Rect.height); }
	}

	public Vector2 ScreenToCanvasPoint(Vector2 point)
	{
		return new Vector2(point.x, m_Rect.height - point.y);
	}

	public Vector2 CanvasToScreenPoint(Vector2 point)
	{
		return new Vector2(point.x, m_Rect.height - point.y);
	}

	/// <summary>
	/// Projects a world point through the main camera.
	/// </summary>
	public Vector2 WorldToCanvasPoint(Vector3 point)
	{
		Camera camera = Camera.main;

		if (camera == null)
		{
			return Vector2.zero;
		}

		return ScreenToCanvasPoint(camera.WorldToScreenPoint(point));
	}

	/// <summary>
	/// Takes the screen size; the first call and every later change of size raise LayoutChanged.
	/// </summary>
	internal void UpdateLayout()
	{
		Rect current = new Rect(0f, 0f, Screen.width, Screen.height);

		if (current == m_Rect)
		{
			return;
		}

		Rect previous = m_Rect;

		m_Rect = current;

		if (LayoutChanged != null)
		{
			LayoutChanged(ref previous, ref current);
		}
	}
}
