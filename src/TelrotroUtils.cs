using UnityEngine;

/// <summary>
/// Game-wide helpers. (Camera members; the others are written with the data area.)
/// </summary>
public static class TelrotroUtils
{
	/// <summary>
	/// Moves the value toward zero by the fraction t and snaps it to zero once it is within
	/// epsilon.
	/// </summary>
	public static float LerpToZero(this float value, float t, float epsilon = 0.001f)
	{
		float result = Mathf.Lerp(value, 0.0f, t);
		return Mathf.Abs(result) < epsilon ? 0.0f : result;
	}

	/// <summary>
	/// The distance at which something of the given size fills a vertical field of view of fov
	/// degrees.
	/// </summary>
	public static float GetDistanceToFit(float fov, float size)
	{
		return size * 0.5f / Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
	}

	/// <summary>
	/// The distance at which something of the given width fills the view horizontally, for a
	/// vertical field of view of fov degrees and the given aspect ratio.
	/// </summary>
	public static float PrespectiveDistanceToFitX(float fov, float aspect, float width)
	{
		return width * 0.5f / (Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * aspect);
	}

	/// <summary>
	/// The half width (x) and half height (y) of the view at the given distance (z).
	/// </summary>
	public static Vector3 PerspectiveCornerAtDistance(float fov, float aspect, float distance)
	{
		float halfHeight = distance * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
		return new Vector3(halfHeight * aspect, halfHeight, distance);
	}
}
