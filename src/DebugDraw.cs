using UnityEngine;

public static class DebugDraw
{
	/// <summary>
	/// The eight corners of a unit box centred on the origin.
	/// </summary>
	public static readonly Vector3[] BOX_CORNER =
	{
		new Vector3(-0.5f, -0.5f, -0.5f),
		new Vector3( 0.5f, -0.5f, -0.5f),
		new Vector3( 0.5f,  0.5f, -0.5f),
		new Vector3(-0.5f,  0.5f, -0.5f),
		new Vector3(-0.5f, -0.5f,  0.5f),
		new Vector3( 0.5f, -0.5f,  0.5f),
		new Vector3( 0.5f,  0.5f,  0.5f),
		new Vector3(-0.5f,  0.5f,  0.5f),
	};
}
