using UnityEngine;

/// <summary>
/// A GUI element that belongs to a view.
/// </summary>
public abstract class GuiWidget : GuiBehaviour
{
	[SerializeField] private E_InputOpacity m_InputOpacity = E_InputOpacity.SemiTransparent;

	/// <summary>
	/// The view this widget is part of (a view is its own).
	/// </summary>
	public GuiView View
	{
		get
		{
			for (Transform it = transform; it != null; it = it.parent)
			{
				GuiView view = it.GetComponent<GuiView>();

				if (view != null)
				{
					return view;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// What an input event does after this control or view has handled it: Opaque stops it, SemiTransparent
	/// stops it once it is used, Transparent passes it on to the parents (and to the views below).
	/// </summary>
	public E_InputOpacity InputOpacity
	{
		get { return m_InputOpacity; }
		set { m_InputOpacity = value; }
	}
}
