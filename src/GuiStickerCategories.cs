/*
 * Feeds the non-empty sticker categories from StickerShop to a sibling GuiCoreList as its data
 * provider, and reacts when the list selection changes. OnInitialize must run first, since it is
 * the only place m_List is assigned. On each enable, and through RefreshSticker, the component
 * reloads and sorts the categories, restores the previous selection or falls back to the first
 * category, then replays the current index through OnItemChanged. OnItemChanged resets three
 * sibling overlays, then may stop early on a tutorial or purchase check. It raises
 * SelectionChanged and reloads only when no check stops it.
 */
using System;
using UnityEngine;

public sealed class GuiStickerCategories : MonoBehaviour, IGuiListDataProvider
{
	private const int SHOP_BUTTON_TEXT_ID = 4231;

	/// <summary>
	/// Located in Start by a relative path; OnItemChanged reads its active state, so Start must run
	/// before the first selection change.
	/// </summary>
	public GameObject screen_Tutorial1;
	/// <summary>
	/// Sorted snapshot of the shop's categories. It is null before the first Invalidate and after
	/// OnDisable, and ItemsCount and Selected both treat null as an empty list.
	/// </summary>
	private Category[] m_Categories;
	private GuiCoreList m_List;
	/// <summary>
	/// Points to whichever instance ran Start most recently.
	/// </summary>
	public static GuiStickerCategories gsc;

	/// <summary>
	/// Raised only after OnItemChanged's tutorial and purchase checks let the selection through.
	/// </summary>
	public event Action SelectionChanged;


	int IGuiListDataProvider.ItemsCount
	{
		get
		{
			if (m_Categories == null)
			{
				return 0;
			}

			return m_Categories.Length;
		}
	}


	/// <summary>
	/// A category with NameId 0 shows debug text instead of a localized string; for example, a
	/// category named Racing is shown as "DEBUG_Racing". Renderers of any other type are left
	/// untouched.
	/// </summary>
	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiStickerCategoryRenderer sc = renderer as GuiStickerCategoryRenderer;

		if (sc == null)
		{
			return;
		}

		sc.showShopImage = false;

		Category category = m_Categories[index];

