/// <summary>
/// Receives the event in GuiEvent.Current.
/// </summary>
public interface IGuiEventListener
{
	void HandleEvent();
}
