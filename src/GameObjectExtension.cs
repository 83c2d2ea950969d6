using UnityEngine;

public static class GameObjectExtension
{
	/// <summary>
	/// The component on the object itself, or else on the nearest ancestor that has one.
	/// </summary>
	public static T GetFirstComponentUpward<T>(this GameObject gameObject) where T : Component
	{
		for (Transform transform = gameObject.transform; transform != null; transform = transform.parent)
		{
			T component = transform.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Puts the object exactly on its parent: no offset, rotation or scale of its own.
	/// </summary>
	public static void SetIdentityLocalTransform(this GameObject gameObject)
	{
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
	}
}