		if (category.NameId != 0)
		{
			sc.TextID = category.NameId;
		}
		else
		{
			sc.Text = string.Format("DEBUG_{0}", category.name);
		}
	}

	public bool IsEnabled
	{
		get
		{
			return m_List.IsEnabled;
		}

		set
		{
			m_List.IsEnabled = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return m_List.IsVisible;
		}

		set
		{
			m_List.IsVisible = value;
		}
	}


	/// <summary>
	/// Returns Category.None when the list has no selection (-1) or no categories are loaded.
	/// </summary>
	public Category Selected
	{
		get
		{
			if (m_List.Selection == -1 || m_Categories == null)
			{
				return Category.None;
			}

			return m_Categories[m_List.Selection];
		}

		set
		{
			SetCategory(value);
		}
	}


	private void Start()
	{
		
		gsc = this;
		screen_Tutorial1 = transform.Find ("../../Screen_Tutorial").GetComponent<Transform> ().gameObject;

	}
	/// <summary>
	/// The old selection is read before m_Categories is replaced, so it can be found again by value
	/// after re-sorting. After OnDisable, Selected yields None, which falls back to the first
	/// category.
	/// </summary>
	public void Invalidate()
	{
		
		Category previousSelection = Selected;
		m_Categories = StickerShop.NonEmptyCategories;
	
		Array.Sort(m_Categories);

		if (previousSelection == Category.None && m_Categories.Length > 0){
			// Both branches choose the first category; a TPQD value below 5 additionally sets
			// twomxiaoshi.show.
			if (PlayerPrefs.GetInt ("TPQD") < 5) {
				twomxiaoshi.show = true;
				
				previousSelection = m_Categories [0];

			} else {
				previousSelection = m_Categories [0];
			}
		}
		
		// IndexOf gives -1 when the old category is gone or the array is empty, which clears the
		// list selection.
		m_List.Selection = Array.IndexOf(m_Categories, previousSelection);
		m_List.Invalidate();
	}


	/// <summary>
	/// Must run before OnEnable, IsEnabled, IsVisible or Selected, because they all dereference
	/// m_List.
	/// </summary>
	public void OnInitialize()
	{
		m_List = gameObject.GetComponent<GuiCoreList>();
		m_List.DataProvider = this;
		m_List.ItemChanged += OnItemChanged;
	}


	/// <summary>
	/// Detaches from the list so it no longer calls back into a destroyed component.
	/// </summary>
	private void OnDestroy()
	{
		if(m_List != null)
		{
			m_List.DataProvider = null;
			m_List.ItemChanged -= OnItemChanged;
		}
	}


	/// <summary>
	/// Passing -1 as the previous value replays the current selection, so the overlays and purchase
	/// state match the reloaded list.
	/// </summary>
	private void OnEnable()
	{
		Invalidate();
		OnItemChanged(m_List, -1, m_List.Selection);
	}


	private void OnDisable()
	{
		m_Categories = null;
	}


	/// <summary>
	/// Hides all three overlays first, so at most the one chosen below stays visible.
	/// </summary>
	private void OnItemChanged(GuiWidget widget, int prevValue, int currValue)
	{
		transform.Find ("../freesign").GetComponent<Transform> ().gameObject.SetActive (false);
		transform.Find ("../NoBuy1").GetComponent<Transform> ().gameObject.SetActive (false);
		transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (false);
		// At index 0 with TPQD below 5, an active tutorial screen only logs and the normal path
		// continues. Otherwise freesign is shown and the method returns without raising
		// SelectionChanged.
		if (currValue == 0 && PlayerPrefs.GetInt ("TPQD") < 5) {
			if (screen_Tutorial1.activeSelf) {
				Debug.Log ("ashen");
			} else {
				transform.Find ("../freesign").GetComponent<Transform> ().gameObject.SetActive (true);
				twomxiaoshi.show = true;

				return;
			}

		} 


		// Each index from 1 to 19 checks a fixed PlayerPrefs key chosen by list position, not by
		// category, so the sort order decides which key is checked. Any value other than 1,
		// including an unset key (GetInt returns 0), shows NoBuy and stores the key and a value in
		// taozhuang3, then returns. For example, index 6 with stickerSet_Damage01 unset stores
		// jiazhi 2.
		if (currValue == 1) {
			if (PlayerPrefs.GetInt ("stickerSet_Dinosaurs01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Dinosaurs01";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 2) {
			if (PlayerPrefs.GetInt ("stickerSet_Letters") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Letters";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 3) {
			if (PlayerPrefs.GetInt ("stickerSet_Numbers") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Numbers";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 4) {
			if (PlayerPrefs.GetInt ("stickerSet_Bikers01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Bikers01";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 5) {
			if (PlayerPrefs.GetInt ("stickerSet_Camouflage01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Camouflage01";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 6) {
			if (PlayerPrefs.GetInt ("stickerSet_Damage01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Damage01";
				taozhuang3.jiazhi = 2;
				return;
			}
		} else if (currValue == 7) {
			if (PlayerPrefs.GetInt ("stickerSet_DirtAndRust01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_DirtAndRust01";
				taozhuang3.jiazhi = 2;
				return;
			}
		} else if (currValue == 8) {
			if (PlayerPrefs.GetInt ("stickerSet_ExtendedShapes01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_ExtendedShapes01";
				taozhuang3.jiazhi = 2;
				return;
			}
		}
		else if (currValue == 9) {
			if (PlayerPrefs.GetInt ("stickerSet_ForgedDetails01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_ForgedDetails01";
				taozhuang3.jiazhi = 2;
				return;
			}
		} else if (currValue == 10) {
			if (PlayerPrefs.GetInt ("stickerSet_Gradients01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Gradients01";
				taozhuang3.jiazhi = 2;
				return;
			}
		} else if (currValue == 11) {
			if (PlayerPrefs.GetInt ("stickerSet_Luftwaffe01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Luftwaffe01";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 12) {
			if (PlayerPrefs.GetInt ("stickerSet_Luftwaffe_Hartmann") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Luftwaffe_Hartmann";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 13) {
			if (PlayerPrefs.GetInt ("stickerSet_Ornaments01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Ornaments01";
				taozhuang3.jiazhi = 2;
				return;
			}
		} else if (currValue == 14) {
			if (PlayerPrefs.GetInt ("stickerSet_RAF01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_RAF01";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 15) {
			if (PlayerPrefs.GetInt ("stickerSet_Racing01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Racing01";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 16) {
			if (PlayerPrefs.GetInt ("stickerSet_Racing02") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Racing02";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 17) {
			if (PlayerPrefs.GetInt ("stickerSet_Racing03") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Racing03";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 18) {
			if (PlayerPrefs.GetInt ("stickerSet_Wehrmacht01") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Wehrmacht01";
				taozhuang3.jiazhi = 1;
				return;
			}
		} else if (currValue == 19) {
			if (PlayerPrefs.GetInt ("stickerSet_Wehrmacht02") != 1) {
				transform.Find ("../NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
				taozhuang3.packname = "stickerSet_Wehrmacht02";
				taozhuang3.jiazhi = 1;
				return;
			}
		}


		// Reached for index 0 outside the tutorial case, for indices with a stored value of 1, and
		// for -1 or indices above 19.
		if (this.SelectionChanged != null) {
			this.SelectionChanged();
		}

		// Reloads so the list reflects the shop's current categories while keeping the chosen
		// category by value.
		Invalidate();
	}


	private void SetCategory(Category category)
	{
		// Avoids touching the list selection when the category is already selected.
		if (Selected == category)
		{
			return;
		}
		
		m_List.Selection = Array.IndexOf(m_Categories, category);
	}

	private void ShouldReallyOpenShop(int lastSelection)
	{
	}

	/// <summary>
	/// Public entry point that runs the same reload and replay as enabling the component.
	/// </summary>
	public void RefreshSticker(){
		OnEnable ();
	}
}
