using UnityEngine;

public static class ColliderExtension
{
	/// <summary>
	/// Overloads resolve on the static type, so a variable typed Collider reaches only
	/// Scale(Collider).
	/// </summary>
	public static bool IsPointInside(this BoxCollider box, Vector3 point)		{ return ColliderUtils.PointInCollider(point, box); }
	public static bool IsPointInside(this CapsuleCollider cap, Vector3 point)	{ return ColliderUtils.PointInCollider(point, cap); }
	public static bool IsPointInside(this SphereCollider sph, Vector3 point)	{ return ColliderUtils.PointInCollider(point, sph); }

    /// <summary>
    /// Unsupported collider types only log a warning and keep their size.
    /// </summary>
    public static void Scale(this Collider coll, float scale)   { if (ColliderUtils.ScaleCollider(coll, scale) == false) { Debug.LogWarning("Not implemented for this collider type!"); } }
    public static void Scale(this BoxCollider box, float scale)      { ColliderUtils.ScaleCollider(box, scale); }
    public static void Scale(this CapsuleCollider cap, float scale)  { ColliderUtils.ScaleCollider(cap, scale); }
    public static void Scale(this SphereCollider sph, float scale)   { ColliderUtils.ScaleCollider(sph, scale); }
}
