using UnityEngine;

/// <summary>
/// Place of a GUI element on the canvas: a rect relative to the nearest GuiTransform above it in the
/// hierarchy, with a rotation in degrees and a scale about its centre.
/// </summary>
[AddComponentMenu("Gui/GuiTransform")]
public class GuiTransform : MonoBehaviour
{
	[SerializeField] private Rect m_LocalPosition;
	[SerializeField] private float m_LocalRotation;
	[SerializeField] private Vector2 m_LocalScale = Vector2.one;
	[SerializeField] private GuiConstraints m_Constraints;

	/// <summary>
	/// The canvas of the frontend this element lives under, or null outside any frontend.
	/// </summary>
	public GuiCanvas Canvas
	{
		get
		{
			for (Transform it = transform; it != null; it = it.parent)
			{
				GuiFrontend frontend = it.GetComponent<GuiFrontend>();

				if (frontend != null)
				{
					return frontend.Canvas;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// The rect in canvas points.
	/// </summary>
	public Rect Position
	{
		get
		{
			GuiTransform parent = Parent;

			if (parent == null)
			{
				return m_LocalPosition;
			}

			Rect origin = parent.Position;

			return new Rect(origin.x + m_LocalPosition.x, origin.y + m_LocalPosition.y, m_LocalPosition.width, m_LocalPosition.height);
		}
	}

	public Rect LocalPosition
	{
		get { return m_LocalPosition; }
		set { m_LocalPosition = value; }
	}

	public Vector2 LocalPositionXY
	{
		get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
		set
		{
			m_LocalPosition.x = value.x;
			m_LocalPosition.y = value.y;
		}
	}

	public float LocalRotation
	{
		get { return m_LocalRotation; }
		set { m_LocalRotation = value; }
	}

	public Vector2 LocalScale
	{
		get { return m_LocalScale; }
		set { m_LocalScale = value; }
	}

	public GuiConstraints Constraints
	{
		get { return m_Constraints; }
	}

	/// <summary>
	/// The nearest GuiTransform above this one. Setting it moves the element under the new parent (null
	/// detaches it); the local rect is kept.
	/// </summary>
	public GuiTransform Parent
	{
		get
		{
			for (Transform it = transform.parent; it != null; it = it.parent)
			{
				GuiTransform parent = it.GetComponent<GuiTransform>();

				if (parent != null)
				{
					return parent;
				}
			}

			return null;
		}
		set
		{
			transform.SetParent(value != null ? value.transform : null, false);
		}
	}

	/// <summary>
	/// A rect in canvas points expressed relative to the parent.
	/// </summary>
	public Rect CanvasToLocalPosition(Rect rect)
	{
		GuiTransform parent = Parent;

		if (parent == null)
		{
			return rect;
		}

		Rect origin = parent.Position;

		return new Rect(rect.x - origin.x, rect.y - origin.y, rect.width, rect.height);
	}
}
