using UnityEngine;

/// <summary>
/// A widget that takes input: the frontend hits the deepest enabled, visible control under a touch, and
/// the events of that touch go to it and then up through its parents.
/// </summary>
public abstract class GuiControl : GuiWidget
{
	[SerializeField] private bool m_Enabled = true;
	[SerializeField] private bool m_Focusable = true;
	[SerializeField] private Vector2 m_TouchAreaScale = Vector2.one;

	/// <summary>
	/// A disabled control is not hit by touches; the controls below it still are (a disabled job slot's delete button).
	/// </summary>
	public bool IsEnabled
	{
		get { return m_Enabled; }
		set
		{
			if (m_Enabled == value)
			{
				return;
			}

			m_Enabled = value;

			SetHasChanged(false, true);
		}
	}

	/// <summary>
	/// Whether a touch on the control gives it the focus (keys then go to it first).
	/// </summary>
	public bool IsFocusable
	{
		get { return m_Focusable; }
		set { m_Focusable = value; }
	}

	/// <summary>
	/// The touch area is the control's rect scaled about its centre by this.
	/// </summary>
	public virtual Vector2 TouchAreaScale
	{
		get { return m_TouchAreaScale; }
		set { m_TouchAreaScale = value; }
	}

	protected bool IsQuitting
	{
		get { return GuiFrontend.IsQuitting_Internal; }
	}

	protected bool HasActiveAnimation
	{
		get
		{
			foreach (GuiAnimation animation in Animations)
			{
				if (animation.IsPlaying_Internal)
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Whether the given control (this one or one below it) may take the focus.
	/// </summary>
	protected virtual bool OnAllowGainFocus(GuiControl control)
	{
		return true;
	}

	/// <summary>
	/// The hit test: whether a canvas point lies in the control's touch area.
	/// </summary>
	protected virtual bool OnCanHandleEvent(ref Vector2 point)
	{
		Rect area = GuiTransform.Position;
		Vector2 scale = TouchAreaScale;
		Vector2 center = area.center;

		area.width *= scale.x;
		area.height *= scale.y;
		area.center = center;

		return area.Contains(point);
	}

	/// <summary>
	/// Whether the focus may leave this control in the given direction.
	/// </summary>
	internal virtual bool CanMoveFocus_Internal(E_GuiFocusDirection direction)
	{
		return true;
	}

	internal bool CanHandleEvent_Internal(Vector2 point)
	{
		return OnCanHandleEvent(ref point);
	}

	internal bool AllowGainFocus_Internal(GuiControl control)
	{
		return m_Focusable && OnAllowGainFocus(control);
	}
}
