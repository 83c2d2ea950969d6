/// <summary>
/// Keys the input drivers report. The real keys keep UnityEngine.KeyCode's numbers, since they
/// are cast straight to KeyCode; MenuOk and MenuCancel are virtual codes outside its range,
/// resolved through the gamepad action mapping.
/// </summary>
public enum E_KeyCode
{
	None = 0,
	Return = 13,
	Escape = 27,

	JoystickButton0 = 330,
	JoystickButton1 = 331,
	JoystickButton2 = 332,
	JoystickButton3 = 333,
	JoystickButton4 = 334,
	JoystickButton5 = 335,
	JoystickButton6 = 336,
	JoystickButton7 = 337,
	JoystickButton8 = 338,
	JoystickButton9 = 339,
	JoystickButton10 = 340,
	JoystickButton11 = 341,
	JoystickButton12 = 342,
	JoystickButton13 = 343,
	JoystickButton14 = 344,
	JoystickButton15 = 345,
	JoystickButton16 = 346,
	JoystickButton17 = 347,
	JoystickButton18 = 348,
	JoystickButton19 = 349,

	MenuOk = 1000,
	MenuCancel = 1001,
}
