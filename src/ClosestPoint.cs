using UnityEngine;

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
}
