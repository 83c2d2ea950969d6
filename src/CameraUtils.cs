using UnityEngine;

/// <summary>
/// Screen-space helpers for framing bounds with a camera.
/// </summary>
public static class CameraUtils
{
	/// <summary>
	/// Writes the 8 corners of the bounds into v8.
	/// </summary>
	public static void GetBoundingVertices(Bounds bounds, ref Vector3[] v8)
	{
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;

		v8[0] = new Vector3(min.x, min.y, min.z);
		v8[1] = new Vector3(max.x, min.y, min.z);
		v8[2] = new Vector3(min.x, max.y, min.z);
		v8[3] = new Vector3(max.x, max.y, min.z);
		v8[4] = new Vector3(min.x, min.y, max.z);
		v8[5] = new Vector3(max.x, min.y, max.z);
		v8[6] = new Vector3(min.x, max.y, max.z);
		v8[7] = new Vector3(max.x, max.y, max.z);
	}

	/// <summary>
	/// Turns world points into screen points in place; z becomes the depth in front of the camera.
	/// </summary>
	public static void ProjectBoundsIntoScreenCoords(ref Vector3[] vertices, Camera camera)
	{
		for (int i = 0; i < vertices.Length; ++i)
		{
			vertices[i] = camera.WorldToScreenPoint(vertices[i]);
		}
	}

	public static void FindMinAndMaxFromScreenAABBsVertical(Vector3[] vertices, out Vector3 top, out Vector3 bottom)
	{
		top = vertices[0];
		bottom = vertices[0];

		for (int i = 1; i < vertices.Length; ++i)
		{
			if (vertices[i].y > top.y)
			{
				top = vertices[i];
			}
			if (vertices[i].y < bottom.y)
			{
				bottom = vertices[i];
			}
		}
	}

	public static void FindMinAndMaxFromScreenAABBsHorizontal(Vector3[] vertices, out Vector3 left, out Vector3 right)
	{
		left = vertices[0];
		right = vertices[0];

		for (int i = 1; i < vertices.Length; ++i)
		{
			if (vertices[i].x < left.x)
			{
				left = vertices[i];
			}
			if (vertices[i].x > right.x)
			{
				right = vertices[i];
			}
		}
	}

	/// <summary>
	/// The screen point with the greatest depth.
	/// </summary>
	public static Vector3 FindFurthermostPoint(Vector3[] vertices)
	{
		Vector3 furthest = vertices[0];

		for (int i = 1; i < vertices.Length; ++i)
		{
			if (vertices[i].z > furthest.z)
			{
				furthest = vertices[i];
			}
		}

		return furthest;
	}

	/// <summary>
	/// The field of view in degrees under which something of the given size at the given distance
	/// fills the view.
	/// </summary>
	public static float GetFOVtoObserve(Vector3 center, float size, float distance)
	{
		return 2.0f * Mathf.Atan2(size * 0.5f, distance) * Mathf.Rad2Deg;
	}
}
