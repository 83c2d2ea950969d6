/*
 * Dispatches press, release and drag events to every registered widget. Each frame it takes its
 * input state from touch, or else from the mouse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GuiController : ControllerBase {
	
	MouseGuiControl MouseControl = new MouseGuiControl();
	TouchGuiControl TouchControl = new TouchGuiControl();
	
	List<GuiWidgetBase> Widgets = new List<GuiWidgetBase>();
	
	
	
	/// <summary>
	/// Duplicate registrations are ignored. Registration order is dispatch order.
	/// </summary>
	public void RegisterWidget(GuiWidgetBase widget) {
		
		if(Widgets.Contains(widget)) 
			return;
		
		Widgets.Add(widget);
	}
	
	public void UnregisterWidget(GuiWidgetBase widget) {
		
		if(!Widgets.Contains(widget)) 
			return;
		
		Widgets.Remove(widget);
	}
	
	
	private bool HandleInput() {
		
		bool widgetActive = false;
		
		InputState inputState;
		
		// A non-default state counts even if it is unchanged, so a held press keeps dispatching
		// drag events each frame.
		if (TouchControl.Changed || TouchControl.State != new InputState()) {
			inputState = TouchControl.State;
		}
		
		else if (MouseControl.Changed || MouseControl.State != new InputState()) {
			inputState = MouseControl.State;
		}
		
		else {
			return false;
		}
		
		
		// Every widget sees the event; a widget that handles it does not stop dispatch to the
		// rest. One state can fire several callbacks, for example slot 0 Down with slot 1 Pressed.
		for (int i = 0; i < Widgets.Count; i++) {
			if ( inputState.Press0_State == E_PressState.Down || inputState.Press1_State == E_PressState.Down )
				widgetActive |= Widgets[i].OnPress(inputState);
				
			if ( inputState.Press0_State == E_PressState.Up || inputState.Press1_State == E_PressState.Up )
				widgetActive |= Widgets[i].OnRelease(inputState);
				
			if ( inputState.Press0_State == E_PressState.Pressed || inputState.Press1_State == E_PressState.Pressed )
				widgetActive |= Widgets[i].OnDrag(inputState);
		}
		
		return widgetActive;
	}
	
	
	public override bool Update(bool inputConsumed) {
		if (inputConsumed) {return false;}
		
		MouseControl.Update();
		TouchControl.Update();
		return HandleInput();
	}

}
