/*
 * Reads the left mouse button and mouse axes each frame to drive a drag.
 */
using UnityEngine;

public class MouseDragControl 
{
    public float VerticalDelta { get; private set; }
	public float HorizontalDelta { get; private set; }
	
	public Vector2 Position { get; private set; }

	public bool DragActive  { get; private set; }
	
	
	public bool Changed { get; private set; }
	
	
	public MouseDragControl()
	{
	}

	public void Update() {
		bool dragActive 	= Input.GetMouseButton(0);
		float horizontalDelta 		= Input.GetAxis("MouseX");
		float verticalDelta 		= Input.GetAxis("MouseY");
		
		// Counts as changed when either axis moves more than 0.001.
		Changed 			= Mathf.Abs(horizontalDelta) > 0.001f || Mathf.Abs(verticalDelta) > 0.001f;
		// The drag is active only while the player is dragging and the left button is held.
		DragActive 			= Player.Instance.IsDragging && dragActive;
		
		if (Changed) {
			// The axes are crossed: VerticalDelta takes MouseX. Position is refreshed only on
			// frames with movement.
			VerticalDelta 		= horizontalDelta;
			HorizontalDelta 	= verticalDelta;
			Position			= Input.mousePosition;
		}
	}
}
