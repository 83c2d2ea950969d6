/*
 * Reports a tap on a model part through model.PartTapped. Only id-0 touches that end or are
 * canceled within GameGui.ToDpi(20) of where they started count as taps. The closest part and
 * sub-part under the end position are then passed to the callback. Every path returns false,
 * including after the callback runs, and nothing happens while PaintShop.Instance is null.
 */
using UnityEngine;
using System;

public class PartInputController : InputController
{
    public PartInputController()
    : base()
    {
    }

    private Model model
    {
        get { return Game.Instance.Model; }
    }

    public void Initialize()
    {
        InputManager.Register(this);
        CaptureInput = true;
        // Unlike the other controllers here, this one is set Transparent rather than
        // SemiTransparent.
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
        if (PaintShop.Instance == null)
        {
            return false;
        }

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

        if (touchEvent.Id != 0)
        {
            return false;
        }

        // Only the end of a touch is examined, so moves and starts return at once.
        bool end = (touchEvent.Phase == TouchPhase.Ended || touchEvent.Phase == TouchPhase.Canceled);

        if (!end)
        {
            return false;
        }

        // Travel is measured from the start position against 20 converted by GameGui.ToDpi.
        // Anything farther counts as a drag, not a tap.
        if (Vector3.Distance(touchEvent.StartPosition, touchEvent.Position) > GameGui.ToDpi(20f))
        {
            return false;
        }


        int iSubPartIndex = -1;
        SubPart subPart = null;
        var part = Game.Instance.ModelPartSelector.GetClosestPart(touchEvent.Position, out subPart, out iSubPartIndex);

        if (part == null)
        {
            return false;
        }

        // With no listener attached, the part lookup result is discarded.
        if (model.PartTapped == null)
        {
            return false;
        }

        model.PartTapped(part, subPart, iSubPartIndex);


        // The result stays false even after the tap is reported.
        return false;
    }
}
