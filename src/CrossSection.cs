using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cut through the model: the objects that are taken away so its inside can be seen.
/// </summary>
public class CrossSection : MonoBehaviour
{
	public	List<GameObject>	ObjectsToHide	= new List<GameObject>();

	/// <summary>
	/// True when a part of the group is, or sits inside, an object this cut takes away.
	/// </summary>
	public bool ShouldBeHidden(Group group)
	{
		for (int i = 0; i < group.parts.Count; ++i)
		{
			for (Transform t = group.parts[i].transform; t != null; t = t.parent)
			{
				if (ObjectsToHide.Contains(t.gameObject))
				{
					return true;
				}
			}
		}
		return false;
	}
}
