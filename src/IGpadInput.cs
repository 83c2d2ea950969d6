/*
 * Abstract gamepad backend that the gamepad driver polls for connection, name, axis values and
 * button state.
 */
using UnityEngine;

public abstract class IGpadInput
{
	public abstract void Initialize();
	public abstract void Deinitialize();

	public abstract float GetAxis(E_Axis ax);

	public abstract bool GetButton(E_KeyCode key);

	public abstract bool Connected();
	public abstract string GamepadName();

}
