using UnityEngine;

/// <summary>
/// The input event a GuiFrontend is dispatching: handlers read it through GuiEvent.Current. Used marks it
/// as consumed; clearing Bubbles stops it from going on to the parents of the handler and to lower views.
/// </summary>
public class GuiEvent
{
	public enum Type
	{
		TouchBegin,
		TouchMoved,
		TouchStationary,
		TouchEnd,
		TouchCanceled,
		KeyDown,
		KeyUp,
	}

	private GuiFrontend m_Frontend;
	private int m_TouchId;

	/// <summary>
	/// The event being dispatched, or the last one dispatched.
	/// </summary>
	public static GuiEvent Current
	{
		get;
		private set;
	}

	public Type EventType
	{
		get;
		private set;
	}

	public bool Used
	{
		get;
		set;
	}

	public bool Bubbles
	{
		get;
		set;
	}

	/// <summary>
	/// The touch point in canvas points; zero for keys.
	/// </summary>
	public Vector2 Point
	{
		get;
		private set;
	}

	public IInputEvent InputEvent
	{
		get;
		private set;
	}

	/// <summary>
	/// The element the touch began on (null when it began on no control), or the focused control for keys.
	/// </summary>
	public GuiBehaviour OriginalTarget
	{
		get;
		private set;
	}

	internal GuiEvent(GuiFrontend frontend, Type type, IInputEvent inputEvent, int touchId, Vector2 point, GuiBehaviour originalTarget)
	{
		m_Frontend = frontend;
		m_TouchId = touchId;
		EventType = type;
		InputEvent = inputEvent;
		Point = point;
		OriginalTarget = originalTarget;
		Bubbles = true;
	}

	/// <summary>
	/// The rest of this touch goes to the given control; the control that had it gets a TouchCanceled.
	/// </summary>
	public void TakeOver(GuiControl control)
	{
		if (m_Frontend != null && m_TouchId >= 0)
		{
			m_Frontend.TakeOverTouch_Internal(m_TouchId, control);
		}
	}

	internal static GuiEvent SetCurrent_Internal(GuiEvent evt)
	{
		GuiEvent previous = Current;

		Current = evt;

		return previous;
	}
}
