/*
 * Reads the gamepad through Unity's Input class, with connection and name from UnityGpad's cached
 * queries and axis names from InputAxis.
 */
using UnityEngine;

public class GpadInputUnity : IGpadInput
{
	public override void Initialize()
	{
	}

	public override void Deinitialize()
	{
	}

	public override bool Connected ()
	{
		return UnityGpad.IsGamepadConnectedCached();
	}

	public override string GamepadName()
	{
		return UnityGpad.GamepadNameCached();
	}

	public override float GetAxis (E_Axis ax)
	{
		return Input.GetAxis( InputAxis.GetAxis(ax) );
	}

	public override bool GetButton (E_KeyCode key)
	{
		// Only joystick button codes are polled, cast straight to KeyCode; every other code reads
		// as not pressed.
		if( key >= E_KeyCode.JoystickButton0 &&
			key <= E_KeyCode.JoystickButton19)
		{
			return Input.GetKey((KeyCode)key);
		}

		return false;
	}
}
