/*
 * Routes the first finger to the assembly manual's book, or lets the model take it when the book
 * is not in front. Input is only looked at when the manual and its book exist and the book's
 * texture-placement wait timer has run out. A touch that begins with the manual shown enables book
 * input for the whole gesture. If the book is behind, the Began event instead prepares an area
 * scan and is held back. On the next event, a model hit near the finger keeps the book out of that
 * gesture. A short, nearly still tap on the book or on empty space swaps the book's front and back
 * order. Mouse events return false.
 */
using System;
using UnityEngine;

public class ManualInputController : InputController
{
    public ManualInputController()
    : base()
    {
        Priority = 21;
        Opacity = E_InputOpacity.SemiTransparent;
    }

    private bool m_FakeBegan = false;
    private bool m_InputEnabled = false;
    /// <summary>
    /// Cleared when the held-back start lands on the model, and restored at each Ended touch.
    /// </summary>
    private bool m_BookCanProcessTouch = true;

    private Manual m_Manual
    {
        get { return Game.Instance != null ? Game.Instance.AssemblyManual : null; }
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
        bool handled = false;

        // The wait timer must be zero or below; until then every event returns false.
        if (null != m_Manual && null != m_Manual.book && 0f >= m_Manual.book.m_WaitTimerToPlacePTexture)
        {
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
        }

        return handled;
    }

    private bool ProcessTouch(ref IInputEvent evt)
    {
        bool handled = false;
        TouchEvent touchEvent = (TouchEvent)evt;

        if (touchEvent.Id == 0)
        {
            // The manual's visibility is read only at touch start, so showing or hiding it
            // mid-gesture does not change this gesture's routing.
            if (touchEvent.Phase == TouchPhase.Began)
            {
                if (!m_Manual.isShown)
                {
                    m_InputEnabled = false;
                }
                else
                {
                    m_InputEnabled = true;
                }
            }

            if (m_InputEnabled)
            {
                // If it is down and there is not manual on front.
                if (touchEvent.Phase == TouchPhase.Began && !m_Manual.book.IsInFront())
                {
                    Game.Instance.ModelPartSelector.PrepareRenderTextureForAreaScan(0);
                    m_FakeBegan = true;
                    handled = true;
                }
                //If it is not down and not in front We give the brand new action to the model
                else
                {
                    if (m_FakeBegan && !m_Manual.book.IsInFront())
                    {
                        // The hit test uses a box of 4% of the screen width and height around the
                        // finger. On a 1000 by 800 screen that is 40 by 32 pixels.
                        m_BookCanProcessTouch = !(Game.Instance.ModelPartSelector.CheckModelHit(touchEvent.Position, (int)(Screen.width * 0.04f), (int)(Screen.height * 0.04f)));
                    }
                    if (m_BookCanProcessTouch)
                    {
                        bool haveTouch = touchEvent.Phase != TouchPhase.Ended && (touchEvent.Phase != TouchPhase.Canceled);
                        // If we have the manual on top
                        bool canCalculateInput = m_Manual.isShown && haveTouch;
                        if (canCalculateInput)
                        {
                            // The book receives positions normalised to 0 to 1 of the screen. The
                            // start flag is set either by a real Began or by the held-back one.
                            Vector3 touchPos = new Vector3(touchEvent.Position.x / Screen.width, touchEvent.Position.y / Screen.height);
                            handled = m_Manual.book.SetInput(touchPos, touchEvent.Phase == TouchPhase.Began || m_FakeBegan);
                        }
                    }
                                        
                    if (touchEvent.Phase == TouchPhase.Ended)
                    {
                        // A tap must last under 0.3 seconds and move less than 2% of the screen
                        // width, for example 20 pixels on a 1000-pixel-wide screen.
                        if (0.3f > touchEvent.EndTime - touchEvent.StartTime)
                        {
                            TapPlacesManager.E_TapPlaceType placeType;
                            Vector2 start;
                            Vector2 end;
                            Vector2 delta = touchEvent.StartPosition - touchEvent.Position;
                            if (delta.magnitude < Screen.width * 0.02f)
                            {
                                placeType = m_Manual.book.IsPosOnBook(touchEvent.Position);
                                if (placeType != TapPlacesManager.E_TapPlaceType.None && placeType != TapPlacesManager.E_TapPlaceType.ClosePlace && m_BookCanProcessTouch)
                                {
                                    start = new Vector2(touchEvent.StartPosition.x / Screen.width, touchEvent.StartPosition.y / Screen.height);
                                    end = new Vector2(touchEvent.Position.x / Screen.width, touchEvent.Position.y / Screen.height);
                                    // Stricter normalised check: 20 pixels across a 1000-wide
                                    // screen gives 0.02 squared, or 0.0004, which is under 0.001
                                    // and passes.
                                    if ((start - end).sqrMagnitude < 0.001f)
                                    {
                                        m_Manual.book.SwitchZOrder();
                                    }
                                }
                                else if (placeType == TapPlacesManager.E_TapPlaceType.None && m_Manual.book.IsInFront())
                                {
                                    m_Manual.book.SwitchZOrder();
                                }
                            }
                        }
                        m_BookCanProcessTouch = true;
                    }
                    // Cleared after any event that reaches this branch, so the held-back start
                    // affects only one following event.
                    m_FakeBegan = false;
                }
            }
        }
        return handled;
    }

    private bool ProcessMouse(ref IInputEvent evt)
    {
        bool handled = false;
        return handled;
    }
}
