/*
 * Runs the category strip of a paint screen. It hands sorted non-empty paint categories to a
 * GuiScroller as its list data provider and tells a GuiPaintsInventory which category to filter
 * by. OnInitialize wires the scroller and builds the list, OnDeinitialize removes that wiring, and
 * Show and RefreshView rebuild or reselect later. Each selection change goes through
 * OnCategoryChanged. It reads flags from PlayerPrefs to decide whether to show the chosen
 * category, or to show category 0 and raise the NoBuy overlays. Scroller positions, array
 * positions and the hard-coded index checks all depend on the order Array.Sort gives the
 * categories.
 */
using UnityEngine;
using System;

/// <summary>
/// Implements IGuiListDataProvider so the scroller can ask this component for its item count and
/// have it fill each item's renderer.
/// </summary>
public class GuiPaintCategories : MonoBehaviour, IGuiListDataProvider
{
	private const string	CATEGORY_NAME = "Item/Text";
	private const int		SHOP_BUTTON_TEXT_ID = 4231;
	
	/// <summary>
	/// Public, so Unity serializes it and it can be set in the Inspector. Every category filter
	/// change in this class goes through it, so it must be set before OnInitialize, Show or a
	/// selection change runs.
	/// </summary>
	public GuiPaintsInventory	m_PaintsInventory;
	
	
	private GuiScroller			m_Scroller;
	/// <summary>
	/// The sorted array built by CreateItems. Scroller position i shows element i, and every
	/// FilterCategory call here indexes into it, so it must hold enough entries for the highest
	/// index used.
	/// </summary>
	private Category[]			m_NonEmptyCategories;
	private Category			m_DefaultCategory;
	private int					m_DefaultCategoryIndex;
	/// <summary>
	/// A private int that nothing in this class assigns, so it keeps its default of 0. OnInitialize
	/// and Show therefore select the first sorted category.
	/// </summary>
	private int					m_InitialNonEmptyCategory;
	
	/// <summary>
	/// Overwritten in Start by a lookup two levels up the hierarchy, so any Inspector value is
	/// replaced. Show reads its activeSelf to choose the initial selection.
	/// </summary>
	public GameObject screen_Tutorial;
	public int i = 0;
	public string shangpingname;
	/// <summary>
	/// Static reference to the most recently started instance, set in Start. Only one live instance
	/// is reachable through it.
	/// </summary>
	public static GuiPaintCategories gpc;
	
	public string packname;
	
	/// <summary>
	/// Fills the scroller's item at the given index. It uses the category's localized text id, or a
	/// visible DEBUG_ label built from the category name when the id is 0. For example, a category
	/// named Metal with NameId 0 shows DEBUG_Metal.
	/// </summary>
	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiPaintCategoryRenderer paintRenderer = renderer as GuiPaintCategoryRenderer;
		// Renderers of any other type are left untouched rather than causing a cast error.
		if (paintRenderer == null)
			return;
		
		paintRenderer.showShopImage = false;
		
