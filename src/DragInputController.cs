/*
 * Forwards the first finger's motion to the player's blackboard drag group while the player is
 * dragging. BeginDrag starts a drag through that drag group. After that, each touch event for id 0
 * either moves the drag to the touch position or, once the touch ends or is canceled, ends it with
 * the model's empty work group. Touches with other ids, and any touch while no drag is in
 * progress, return false, as do mouse, key, char and axis events.
 */
using UnityEngine;
using System;

public class DragInputController : InputController
{
    public DragInputController()
    : base()
    {
    }

    private Vector2 m_Position = new Vector2();

    private Model model
    {
        get { return Game.Instance.Model; }
    }

    public void Initialize()
    {
        InputManager.Register(this);
        CaptureInput = true;
        Opacity = E_InputOpacity.SemiTransparent;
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

        // Only touch 0 drives a drag, and only while the player reports a drag in progress.
        if (touchEvent.Id != 0 || !Player.Instance.IsDragging)
            return false;

        bool is_touching =
            touchEvent.Phase != TouchPhase.Ended &&
            (touchEvent.Phase != TouchPhase.Canceled);

        // we need this to make sure we are dragging here and not anywhere else

        is_touching = Player.Instance.IsDragging ? is_touching : false;

        // A lifted or canceled finger ends the drag by passing model.WorkGroup.empty to EndDrag,
        // and the event counts as handled.
        if (!is_touching)
        {
            var EMPTY = model.WorkGroup.empty;

            Player.Instance.BlackBoard.DragGroup.EndDrag(EMPTY);

            return true;
        }

        // The position is only pushed when the finger moved more than 0.01 pixels. A stationary
        // touch returns false without updating.
        bool dragging = touchEvent.DeltaPosition.sqrMagnitude > 0.0001f;

        if (dragging)
        {
           m_Position = touchEvent.Position;
           Player.Instance.BlackBoard.DragGroup.UpdateDrag(m_Position);
           return true;
        }

        return false;
    }

    public bool BeginDrag(Group draggedGroup, Vector3 screenPos)
    {
        // The result of the drag group's BeginDrag is returned unchanged.
        return Player.Instance.BlackBoard.DragGroup.BeginDrag(draggedGroup, screenPos);
    }
}
