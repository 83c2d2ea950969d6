using UnityEngine;

public static class TransformExtension
{
	/// <summary>
	/// Depth-first search of the whole hierarchy below (not including) the transform; null when no
	/// descendant has the name.
	/// </summary>
	public static Transform FindChildByName(this Transform transform, string name)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = child.FindChildByName(name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
