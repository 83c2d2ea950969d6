using UnityEngine;

/// <summary>
/// Owner of the paint catalogue: the Paint components of the paint sets register with its manager
/// as they wake, so it must wake before them. It adds the Thinner, the paint that strips paint,
/// and keeps the paint currently chosen in the paint and sticker shops.
/// </summary>
public class PaintShop : MonoBehaviour
{
	private const string THINNER_NAME = "Thinner";

	private PaintManager m_PaintManager;

	public static PaintShop Instance
	{
		get;
		private set;
	}

	public PaintManager paintManager
	{
		get { return m_PaintManager; }
	}

	/// <summary>
	/// The paint chosen in the inventory; null while none is chosen.
	/// </summary>
	public ItemPaint selectedPaint
	{
		get;
		set;
	}

	void Awake()
	{
		Instance = this;
		m_PaintManager = new PaintManager();

		// The thinner registers in its Awake, before any paint of the sets can, so no category is
		// compared yet; it only gets its Recent category from MakeThinner, and then is sorted in.
		GameObject thinnerObject = new GameObject(THINNER_NAME);
		thinnerObject.transform.parent = transform;
		Paint thinner = thinnerObject.AddComponent<Paint>();
		thinner.MakeThinner();
		m_PaintManager.SortPaints();
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
