using UnityEngine;

/// <summary>
/// The workshop's paint shop: it holds the paints of the scene, which register themselves with it
/// when they wake, so it must wake before them.
/// </summary>
public class PaintShop : MonoBehaviour
{
	public static PaintShop Instance { get; private set; }

	public PaintManager paintManager { get; private set; }

	void Awake()
	{
		Instance = this;
		paintManager = new PaintManager();
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
