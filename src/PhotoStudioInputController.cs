/*
 * Raises start and end notifications around a touch gesture in the photo studio. The first Moved
 * phase after construction or after an end invokes PhotoStudioInputStart once, guarded by m_Start.
 * An Ended phase invokes PhotoStudioInputEnd and clears m_Start, so the next movement raises start
 * again. Touch ids are not checked, and both touch and mouse handling return false.
 */
using System;
using UnityEngine;

public class PhotoStudioInputController : InputController
{
    public PhotoStudioInputController()
        : base()
    {
        Priority = 21;
        Opacity = E_InputOpacity.Transparent;
    }

    public delegate void PhotoStudioInputStartDelegate();
    public delegate void PhotoStudioInputEndDelegate();

    public PhotoStudioInputStartDelegate PhotoStudioInputStart;
    public PhotoStudioInputEndDelegate PhotoStudioInputEnd;

    /// <summary>
    /// True between the start notification and the next Ended phase. A Canceled phase does not
    /// clear it.
    /// </summary>
    private bool m_Start = false;

    public void Initialize()
    {
        InputManager.Register(this);
        CaptureInput = true;
        Opacity = E_InputOpacity.Transparent;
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
        bool handled = false;

        switch (evt.Kind)
        {
            case E_EventKind.Touch:
                handled = ProcessTouch(ref evt);
                break;

            case E_EventKind.Mouse:
                handled = ProcessMouse(ref evt);
                break;

            case E_EventKind.Key:
                break;

            case E_EventKind.Char:
                break;

            case E_EventKind.Axis:
                break;

            default:
                throw new IndexOutOfRangeException();
        }

        return handled;
    }

    private bool ProcessTouch(ref IInputEvent evt)
    {
        bool handled = false;

        TouchEvent touchEvent = (TouchEvent)evt;        
        if (touchEvent.Phase == TouchPhase.Moved)
        {
            // m_Start is set only when a start listener exists, so with no listener each movement
            // rechecks.
            if (PhotoStudioInputStart != null && !m_Start)
            {
                PhotoStudioInputStart();
                m_Start = true;
            }
        }
        else if (touchEvent.Phase == TouchPhase.Ended)
        {
            // The end notification fires on every Ended phase, whether or not a start was raised.
            if (PhotoStudioInputEnd != null)
            {
                PhotoStudioInputEnd();
            }
            m_Start = false;
        }
        return handled;
    }

    private bool ProcessMouse(ref IInputEvent evt)
    {
        bool handled = false;

        return handled;
    }
}
