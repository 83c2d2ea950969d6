/*
 * While a paint is selected in the paint shop, previews it on the part under the first finger and
 * applies it when the finger lifts. Each id-0 touch looks up the closest part and sub-part at the
 * touch position. During the touch, that part's material is shone with the paint's material. On
 * Ended or Canceled, all effects stop and the part is painted. Every id-0 touch with a selected
 * paint returns true, even when no part is found.
 */
using UnityEngine;
using System;

public class PaintsInputController : InputController
{
	public PaintsInputController()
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
		// With no paint shop instance, every event returns false before its kind is examined.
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

        // Other fingers, or no selected paint, leave the event unhandled.
        if (touchEvent.Id != 0 || PaintShop.Instance.selectedPaint == null)
        {
            return false;
        }

        bool drop = (touchEvent.Phase == TouchPhase.Ended || touchEvent.Phase == TouchPhase.Canceled);

        int iSubPartIndex = -1;
        SubPart subPart = null;
        // The screen position is widened to a Vector3 with z of zero for the part lookup.
        Part target = Game.Instance.ModelPartSelector.GetClosestPart((Vector3)touchEvent.Position, out subPart, out iSubPartIndex);

        if (!drop)
        {
            if (target != null)
            {
                var material = target.GetMaterial(subPart, iSubPartIndex);
                Game.Instance.ModelPartSelector.ShineOnMaterial(material, PaintShop.Instance.selectedPaint.paint.material);
            }
        }
        else
        {
            // Lifting over empty space paints nothing and leaves the effects call skipped.
            if (target != null)
            {
                Game.Instance.ModelPartSelector.StopAllEffects();

                target.PaintMaterial(subPart, iSubPartIndex, PaintShop.Instance.selectedPaint.paint);
            }
        }

        return true;
    }
}
