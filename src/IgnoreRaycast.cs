/*
 * Canvas raycast filter that rejects every location, so UI raycasts never hit this object.
 */
using UnityEngine.UI;
using UnityEngine;
public class IgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter {
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		return false;
	}
}
