/*
 * Maps the two mouse buttons onto the shared press states.
 */
using UnityEngine;

public class MouseGuiControl 
{
	public bool Changed { get; private set; }
	public InputState State { get; private set; }
	
	
	
	public MouseGuiControl() {
	}
	
	/// <summary>
	/// Down and Up are checked before the held test, because a button also reads as held on its
	/// Down frame.
	/// </summary>
	private E_PressState GetButtonState(int button) {
		if(Input.GetMouseButtonDown(button)) 		return E_PressState.Down;
		else if(Input.GetMouseButtonUp(button)) 	return E_PressState.Up;
		else if(Input.GetMouseButton(button)) 		return E_PressState.Pressed;
		
		return E_PressState.Released;
	}
	
	private InputState GetMouseState() {
        // Both press slots share the single mouse position.
        InputState state = new InputState()
        {
            Press0_State        = GetButtonState(0),
            Press0_Position     = Input.mousePosition,
            Press1_State        = GetButtonState(1),
            Press1_Position     = Input.mousePosition,
        };
		
		return state;
	}
	
	public void Update() {
		Changed = false;
	}
}
