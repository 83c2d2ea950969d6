using UnityEngine;

/// <summary>
/// Nearest points on lines.
/// </summary>
public static class ClosestPoint
{
	/// <summary>
	/// The point of the ray (origin, direction) nearest to the given point; points behind the
	/// origin give the origin.
	/// </summary>
	public static Vector3 PointRay(Vector3 point, Vector3 rayOrigin, Vector3 rayDirection)
	{
		Vector3 direction = rayDirection.normalized;
		float distance = Vector3.Dot(point - rayOrigin, direction);
		return rayOrigin + direction * Mathf.Max(0.0f, distance);
	}

	/// <summary>
	/// The point of the segment a..b nearest to the given point.
	/// </summary>
	public static Vector3 PointSegment(Vector3 point, Vector3 a, Vector3 b)
	{
		Vector3 ab = b - a;
		float lengthSq = ab.sqrMagnitude;
		if (lengthSq <= 0.0f)
		{
			return a;
		}
		float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / lengthSq);
		return a + ab * t;
	}
}
