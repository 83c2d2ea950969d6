/// <summary>
/// Base of the controllers the InputManager dispatches events to, in ascending Priority. A
/// controller gets events only while it captures input; OnActivate and OnDeactivate run when that
/// changes.
/// </summary>
public abstract class InputController
{
	private bool m_CaptureInput;

	protected InputController()
	{
		Priority = 0;
		Opacity = E_InputOpacity.SemiTransparent;
	}

	/// <summary>
	/// Lower priorities get each event first. Fixed once the controller is registered.
	/// </summary>
	public int Priority { get; protected set; }

	public E_InputOpacity Opacity { get; set; }

	public bool CaptureInput
	{
		get { return m_CaptureInput; }
		set
		{
			if (m_CaptureInput == value)
			{
				return;
			}

			m_CaptureInput = value;

			if (m_CaptureInput)
			{
				OnActivate();
			}
			else
			{
				OnDeactivate();
			}
		}
	}

	protected abstract void OnActivate();

	protected abstract void OnDeactivate();

	/// <summary>
	/// Returns true when the event was handled.
	/// </summary>
	protected abstract bool OnProcess(ref IInputEvent evt);

	internal bool Process(ref IInputEvent evt)
	{
		return OnProcess(ref evt);
	}
}
