using System;
using System.Collections.Generic;
using UnityEngine;

public class CollisionUtils
{
    /// <summary>
    /// Orders hits by ascending distance. Equal distances compare as 0.
    /// </summary>
    public class RaycastHitsComparer : IComparer<RaycastHit>
    {
        public int Compare(RaycastHit x, RaycastHit y)
        {
            float d1 = x.distance;
            float d2 = y.distance;

            if (d1 < d2)
            {
                return -1;
            }
            else if (d1 > d2)
            {
                return 1;
            }

            return 0;
        }
    }

    public static RaycastHitsComparer CompareHits = new RaycastHitsComparer();

    public static GameObject FirstCollisionOnRay(Ray ray, float distance, GameObject ignoreGO)
    {
        // RaycastAll returns hits in no set order, hence the sort.
        RaycastHit[] hits = Physics.RaycastAll(ray, distance);
        if (hits.Length > 1)
        {
            Array.Sort(hits, CompareHits);
        }

        // Returns the nearest hit that is neither ignoreGO nor a trigger, or null if there is
        // none.
        foreach (RaycastHit hit in hits)
        {
            GameObject colGO = hit.transform.gameObject;
            if (colGO == ignoreGO)
            {
                continue;
            }
            if (hit.collider.isTrigger)
            {
                continue;
            }
            return colGO;
        }

        return null;
    }
}