		Category category = m_NonEmptyCategories[index];
		if (category.NameId != 0)
		{
			paintRenderer.TextID = category.NameId;
		}
		else
		{
			paintRenderer.Text = string.Format("DEBUG_{0}", category.name);
		}
	}
	
	/// <summary>
	/// Reports 0 before CreateItems has run, so the scroller can query the count safely before the
	/// array exists.
	/// </summary>
	int IGuiListDataProvider.ItemsCount
	{
		get 
		{ 
			if (m_NonEmptyCategories == null)
				return 0;
			
			return m_NonEmptyCategories.Length; 
		}
	}
	
	/// <summary>
	/// One past the last category: with 10 categories it returns 10, and it returns -1 while no
	/// array has been built.
	/// </summary>
	private int ShopButtonIndex
	{
		get 
		{
			return m_NonEmptyCategories == null ? -1 : m_NonEmptyCategories.Length;
		}
	}
	
		/// <summary>
		/// Finds the tutorial screen relative to this transform. Transform.Find returns null when
		/// the path does not exist, so a changed hierarchy makes GetComponent throw here.
		/// </summary>
		void Start ()
	{
		// GetComponent<Transform> on a Transform returns that same transform, so this line simply
		// takes the found object's GameObject.
		screen_Tutorial = transform.Find ("../../Screen_Tutorial").GetComponent<Transform> ().gameObject;

		gpc = this;
	}
	
	void OnDestroy ()
	{
	}
	
	/// <summary>
	/// Wires the scroller to this provider, builds the category list and selects the initial
	/// category. It can run more than once because RefreshView calls it again.
	/// </summary>
	public void OnInitialize ()
	{
		// The scroller is fetched lazily from the same GameObject, so this component must share a
		// GameObject with a GuiScroller.
		if (m_Scroller == null)
			m_Scroller = GetComponent<GuiScroller>();
		
		// The provider is attached before CreateItems invalidates the scroller, so the scroller's
		// redraw reads from this object.
		m_Scroller.DataProvider = this;

		m_Scroller.ItemChanged += OnCategoryChanged;



		// Must come before the Selection and FilterCategory lines below, because both rely on
		// m_NonEmptyCategories already being filled.
		CreateItems();


		// PlayerPrefs.GetInt returns 0 for a missing key, so on a fresh install TPQD reads as 0
		// and this flag is set.
		if(PlayerPrefs.GetInt("TPQD")<3)
		{
			twomxiaoshi1.show=true;
		}


		m_Scroller.Selection = m_InitialNonEmptyCategory;

		// The scroller selection and the inventory filter are set separately, so both must name
		// the same index to stay in step.
		m_PaintsInventory.FilterCategory(m_NonEmptyCategories[m_InitialNonEmptyCategory]);




	}
	
	/// <summary>
	/// Reverses OnInitialize by detaching the provider and the ItemChanged handler, then
	/// invalidates the scroller. It needs m_Scroller, so it must come after an OnInitialize call.
	/// </summary>
	public void OnDeinitialize ()
	{
		m_Scroller.DataProvider = null;

		m_Scroller.ItemChanged -= OnCategoryChanged;
		
		DestroyItems();
	}
	
	/// <summary>
	/// Handles a scroller selection change using only currValue. First it hides the three overlays.
	/// Then exactly one of four blocks runs, chosen by the paintSet_Luxury and paintSet_Classic
	/// flags, whose four combinations do not overlap. In each block, positions 2 and above are
	/// either shown directly or tied to a paintSet_ key. If that key reads 1, the category at that
	/// index is filtered. Otherwise category 0 is filtered, both NoBuy overlays are shown, and the
	/// key name is stored in taozhuang1.packname.
	/// </summary>
	private void OnCategoryChanged(GuiWidget widget, int prevValue, int currValue)
	{

		// Clearing the overlays first means only the branch taken below can leave one visible.
		transform.Find ("../../Screen_PaintShop/freesign").GetComponent<Transform> ().gameObject.SetActive(false);
		transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform>().gameObject.SetActive(false);
		transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform>().gameObject.SetActive(false);


				// Block for Luxury owned and Classic not owned. Here index 5 is filtered without
				// any flag check, and indices 2 to 4 and 6 to 9 are tied to their own keys.
				if (PlayerPrefs.GetInt ("paintSet_Luxury") == 1 && PlayerPrefs.GetInt ("paintSet_Classic") != 1) {
						
						

						if (currValue == 2) {

								if (PlayerPrefs.GetInt ("paintSet_BritishAircraft") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [2]);
								} else {
										// Unowned case: the list falls back to category 0 while
										// NoBuy stays raised. The stored key name in packname is
										// the only record of which set was chosen.
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_BritishAircraft";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}

								
						} else if (currValue == 3) {

				if (PlayerPrefs.GetInt ("paintSet_GermanAircraft") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [3]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
					transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
					taozhuang1.packname = "paintSet_GermanAircraft";
					transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}


								
						} else if (currValue == 4) {

				if (PlayerPrefs.GetInt ("paintSet_GermanArmor") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [4]);
								} else {
					m_PaintsInventory.FilterCategory(m_NonEmptyCategories[0]);
					transform.Find("../../Screen_PaintShop/NoBuy").GetComponent<Transform>().gameObject.SetActive(true);
					taozhuang1.packname = "paintSet_GermanArmor";
					transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}



								
						} else if (currValue == 5) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [5]);
								
								
						} else if (currValue == 6) {

				if (PlayerPrefs.GetInt ("paintSet_Medieval") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [6]);

								} else {

					m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
					transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
					taozhuang1.packname = "paintSet_Medieval";
					transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);

								}
	
								
						} else if (currValue == 7) {

				if (PlayerPrefs.GetInt ("paintSet_ModernCars") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [7]);

								} else {

					m_PaintsInventory.FilterCategory(m_NonEmptyCategories[0]);
					transform.Find("../../Screen_PaintShop/NoBuy").GetComponent<Transform>().gameObject.SetActive(true);
					taozhuang1.packname = "paintSet_ModernCars";
					transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}

						} else if (currValue == 8) {

					if (PlayerPrefs.GetInt ("paintSet_Nature") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [8]);
								} else {

					m_PaintsInventory.FilterCategory(m_NonEmptyCategories[0]);
					transform.Find("../../Screen_PaintShop/NoBuy").GetComponent<Transform>().gameObject.SetActive(true);
					taozhuang1.packname = "paintSet_Nature";
					transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}


						} else if (currValue == 9) {

				if (PlayerPrefs.GetInt ("paintSet_TraditionalOil") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [9]);
								
								
								} else {

					m_PaintsInventory.FilterCategory(m_NonEmptyCategories[0]);
					transform.Find("../../Screen_PaintShop/NoBuy").GetComponent<Transform>().gameObject.SetActive(true);
					taozhuang1.packname = "paintSet_TraditionalOil";
					transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}

						} else if (PlayerPrefs.GetInt ("TPQD") >= 3 && currValue == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [1]);
								
								
								} else if (currValue == 1) {
										if (PlayerPrefs.GetInt ("monzoTutorial") == 1) {
												
												m_PaintsInventory.FilterCategory (m_NonEmptyCategories [1]);
										} else {
												transform.Find ("../../Screen_PaintShop/freesign").GetComponent<Transform> ().gameObject.SetActive (true);
										}
								} else {
										if(PlayerPrefs.GetInt("TPQD")<3)
										{
												twomxiaoshi1.show=true;
										}
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
								}
						}
				

				// Block for Classic owned and Luxury not owned. The key tied to each index differs
				// from the block above: for example, index 3 here is tied to paintSet_Classic
				// rather than paintSet_GermanAircraft.
				if (PlayerPrefs.GetInt ("paintSet_Luxury") != 1 && PlayerPrefs.GetInt ("paintSet_Classic") == 1) {
						
						if (currValue == 2) {

								if (PlayerPrefs.GetInt ("paintSet_BritishAircraft") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [2]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_BritishAircraft";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
								
						} else if (currValue == 3) {

								// This test repeats the block's own condition, so index 3 is
								// always filtered in this block.
								if (PlayerPrefs.GetInt ("paintSet_Classic") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [3]);
								}
								
								
						} else if (currValue == 4) {

								if (PlayerPrefs.GetInt ("paintSet_GermanAircraft") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [4]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_GermanAircraft";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
							
								
						} else if (currValue == 5) {

								if (PlayerPrefs.GetInt ("paintSet_GermanArmor") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [5]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_GermanArmor";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}


								
						} else if (currValue == 6) {

								if (PlayerPrefs.GetInt ("paintSet_Medieval") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [6]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_Medieval";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
								
						} else if (currValue == 7) {

								if (PlayerPrefs.GetInt ("paintSet_ModernCars") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [7]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_ModernCars";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
						} else if (currValue == 8) {

								if (PlayerPrefs.GetInt ("paintSet_Nature") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [8]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_Nature";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
							
						} else if (currValue == 9) {
								
								if (PlayerPrefs.GetInt ("paintSet_TraditionalOil") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [9]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_TraditionalOil";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
						} else if (PlayerPrefs.GetInt ("TPQD") >= 3 && currValue == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [1]);
								
								
								} else if (currValue == 1) {
										if (PlayerPrefs.GetInt ("monzoTutorial") == 1) {
												
												m_PaintsInventory.FilterCategory (m_NonEmptyCategories [1]);
										} else {
												transform.Find ("../../Screen_PaintShop/freesign").GetComponent<Transform> ().gameObject.SetActive (true);
										}
								} else {
										if(PlayerPrefs.GetInt("TPQD")<3)
										{
												twomxiaoshi1.show=true;
										}
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
								}
						}
	
				
				// Block for both Luxury and Classic owned. Indices 3 and 6 are filtered without a
				// check, and the later sets move up one place, ending with paintSet_TraditionalOil
				// at index 10.
				if (PlayerPrefs.GetInt ("paintSet_Luxury") == 1 && PlayerPrefs.GetInt ("paintSet_Classic") == 1) {
						
						

						if (currValue == 2) {

								if (PlayerPrefs.GetInt ("paintSet_BritishAircraft") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [2]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_BritishAircraft";
								}
								

								
								
						} else if (currValue == 3) {
										
										// Worked case: with both flags at 1, choosing index 3
										// filters category 3 directly, whereas with neither flag
										// the same index checks paintSet_GermanAircraft.
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [3]);
								

								
						} else if (currValue == 4) {

								if (PlayerPrefs.GetInt ("paintSet_GermanAircraft") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [4]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_GermanAircraft";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}

								
						} else if (currValue == 5) {

								if (PlayerPrefs.GetInt ("paintSet_GermanArmor") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [5]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_GermanArmor";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}

								
	
						} else if (currValue == 6) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [6]);
								

								
						} else if (currValue == 7) {

								if (PlayerPrefs.GetInt ("paintSet_Medieval") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [7]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_Medieval";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
								
						} else if (currValue == 8) {

								if (PlayerPrefs.GetInt ("paintSet_ModernCars") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [8]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_ModernCars";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
						} else if (currValue == 9) {

								if (PlayerPrefs.GetInt ("paintSet_Nature") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [9]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_Nature";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
							
						} else if (currValue == 10) {
								
								// The only block that handles index 10, so m_NonEmptyCategories
								// must hold at least 11 entries when both flags are set.
								if (PlayerPrefs.GetInt ("paintSet_TraditionalOil") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [10]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_TraditionalOil";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
						} else if (PlayerPrefs.GetInt ("TPQD") >= 3 && currValue == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [1]);
								
								
								} else if (currValue == 1) {
										if (PlayerPrefs.GetInt ("monzoTutorial") == 1) {
												
												m_PaintsInventory.FilterCategory (m_NonEmptyCategories [1]);
										} else {
												transform.Find ("../../Screen_PaintShop/freesign").GetComponent<Transform> ().gameObject.SetActive (true);
										}
								} else {
										if(PlayerPrefs.GetInt("TPQD")<3)
										{
												twomxiaoshi1.show=true;
										}
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
								}
						}
	
				// Block for neither Luxury nor Classic owned. Every index from 2 to 8 is tied to a
				// key, from paintSet_BritishAircraft at 2 to paintSet_TraditionalOil at 8.
				if (PlayerPrefs.GetInt ("paintSet_Luxury") != 1 && PlayerPrefs.GetInt ("paintSet_Classic") != 1) {
						
						if (currValue == 2) {

								if (PlayerPrefs.GetInt ("paintSet_BritishAircraft") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [2]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_BritishAircraft";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
								
						} else if (currValue == 3) {

								// Example: with neither flag set and paintSet_GermanAircraft
								// unset, choosing index 3 filters category 0, raises NoBuy and
								// NoBuy1, and stores "paintSet_GermanAircraft" in packname.
								if (PlayerPrefs.GetInt ("paintSet_GermanAircraft") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [3]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_GermanAircraft";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
								
						} else if (currValue == 4) {

								if (PlayerPrefs.GetInt ("paintSet_GermanArmor") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [4]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_GermanArmor";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
						} else if (currValue == 5) {

								if (PlayerPrefs.GetInt ("paintSet_Medieval") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [5]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_Medieval";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
								
						} else if (currValue == 6) {

							if (PlayerPrefs.GetInt ("paintSet_ModernCars") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [6]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_ModernCars";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
									
								
						} else if (currValue == 7) {

								if (PlayerPrefs.GetInt ("paintSet_Nature") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [7]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_Nature";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}

						} else if (currValue == 8) {
								
								if (PlayerPrefs.GetInt ("paintSet_TraditionalOil") == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [8]);
								} else {
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
										transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform> ().gameObject.SetActive (true);
										taozhuang1.packname = "paintSet_TraditionalOil";
										transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform> ().gameObject.SetActive (true);
								}
						} else if (PlayerPrefs.GetInt ("TPQD") >= 3 && currValue == 1) {
										
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [1]);
								
								
								} else if (currValue == 1) {
										if (PlayerPrefs.GetInt ("monzoTutorial") == 1) {
												
												m_PaintsInventory.FilterCategory (m_NonEmptyCategories [1]);
										} else {
												transform.Find ("../../Screen_PaintShop/freesign").GetComponent<Transform> ().gameObject.SetActive (true);
										}
								} else {
										if(PlayerPrefs.GetInt("TPQD")<3)
										{
												twomxiaoshi1.show=true;
										}
										m_PaintsInventory.FilterCategory (m_NonEmptyCategories [0]);
								}
						}
		
	}
	
	/// <summary>
	/// Selects a category from outside the scroller. Array.IndexOf uses the category's Equals, and
	/// a category that is not in the list is ignored. This path filters the inventory directly
	/// without going through the flag checks in OnCategoryChanged.
	/// </summary>
	public void SetSelectedCategory(Category category)
	{
		int index = Array.IndexOf(m_NonEmptyCategories, category);
		if (index == -1)
			return;
		
		m_Scroller.SetSelection(index, true);
		m_PaintsInventory.FilterCategory(category);
	}
		
		
	/// <summary>
	/// Only asks the inventory to select its default color; the scroller selection and the category
	/// filter are left as they are.
	/// </summary>
	public void SetDefaultCategoryAndColor()
	{
			m_PaintsInventory.SelectDefaultColor();
	}
			
	/// <summary>
	/// Reads the current non-empty categories from PaintShop.Instance and sorts them, then
	/// invalidates the scroller so it redraws with the new count and contents.
	/// </summary>
	private void CreateItems()
	{
		// get categories

		m_NonEmptyCategories = PaintShop.Instance.paintManager.nonEmptyCategories;

		// Array.Sort works in place using the elements' IComparable ordering, and throws
		// InvalidOperationException if they cannot be compared. This order fixes which category
		// sits at each index checked in OnCategoryChanged.
		Array.Sort(m_NonEmptyCategories);
		
		m_Scroller.Invalidate();
	}
	
	/// <summary>
	/// Only invalidates the scroller; m_NonEmptyCategories keeps its old contents, so ItemsCount
	/// reports the old count until CreateItems replaces the array.
	/// </summary>
	public void DestroyItems()
	{
		m_Scroller.Invalidate();
	}
	

	
	
	/// <summary>
	/// Shows or hides the strip and resets the selection. The three overlays are cleared on every
	/// call, even when visibility does not change.
	/// </summary>
	public void Show(bool show)
	{
		
		

		transform.Find ("../../Screen_PaintShop/freesign").GetComponent<Transform> ().gameObject.SetActive (false);
		transform.Find ("../../Screen_StickerShop/NoBuy1").GetComponent<Transform>().gameObject.SetActive(false);
		transform.Find ("../../Screen_PaintShop/NoBuy").GetComponent<Transform>().gameObject.SetActive(false);




		// Returning early here skips the rebuild and the reselection below when the requested
		// visibility is already in effect.
		if (m_Scroller.IsVisible == show)
			return;
		
		if (show)
		{
			Category[] newCategories = PaintShop.Instance.paintManager.nonEmptyCategories;
			// The list is rebuilt only when the number of categories has changed. A list with the
			// same length but different contents keeps the old order.
			if (newCategories.Length != m_NonEmptyCategories.Length)
			{
				DestroyItems();
				CreateItems();
			}
		}
		
		// The selection code below runs after hiding as well as after showing.
		m_Scroller.IsVisible = show;
		
				
		// While the tutorial screen is active, index 1 is selected and filtered without the flag
		// checks, so at least two categories must exist.
		if (screen_Tutorial.activeSelf)
		{
			m_Scroller.Selection = 1;
			m_PaintsInventory.FilterCategory(m_NonEmptyCategories[1]);
		}
		else
		{
			m_Scroller.Selection = m_InitialNonEmptyCategory;
			m_PaintsInventory.FilterCategory(m_NonEmptyCategories[m_InitialNonEmptyCategory]);
		}


	}
	
	private void ShouldReallyOpenShop(int lastSelection)
	{

	}
	
	#region GUI Refresh methods
	
	/// <summary>
	/// Reinitializes the panel by running OnInitialize again. That call fetches the categories
	/// again, sorts them, invalidates the scroller and selects the initial category.
	/// </summary>
	public void RefreshView ()
	{
		// re-init panel
		
		OnInitialize ();
	}
	
	#endregion
}
