using UnityEngine;

/// <summary>
/// Builds a press state from the first two touches each frame and keeps it as State. Changed is
/// raised only when it differs from the previous state.
/// </summary>
public class TouchGuiControl 
{
	public bool Changed { get; private set; }
	public InputState State { get; private set; }
	
	public TouchGuiControl() {
	}
	
	private E_PressState GetTouchState(int touch) {
		
		// An index with no touch counts as Released.
		if(touch < 0 || touch >= Input.touchCount) return E_PressState.Released;
			
		// Began maps to Down, Ended or Canceled to Up, and Moved or Stationary to Pressed.
		if(Input.touches[touch].phase == TouchPhase.Began) 
			return E_PressState.Down;
		
		else if(Input.touches[touch].phase == TouchPhase.Ended || Input.touches[touch].phase == TouchPhase.Canceled) 
			return E_PressState.Up;
		
		else if(Input.touches[touch].phase == TouchPhase.Moved || Input.touches[touch].phase == TouchPhase.Stationary) 
			return E_PressState.Pressed;
		
		return E_PressState.Released;
	}
	
	private InputState GetInputState() {
		// Slots without a touch keep their defaults. Touches are read in Input.touches order,
		// which is not sorted here.
		InputState state = new InputState();
		
		if (Input.touchCount >= 1) {
			state.Press0_State = GetTouchState(0);
			state.Press0_Position = Input.touches[0].position;
		}
		
		if (Input.touchCount >= 2) {
			state.Press1_State = GetTouchState(1);
			state.Press1_Position = Input.touches[1].position;
		}
		
		return state;
	}
	
	public void Update() {
		
		InputState state = GetInputState();
		
		// State is replaced only on change; an unchanged non-default state is still dispatched by
		// GuiController.
		Changed = (state != State);
		if (Changed) {
			State = state;
		}
	}
}
