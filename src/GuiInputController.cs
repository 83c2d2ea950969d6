/*
 * Tracks up to ten touches and, for the first touch, derives a press state that it forwards to
 * registered GUI widgets. ProcessTouch stores each event by id. For id 0, HandleInput builds an
 * InputState from touch 0's phase and position, stores it in m_State and calls OnPress, OnRelease
 * or OnDrag on each widget according to that state. The result is true when any widget's OnPress
 * or OnDrag returns true; OnRelease results are ignored.
 */
using System.Collections.Generic;
using System;

public class GuiInputController : InputController
{
    /// <summary>
    /// The last state sent to widgets, compared against each new one in HandleInput.
    /// </summary>
    private InputState m_State;

	private List<GuiWidgetBase> m_Widgets = new List<GuiWidgetBase>();

	private TouchEvent[] m_Touches = new TouchEvent[10];

    public GuiInputController()
    : base()
    {
    }

    public void Initialize()
	{
        InputManager.Register(this);
        CaptureInput = true;
        Opacity = E_InputOpacity.SemiTransparent;

        // Slots start Canceled, so GetTouchState reports Up for a slot that has never received an
        // event.
        for (int i = 0; i < m_Touches.Length; ++i)
        {
            m_Touches[i].Id = i;
            m_Touches[i].Phase = UnityEngine.TouchPhase.Canceled;
        }
	}

    public void Deinitialize()
	{
        InputManager.Unregister(this);
	}

	protected override void OnActivate()
	{
	}
	protected override void OnDeactivate()
	{
	}

	protected override bool OnProcess(ref IInputEvent evt)
	{
		switch (evt.Kind)
		{
			case E_EventKind.Touch:
				return ProcessTouch(ref evt);

			case E_EventKind.Mouse:
                return false;

            case E_EventKind.Key:
                return false;

			case E_EventKind.Char:
                return false;

            case E_EventKind.Axis:
                return false;

            default:
                throw new IndexOutOfRangeException();
		}
	}

	private bool ProcessTouch(ref IInputEvent evt)
	{
		TouchEvent touchEvent = (TouchEvent)evt;
		if (touchEvent.Id >= m_Touches.Length)
		{
			return false;
		}

		// Every touch is stored, but the && short-circuit means only id 0 reaches HandleInput.
		m_Touches[touchEvent.Id] = touchEvent;

        return touchEvent.Id == 0 && HandleInput(touchEvent);
	}

    #region Widgets

    public void RegisterWidget(GuiWidgetBase widget)
    {
        // A widget already in the list is not added again, so each widget is called once per event
        // in registration order.
        if (m_Widgets.Contains(widget))
        {
            return;
        }

        m_Widgets.Add(widget);
    }

    public void UnregisterWidget(GuiWidgetBase widget)
    {
        if (false == m_Widgets.Contains(widget))
        {
            return;
        }

        m_Widgets.Remove(widget);
    }

    #endregion

    #region InputState Handling

    /// <summary>
    /// Maps the stored phase: Began to Down, Ended or Canceled to Up, Moved or Stationary to
    /// Pressed, and an out-of-range id to Released.
    /// </summary>
    private E_PressState GetTouchState(int id)
    {
        if (id < 0 || id >= m_Touches.Length)
        {
            return E_PressState.Released;
        }

        if (m_Touches[id].Phase == UnityEngine.TouchPhase.Began)
        {
            return E_PressState.Down;
        }
        else if (m_Touches[id].Phase == UnityEngine.TouchPhase.Ended || m_Touches[id].Phase == UnityEngine.TouchPhase.Canceled)
        {
            return E_PressState.Up;
        }
        else if (m_Touches[id].Phase == UnityEngine.TouchPhase.Stationary || m_Touches[id].Phase == UnityEngine.TouchPhase.Moved)
        {
            return E_PressState.Pressed;
        }

        return E_PressState.Released;
    }

    private InputState GetInputState()
    {
        // Only touch 0's fields are filled; the rest of the state keeps its default values.
        return new InputState()
        {
            Press0_State = GetTouchState(0),
            Press0_Position = m_Touches[0].Position,
        };
    }

    private bool HandleInput(TouchEvent touch)
    {
        bool handled = false;
        InputState emptyState = new InputState();

        InputState newState = GetInputState();

        // The call returns false without touching any widget when the new state equals m_State and
        // m_State equals a default InputState.
        bool haveChanged = 
            (newState != m_State // we have a new state
            || m_State != emptyState); // or we are returning to empty state

        if (haveChanged)
        {
            m_State = newState;
        }
        else
        {
            return false;
        }

        // Each widget is offered the event even after an earlier one handled it, and the results
        // are ORed together.
        for (int i = 0; i < m_Widgets.Count; ++i)
        {
            if (newState.Press0_State == E_PressState.Down || newState.Press1_State == E_PressState.Down)
            {
                handled |= m_Widgets[i].OnPress(newState);
            }

            if (newState.Press0_State == E_PressState.Up || newState.Press1_State == E_PressState.Up)
            {
                m_Widgets[i].OnRelease(newState);
            }

            if (newState.Press0_State == E_PressState.Pressed || newState.Press1_State == E_PressState.Pressed)
            {
                handled |= m_Widgets[i].OnDrag(newState);
            }

        }

        return handled;
    }
    #endregion
}
