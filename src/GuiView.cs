using UnityEngine;

/// <summary>
/// A screen or popup: a child GameObject of a GuiFrontend (named "Screen_X" or "Popup_X") that the frontend
/// pushes onto and pops off its view stack. Per push it sees OnOpen, then, as the frontend applies the stack,
/// OnVisible and OnActivated (once on top); OnDeactivated and OnHidden when covered; OnClosed when popped.
/// The back key goes to OnEscape of the top view first.
/// </summary>
public class GuiView : GuiWidget
{
	[System.NonSerialized] private bool m_Active;

	public GuiFrontend Frontend
	{
		get
		{
			for (Transform it = transform.parent; it != null; it = it.parent)
			{
				GuiFrontend frontend = it.GetComponent<GuiFrontend>();

				if (frontend != null)
				{
					return frontend;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// True while the view is the top of the stack.
	/// </summary>
	public bool IsActive
	{
		get { return m_Active; }
	}

	/// <summary>
	/// The widget that holds the view's content: the view itself.
	/// </summary>
	public GuiWidget Root
	{
		get { return this; }
	}

	/// <summary>
	/// Pops the view unless its frontend vetoes it.
	/// </summary>
	public void Close()
	{
		Close(false);
	}

	/// <summary>
	/// Pops the view; forced, no veto keeps it.
	/// </summary>
	public void Close(bool force)
	{
		GuiFrontend frontend = Frontend;

		if (frontend != null)
		{
			frontend.PopView(this, force);
		}
	}

	protected virtual void OnOpen()
	{
	}

	protected virtual void OnActivated()
	{
	}

	protected virtual void OnDeactivated()
	{
	}

	protected virtual void OnClosed()
	{
	}

	/// <summary>
	/// The back key, while GuiEvent.Current is its KeyDown or KeyUp: true when handled; otherwise the
	/// frontend closes the top view when the key is released.
	/// </summary>
	protected virtual bool OnEscape()
	{
		return false;
	}

	internal void Open_Internal()
	{
		OnOpen();
	}

	internal void Activate_Internal()
	{
		if (m_Active)
		{
			return;
		}

		m_Active = true;

		OnActivated();
	}

	internal void Deactivate_Internal()
	{
		if (!m_Active)
		{
			return;
		}

		m_Active = false;

		OnDeactivated();
	}

	internal void Close_Internal()
	{
		OnClosed();
	}

	internal bool Escape_Internal()
	{
		return OnEscape();
	}
}
