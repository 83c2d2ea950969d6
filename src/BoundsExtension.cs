using UnityEngine;

public static class BoundsExtension
{ 
    /// <summary>
    /// Negative extents mark a bounds as empty. Zero extents still count as valid.
    /// </summary>
    private readonly static Vector3 INVALID_EXTENTS = new Vector3(-1.0f, -1.0f, -1.0f);

    public static bool IsValid(this Bounds bounds) { return (bounds.extents.x >= 0.0f && bounds.extents.y >= 0.0f && bounds.extents.z >= 0.0f); }
    public static void Invalidate(this ref Bounds bounds) { bounds.extents = INVALID_EXTENTS; }
    /// <summary>
    /// An invalid target takes bounds as it is. An invalid bounds leaves a valid target unchanged.
    /// </summary>
    public static void MergeTo(this Bounds bounds, ref Bounds target)
    {
        if (target.IsValid())
        {
            if (bounds.IsValid())
            {
                Vector3 aMin = bounds.min;
                Vector3 bMin = target.min;
                Vector3 minMin = new Vector3((aMin.x < bMin.x) ? aMin.x : bMin.x,
                                             (aMin.y < bMin.y) ? aMin.y : bMin.y,
                                             (aMin.z < bMin.z) ? aMin.z : bMin.z);
                Vector3 aMax = bounds.max;
                Vector3 bMax = target.max;
                Vector3 maxMax = new Vector3((aMax.x > bMax.x) ? aMax.x : bMax.x,
                                             (aMax.y > bMax.y) ? aMax.y : bMax.y,
                                             (aMax.z > bMax.z) ? aMax.z : bMax.z);
                // Centre (0,0,0) with extents 1, merged with centre (3,0,0) and extents 1, gives
                // centre (1.5,0,0) and extents (2.5,1,1).
                target.center = (minMin + maxMax) * 0.5f;
                target.extents = (maxMax - minMin) * 0.5f;
            }
        }
        else
        {
            target.center = bounds.center;
            target.extents = bounds.extents;
        }
    }

    /// <summary>
    /// index must lie within DebugDraw.BOX_CORNER.
    /// </summary>
    public static Vector3 GetCorner(this Bounds bounds, int index)
    {
        return bounds.center + Vector3.Scale(bounds.size, DebugDraw.BOX_CORNER[index]);
    }
}
