/// <summary>
/// Closes a view when a touch begins outside its named frame child, ignoring used events and, if
/// required, views that are not on top. Without that requirement, the frontend's top view is closed
/// instead, and the event is marked used.
/// </summary>
public static class GuiUtility
{
    public static void TryCloseViewOnTap(GuiView view, string frameName, bool mustBeTopView)
    {
        if (view == null)
        {
            return;
        }

        if (GuiEvent.Current.Used)
        {
            return;
        }

        if (GuiEvent.Current.EventType != GuiEvent.Type.TouchBegin)
        {
            return;
        }

        if (mustBeTopView && view.Frontend.TopView != view)
        {
            return;
        }

        var frame = view.GetChild(frameName, true);

        if (frame.GuiTransform.Position.Contains(GuiEvent.Current.Point))
        {
            return;
        }

        if (mustBeTopView)
        {
            view.Close();
        }
        else
        {
            view.Frontend.TopView.Close();
        }

        GuiEvent.Current.Used = true;
        // The &= can only clear Bubbles, so an opaque view stops the tap and a transparent one
        // keeps its prior setting.
        GuiEvent.Current.Bubbles &= (view.InputOpacity == E_InputOpacity.Transparent);
    }
}
