/*
 * Exposes the same drag fields as the mouse version, but Update does nothing. Changed and
 * DragActive stay false.
 */
using UnityEngine;

public class TouchDragControl 
{
    public float VerticalDelta;
    public float HorizontalDelta;
    public Vector2 Position { get; private set; }
    public bool Changed { get; private set; }

    public bool DragActive;
	
	public TouchDragControl()
	{
	}
	
	public void Update() {
		
	}
}
