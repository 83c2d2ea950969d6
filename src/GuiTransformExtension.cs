using UnityEngine;

public static class GuiTransformExtension
{
	/// <summary>
	/// Moves the transform so that the centre of its rect lies on the canvas point (x, y); the size stays.
	/// </summary>
	public static void MoveCenterTo(this GuiTransform transform, float x, float y)
	{
		Rect position = transform.Position;

		position.center = new Vector2(x, y);

		transform.LocalPosition = transform.CanvasToLocalPosition(position);
	}
}
