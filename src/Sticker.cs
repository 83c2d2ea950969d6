using UnityEngine;

/// <summary>
/// One sticker of a sticker set; it is known by its object's name, which saves keep.
/// </summary>
public class Sticker : MonoBehaviour
{
	void Awake()
	{
		StickerShop.Register(this);
	}

	void OnDestroy()
	{
		StickerShop.Unregister(this);
	}
}
