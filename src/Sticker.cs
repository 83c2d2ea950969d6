using UnityEngine;

/// <summary>
/// One sticker of a sticker set: a picture on a texture sheet. It takes its category from the
/// nearest ancestor carrying one and is known to the sticker shop by its object name, which the
/// model saves keep.
/// </summary>
public class Sticker : MonoBehaviour
{
	[SerializeField]
	private Texture m_Texture;
	[SerializeField]
	private Rect m_Mapping = new Rect(0f, 0f, 1f, 1f);
	[SerializeField, LocalizedTextIDAttribute]
	private int m_NameTextID;
	private Category m_Category;

	public Texture texture
	{
		get { return m_Texture; }
	}

	/// <summary>
	/// The sticker's rectangle on the texture sheet, in UV.
	/// </summary>
	public Rect mapping
	{
		get { return m_Mapping; }
	}

	public int nameTextId
	{
		get { return m_NameTextID; }
	}

	public Category category
	{
		get { return m_Category; }
	}

	void Awake()
	{
		m_Category = null;
		for (Transform parent = transform.parent; parent != null && m_Category == null; parent = parent.parent)
		{
			m_Category = parent.GetComponent<Category>();
		}

		StickerShop.RegisterSticker(this);
	}

	void OnDestroy()
	{
		StickerShop.UnregisterSticker(this);
	}
}
