/// <summary>
/// One input event as the InputManager hands it to the controllers.
/// </summary>
public interface IInputEvent
{
	E_EventKind Kind { get; }
}
