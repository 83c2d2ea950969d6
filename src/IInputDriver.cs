/// <summary>
/// One source of input. The InputManager initializes it once, updates it every frame and flushes
/// it when input must be dropped; the driver reports through InputManager.Process_Internal.
/// </summary>
public interface IInputDriver
{
	void Initialize(InputManager manager);

	void Deinitialize(InputManager manager);

	void Update();

	/// <summary>
	/// Releases everything that is held, reporting the releases.
	/// </summary>
	void Flush();
}
