/*
 * While the player is dragging, polls the mouse and touch drag sources and forwards the latest
 * pointer position to the blackboard's drag group. When neither source reports an active drag, it
 * ends the drag instead. Deltas and position are kept in fields, so values from a source that
 * changed earlier carry over into later frames.
 */
using UnityEngine;


public class DragController : ControllerBase {
	
	float m_HorizontalDelta 	= 0;
	float m_VerticalDelta 		= 0;
	Vector2 m_Position			= Vector2.zero;
	
	
	bool m_DragActive 			= false;
	
	
	MouseDragControl m_MouseControl = new MouseDragControl();
	TouchDragControl m_TouchControl = new TouchDragControl();
	
	
	private Model model {
		get { return Game.Instance.Model; }
	}
	
	
	/// <summary>
	/// Starting a drag is handed straight to the blackboard drag group. Its result is returned
	/// unchanged.
	/// </summary>
	public bool BeginDrag(Group draggedGroup, Vector3 screenPos) {
		return Player.Instance.BlackBoard.DragGroup.BeginDrag(draggedGroup, screenPos);
	}
	
	
	public override bool Update(bool inputConsumed) {
		if (inputConsumed || !Player.Instance.IsDragging) {return false;}
		
		m_DragActive = false;
		
		m_MouseControl.Update();
		m_TouchControl.Update();
		
		// Mouse is read first and touch second, so when both changed, touch values win.
		if (m_MouseControl.Changed) {
			m_HorizontalDelta 	= m_MouseControl.HorizontalDelta;
			m_VerticalDelta 	= m_MouseControl.VerticalDelta;
			m_Position			= m_MouseControl.Position;
		}
		
		if (m_TouchControl.Changed) {
			m_HorizontalDelta 	= m_TouchControl.HorizontalDelta;
			m_VerticalDelta 	= m_TouchControl.VerticalDelta;
			m_Position			= m_TouchControl.Position;
		
		}
		
		m_DragActive  |= m_MouseControl.DragActive;
		m_DragActive  |= m_TouchControl.DragActive;

		
		if (!m_DragActive) {
			//If drag not enabled and we have some items left, disable desired and process them
			bool workGroupEmpty = model.WorkGroup.empty;
			// The drag group is told whether the model's work group is empty when the drag ends.
			Player.Instance.BlackBoard.DragGroup.EndDrag(workGroupEmpty);
			return false;
		}
		
		Vector3 newPos = new Vector3(m_HorizontalDelta, m_VerticalDelta);
		// Movement under a magnitude of 0.01 does not update the drag position and returns false,
		// but the drag stays active.
		if (newPos.sqrMagnitude > 0.0001f) {
			Player.Instance.BlackBoard.DragGroup.UpdateDrag(m_Position);
			return true;
		}
		return false;
	}
}
