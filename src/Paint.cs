/*
 * Describes one paint entry and exposes its serialized fields read-only. On creation it takes its
 * category from the nearest Category component on an ancestor, then registers with the paint
 * shop's manager. It unregisters from that manager when destroyed. MakeThinner turns an instance
 * into a fully transparent entry that sits in a newly created category.
 */
using UnityEngine;
using System;

public class Paint : MonoBehaviour {
	[SerializeField]
	private string m_Id;
	public string id {
		get { return m_Id; }
	}
	[SerializeField]
	private Material m_Material;
	[SerializeField]
	private Color m_Color;
	[SerializeField]
	private Texture m_Texture;
	[SerializeField]
	private float m_Price;
	[SerializeField, LocalizedTextIDAttribute]
	private int m_NameTextID;
	private Category m_Category;
	public Category category {
		get { return m_Category; }
	}
	public Material material {
		get { return m_Material; }
	}
	public Color color {
		get { return m_Color; }
	}
	public float price {
		get { return m_Price; }
	}
	public int nameTextId {
		get { return m_NameTextID; }
	}
	public Texture scrollerTexture
	{
		get { return m_Texture; }
	}

	void Awake()
	{
        // The category is set before registering because the manager sorts by category as soon as
        // a paint is added.
        DeduceCategory();

        if (PaintShop.Instance != null)
            PaintShop.Instance.paintManager.RegisterPaint(this);
	}

    void OnDestroy()
    {
        if (PaintShop.Instance != null)
            PaintShop.Instance.paintManager.UnregisterPaint(this);
    }

	private void DeduceCategory()
	{
		m_Category = null;
		// The search starts at the parent, so a Category on this object itself is ignored. It
		// stops at the first match or at the root, and leaves null if there is none.
		for (Transform transform = base.transform.parent; transform != null && m_Category == null; transform = transform.parent) {
			m_Category = transform.GetComponent<Category>();
		}
	}
	public void MakeThinner()
	{
		base.name = "Thinner";
		m_Color = new Color(1f, 1f, 1f, 0f);
		m_Id = "-";
		m_NameTextID = 1899;
		m_Category = CreateRecentCategory();
	}
	public static Category CreateRecentCategory()
	{
		GameObject gameObject = new GameObject("Recent", new Type[]
		{
			typeof(Category)
		});
		// GameObject.Find must locate this exact path, otherwise reading .transform on its null
		// result throws.
		gameObject.transform.parent = GameObject.Find("/Game/PaintShop_PaintInstances").transform;
		Category category = gameObject.GetComponent<Category>();
		category.NameId = 1901;
		category.OrderOverride = -999;
		return category;
	}
}
