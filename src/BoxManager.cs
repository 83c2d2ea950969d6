using UnityEngine;

/// <summary>
/// Holds the model boxes of the scene as its children and the sound of a box opening.
/// </summary>
public class BoxManager : MonoBehaviour
{
	public AudioClip BoxOpening;

	public static BoxManager Instance
	{
		get; private set;
	}

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// The box among the children (active or not) whose GameObject has the name; null when none.
	/// </summary>
	public Box FindBox(string boxName)
	{
		Box[] boxes = GetComponentsInChildren<Box>(true);
		for (int i = 0; i < boxes.Length; i++)
		{
			if (boxes[i].name == boxName)
			{
				return boxes[i];
			}
		}
		return null;
	}
}
