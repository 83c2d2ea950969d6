using UnityEngine;

/// <summary>
/// Places the sticker projector: an orthographic camera on the world camera's ray through the
/// sticker's screen point, looking into the model and turned by the sticker's angle.
/// </summary>
public static class StickerUtility
{
	private const float MIN_ZOOM = 0.025f;
	private const float MAX_ZOOM = 2f;

	/// <summary>
	/// Distance along the ray at which the projector last stood while the ray met the model; a
	/// sticker dragged off the model keeps it. -1 while there is none.
	/// </summary>
	private static float s_LastDistance = -1f;

	/// <summary>
	/// The projector looks along the ray when horizontal rotation is allowed (custom camera align),
	/// else along the world camera's view axis. It stands in front of the model's bounds when
	/// placeAtModelFront is set, else level with their centre. The angle is its roll in the world
	/// camera's space, so its local euler z reads back as the angle; zoom is its orthographic size.
	/// </summary>
	public static void AlignProjector(Camera projector, Camera worldCamera, Bounds modelBounds, Vector2 screenPosition, float angle, float zoom, bool allowHorizontalRotation, bool placeAtModelFront, bool resetIntersectionData)
	{
		if (resetIntersectionData)
		{
			s_LastDistance = -1f;
		}

		Transform cameraTransform = worldCamera.transform;
		Ray ray = worldCamera.ScreenPointToRay(screenPosition);

		float distance = Vector3.Dot(modelBounds.center - ray.origin, ray.direction);
		if (placeAtModelFront)
		{
			distance -= modelBounds.extents.magnitude;
		}
		if (modelBounds.IntersectRay(ray) || s_LastDistance < 0f)
		{
			s_LastDistance = Mathf.Max(distance, worldCamera.nearClipPlane);
		}

		Vector3 forward = allowHorizontalRotation ? ray.direction : cameraTransform.forward;
		Vector3 localForward = cameraTransform.InverseTransformDirection(forward);

		Transform projectorTransform = projector.transform;
		projectorTransform.position = ray.GetPoint(s_LastDistance);
		projectorTransform.rotation = cameraTransform.rotation * Quaternion.LookRotation(localForward) * Quaternion.Euler(0f, 0f, angle);

		projector.orthographic = true;
		projector.orthographicSize = Mathf.Clamp(zoom, MIN_ZOOM, MAX_ZOOM);
	}
}
