/*
 * Base for full-screen menus. Input is opaque, an optional CloseButton child closes the menu, and
 * Escape on key-up opens a quit confirmation. While the tutorial runs, the menu hears tutorial
 * advances through an overridable hook that does nothing by default.
 */
using UnityEngine;

public abstract class GuiMenu : GuiView
{
    public const string CLOSE_BTN = "CloseButton";

    private float m_SpentTime;
    protected GuiButton m_buttonBack;

    public GuiMenu()
    {
        InputOpacity = E_InputOpacity.Opaque;
    }

    protected Tutorial tutorial
    {
        get
        {
            return SingletonMonoBehaviourPersistent<Tutorial>.Instance;
        }
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        m_buttonBack = GetChild<GuiButton>(CLOSE_BTN, false);
        if (m_buttonBack)
        {
            m_buttonBack.Released = (GuiButton button) => { Close(); };
        }
    }

    protected override void OnDeinitialize()
    {
        if (!ReferenceEquals(tutorial, null))
        {
            tutorial.AdvanceTutorial -= OnAdvanceTutorial;
        }

        base.OnDeinitialize();
    }

    protected override void OnVisible()
    {
        if (tutorial.inProgress)
        {
            // Remove-then-add keeps a single subscription even when the menu becomes visible
            // repeatedly; OnDeinitialize drops it.
            tutorial.AdvanceTutorial -= OnAdvanceTutorial;
            tutorial.AdvanceTutorial += OnAdvanceTutorial;
        }
    }

    protected override void OnHidden()
    {
        base.OnHidden();
    }

    protected override bool OnEscape()
    {
        // Only key-up consumes Escape; other event types return false and leave it unhandled here.
        if (GuiEvent.Current.EventType == GuiEvent.Type.KeyUp)
        {
            ShowQuitDialogue();
            return true;
        }

        return false;
    }

    protected override void OnActivated()
    {
        base.OnActivated();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        m_SpentTime = Time.timeSinceLevelLoad;
    }

    protected override void OnClosed()
    {
        base.OnClosed();
    }

    protected virtual void OnAdvanceTutorial(Tutorial.E_Progress progress, bool stepCompleted, bool advanceImmediately)
    {

    }

    /// <summary>
    /// Returns true while the tutorial is unfinished and either advancing or before step; in the
    /// second case a key-up also opens the quit dialogue. It returns false once step is reached or
    /// the tutorial is finished.
    /// </summary>
    protected bool CanBeClosedBasedUponTutorial(Tutorial.E_Progress step)
    {
        if (this.tutorial.finished == false)
        {
            if (tutorial.advancing)
            {
                return true;
            }

            if (tutorial.progress < step)
            {
                if (GuiEvent.Current.EventType == GuiEvent.Type.KeyUp)
                {
                    ShowQuitDialogue();
                }

                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    private void ShowQuitDialogue()
    {
        var popup = Frontend.PushView<GuiViewPopupYesNo>();

        if (popup.FastIsNull())
        {
            return;
        }

        popup.Caption.TextID = 108;
        popup.Text.TextID = 1025;

        // A true result quits the application; any other result does nothing here.
        popup.HasClosed += (bool result) =>
        {
            if (result)
            {
                Application.Quit();
            }
        };
    }
}
