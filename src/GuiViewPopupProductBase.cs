/*
 * Shows the detail popup for one shop product. From the product's package name and flags saved in
 * PlayerPrefs, it decides which price text, condition text and accept-button behaviour to show.
 * ProductData stores its decisions in static fields (infs, ispay, isYilai, buyModel), and
 * OnAcceptReleased later reads them to start a purchase, show a condition message, download a
 * model bundle or call the AcceptHit callback. OnInitialize resolves child widgets by path and
 * wires the scroller, the three similar-product buttons and the box-art loader events;
 * OnDeinitialize undoes that wiring. With shop content, OnVisible picks up to three similar
 * products and OnUpdate keeps requesting their art until OnBoxArtLoaded gives each slot its own
 * material, which OnHidden, OnClosed or a cache release destroy again.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

/// <summary>
/// Abstract base for product popups whose list rows are rendered by T; subclasses supply
/// AboutProduct, and the popup serves as the scroller's data provider by forwarding to a
/// GuiListProductProvider&lt;T&gt;. Static fields are shared by all instances of the same closed
/// type GuiViewPopupProductBase&lt;T&gt;, not across different T.
/// </summary>
public abstract class GuiViewPopupProductBase<T> : GuiView, IGuiListDataProvider where T : GuiProductModelRenderer
{
	/// <summary>
	/// Runs the accept logic as if the accept button had been released, so it depends on
	/// ProductData having set infs and the static flags first.
	/// </summary>
	public void todayRenwu()
	{
		OnAcceptReleased(m_AcceptButtonBase);
	}
	
	/// <summary>
	/// Re-attaches OnAcceptReleased to the accept button, which restores the handler after branches
	/// of ProductData that set Released to null.
	/// </summary>
	public void getfangfa()
	{
		m_AcceptButtonBase.Released = OnAcceptReleased;
	}

    /// <summary>
    /// Size of the similar-product strip: the button, group and image arrays are allocated with
    /// this length, and FillInSimilars stops adding at this count.
    /// </summary>
    private const int NUMBER_OF_SIMILARS = 3;
    /// <summary>
    /// Handed to the list provider as its page size in OnInitialize.
    /// </summary>
    private const int NUMBER_OF_ITEMS_PER_PAGE = 1;

    // —top and side panel
    private const string NAME_CAPTION_LABEL = "/CaptionLabel";
    private const string NAME_AMAZON_BT_LABEL = "/AmazonButton/Label";

    // —center
    private const string NAME_SCROLLER = "/GroupBox";
    /// <summary>
    /// Paths are concatenated at compile time, so this resolves to "/GroupBox/ItemRenderer".
    /// </summary>
    private const string NAME_ITEM_RENDERER = NAME_SCROLLER + "/ItemRenderer";
    protected const string NAME_MODEL_INF = "/ModelInfo";
    protected const string NAME_ACCEPT_BT = NAME_MODEL_INF + "/AcceptButton";
    private const string NAME_OWNED_LABEL = NAME_MODEL_INF + "/Owned";
    /// <summary>
    /// Resolves to "/ModelInfo/AcceptButton/Price", so the price text lives under the accept
    /// button.
    /// </summary>
    private const string NAME_PRICE = NAME_ACCEPT_BT + "/Price";
    private const string NAME_AMAZON_BT = "/AmazonButton";
    private const string NAME_MAIN_LABEL = NAME_MODEL_INF + "/Label";
    private const string NAME_MAIN_TEXT = NAME_MODEL_INF + "/TextLabel";
    private const string NAME_PARTS_LABEL = NAME_MODEL_INF + "/PartsLabel";
    private const string NAME_PARTS_COUNT = NAME_MODEL_INF + "/PartsCount";
	private const string NAME_TIAO_JIAN = NAME_MODEL_INF + "/Tiaojian";
	private const string NAME_TIAO_JIAN_1 = NAME_MODEL_INF + "/Tiaojian1";

    // —bottom
    private const string NAME_SIMILAR_GROUP = "/GroupSimilarProducts";
    /// <summary>
    /// Heading of the similar strip; hidden together with the strip whenever no similar product is
    /// chosen.
    /// </summary>
    private const string NAME_SIMILAR_LABEL = NAME_SIMILAR_GROUP + "/Label";
    private const string NAME_SIMILAR_FIRST_PRODUCT = NAME_SIMILAR_GROUP + "/Product_0";
    private const string NAME_SIMILAR_SECOND_PRODUCT = NAME_SIMILAR_GROUP + "/Product_1";
    private const string NAME_SIMILAR_THIRD_PRODUCT = NAME_SIMILAR_GROUP + "/Product_2";
    private const string NAME_SIMILAR_BOX_BT = "/Box/Button";
    /// <summary>
    /// Example: "/GroupSimilarProducts/Product_0" plus "/Box/Button" gives
    /// "/GroupSimilarProducts/Product_0/Box/Button"; the other two slots differ only in the
    /// Product_N part.
    /// </summary>
    private const string NAME_SIMILAR_FIRST_BT = NAME_SIMILAR_FIRST_PRODUCT + NAME_SIMILAR_BOX_BT;
    private const string NAME_SIMILAR_SECOND_BT = NAME_SIMILAR_SECOND_PRODUCT + NAME_SIMILAR_BOX_BT;
    private const string NAME_SIMILAR_THIRD_BT = NAME_SIMILAR_THIRD_PRODUCT + NAME_SIMILAR_BOX_BT;
    /// <summary>
    /// Image used when the similar product is a model; the StickersImage path below is used for
    /// every other product type.
    /// </summary>
    private const string NAME_SIMILAR_BOX_IMG = "/Box/ModelImage";
    private const string NAME_SIMILAR_FIRST_IMG = NAME_SIMILAR_FIRST_PRODUCT + NAME_SIMILAR_BOX_IMG;
    private const string NAME_SIMILAR_SECOND_IMG = NAME_SIMILAR_SECOND_PRODUCT + NAME_SIMILAR_BOX_IMG;
    private const string NAME_SIMILAR_THIRD_IMG = NAME_SIMILAR_THIRD_PRODUCT + NAME_SIMILAR_BOX_IMG;
    private const string NAME_SIMILAR_BOX_IMG_NON_MODEL = "/Box/StickersImage";
    private const string NAME_SIMILAR_FIRST_IMG_NON_MODEL = NAME_SIMILAR_FIRST_PRODUCT + NAME_SIMILAR_BOX_IMG_NON_MODEL;
    private const string NAME_SIMILAR_SECOND_IMG_NON_MODEL = NAME_SIMILAR_SECOND_PRODUCT + NAME_SIMILAR_BOX_IMG_NON_MODEL;
    private const string NAME_SIMILAR_THIRD_IMG_NON_MODEL = NAME_SIMILAR_THIRD_PRODUCT + NAME_SIMILAR_BOX_IMG_NON_MODEL;
    /// <summary>
    /// Loading image shown in a slot until its art arrives; OnSimilarButton ignores presses while
    /// it is visible.
    /// </summary>
    private const string NAME_SIMILAR_BOX_IMG_LOAD = "/Box/LoadingImg";
    private const string NAME_SIMILAR_FIRST_IMG_LOAD = NAME_SIMILAR_FIRST_PRODUCT + NAME_SIMILAR_BOX_IMG_LOAD;
    private const string NAME_SIMILAR_SECOND_IMG_LOAD = NAME_SIMILAR_SECOND_PRODUCT + NAME_SIMILAR_BOX_IMG_LOAD;
    private const string NAME_SIMILAR_THIRD_IMG_LOAD = NAME_SIMILAR_THIRD_PRODUCT + NAME_SIMILAR_BOX_IMG_LOAD;

	/// <summary>
	/// Set in Start to the most recently started instance.
	/// </summary>
	public static GuiViewPopupProductBase<T> GUIviewProduct;
	
    /// <summary>
    /// Callback run by OnAcceptReleased on its fallback path; it is cleared after one call and on
    /// close, and a true result closes the popup.
    /// </summary>
    public System.Func<bool> AcceptHit;

    /// <summary>
    /// Material read from the third model image in OnInitialize and shared by all slot images as
    /// their placeholder; it is never destroyed here, and comparing a slot's material with it tells
    /// whether that slot still waits for art.
    /// </summary>
    private Material m_BoxArtDefaultMaterial;

    private GuiText m_CaptionLabel;
    /// <summary>
    /// Static, so ProductData writes the price text of whichever instance last ran OnInitialize.
    /// </summary>
    public static GuiText m_Price;
    protected GuiText m_MainLabel;
    protected GuiText m_MainText;
    protected GuiText m_PartsLabel;
    protected GuiText m_PartsCount;
    private GuiText m_SimilarMainLabel;
    private GuiText m_AmazonLabel;
    /// <summary>
    /// Condition text, static like m_Price and assigned in OnInitialize.
    /// </summary>
    public static GuiText m_TiaoJian;
    /// <summary>
    /// Second condition label, written by OnAcceptReleased when a prerequisite is not met.
    /// </summary>
    public GuiText m_TiaoJian1;

    private GuiButton m_AmazonButton;
    /// <summary>
    /// Indexed by slot 0 to 2, the same index stored in Similars.mainIdx.
    /// </summary>
    private GuiButton[] m_SimilarSubButtons;
    private GuiButton m_AcceptButtonBase;
    private GuiButton m_buy;
    private GuiButton m_cancel;
    private GuiButton m_test;

    private GuiGroup m_SimilarMainGroup;
    private GuiGroup[] m_SimilarSubGroups;
    private GuiImage[] m_SimilarSubImagesModel;
    private GuiImage[] m_SimilarSubImagesNonModel;
    private GuiImage[] m_SimilarSubLoadImages;
    private GuiGroup m_OwnedLabel;
    private ShopButtonAction m_AmazonButtonAction;

    /// <summary>
    /// Raw index of the shown product in the ProductIndexLoader, used with m_mainBundleType in
    /// OnVisible to fetch it again; -1 until ProductData runs.
    /// </summary>
    private int m_mainBundleIndex = -1;
    private E_ProductType m_mainBundleType;
    /// <summary>
    /// True when the popup shows shop content; this enables the similar strip and parts labels in
    /// OnVisible and the art requests in OnUpdate.
    /// </summary>
    protected bool m_ShopStuffInUse = false;

    /// <summary>
    /// Chosen similar products, at most NUMBER_OF_SIMILARS, in slot order; filled in OnVisible and
    /// cleared by DestroyAndRelease.
    /// </summary>
    private List<Similars> m_Similars;

    protected GuiScroller m_Scroller;
    /// <summary>
    /// Passed to m_DataProvider.Update on each OnUpdate; reset to null whenever a product is loaded
    /// or content is released.
    /// </summary>
    protected ProductInfo[] m_ToLoad;
    protected GuiListProductProvider<T> m_DataProvider;
    protected bool m_Initialized = false;
    protected bool m_AllPurchased = false;

	public static int dazhe;
	/// <summary>
	/// When false, OnAcceptReleased starts a purchase; ProductData sets it per package, and the
	/// branches that do not assign it keep the previous product's value.
	/// </summary>
	public static bool ispay;
    /// <summary>
    /// Tier label passed to the purchase call. It is assigned only in branches that set ispay false
    /// or isYilai true, and elsewhere it keeps its last value.
    /// </summary>
    public static string buyModel;
    /// <summary>
    /// Product last passed to ProductData, stored before its null check; OnAcceptReleased reads its
    /// PackageName.
    /// </summary>
    public static ProductInfo infs;
    public static int jinBi;
    /// <summary>
    /// When true together with ispay, pressing accept only shows the condition message in
    /// m_TiaoJian1.
    /// </summary>
    public static bool isYilai;

    // Implement this method in the child classes to use them with different models and kits
    protected abstract void AboutProduct(ProductInfo inf);
    
    #region IGuiListDataProvider

    /// <summary>
    /// Renderers of another type are skipped; otherwise the product provider fills the renderer,
    /// and the data it returns is stored on it.
    /// </summary>
    void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
    {	
        GuiProductModelRenderer rdr = renderer as GuiProductModelRenderer;
        if (rdr == null) return;
        rdr.data = m_DataProvider.UpdateRenderer(index, rdr);
    }

    int IGuiListDataProvider.ItemsCount
    {
        // Reports zero items before OnInitialize has created the provider.
        get { return m_DataProvider == null ? 0 : m_DataProvider.ItemsCount; }
    }

    #endregion

    protected ProductIndexLoader pil
    {
        // Looked up on each access rather than cached.
        get { return SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance; }
    }
    
    void Start()
    {
        // Publishes this instance through the static field; with several instances of the same T,
        // the last one to start wins.
        GUIviewProduct = this;
    }
	
	/// <summary>
	/// 获取产品数据
	/// </summary>
	/// <param name="inf"></param>
	/// <param name="shopStuff"></param>
	public void ProductData(ProductInfo inf, bool shopStuff)
    {
		// Stored even when the checks below fail, so infs can point at a product the popup refused
		// to show.
		infs = inf;
        // Closes instead of showing anything when no product is given or setup is incomplete;
        // m_Initialized is cleared again by OnDeinitialize.
        if (inf == null || m_DataProvider == null || m_Scroller == null || !m_Initialized)
        {
            Close(true);
            return;
        }
        m_AllPurchased = false;
        m_ShopStuffInUse = shopStuff;
        // Remembers the product by raw index and type so OnVisible can fetch it again as the
        // reference for similar products.
        m_mainBundleIndex = pil.GetRawIndex(inf);
        m_mainBundleType = inf.ProductType;
        m_ToLoad = null;

        // Drops the previous product's pages before AboutProduct fills the view for the new one.
        m_DataProvider.DestroyPages();
		

        // The subclass hook runs before the shared labels and price logic, so anything it sets on
        // m_Price, m_TiaoJian or the accept button can be overwritten below.
        AboutProduct(inf);

        m_CaptionLabel.TextID = inf.DisplayNameId;
        m_MainText.TextID = inf.DescriptionId;

        ModelInfo m = inf as ModelInfo;
         // Only ModelInfo products carry a store id; other types get an empty string.
         m_AmazonButtonAction.AmazonProductID = m == null ? string.Empty : m.AmazonASIN;

		// The heading text depends on the product type; types not listed get text id 0.
		switch (inf.ProductType)
		{
		case E_ProductType.Model:
			m_MainLabel.TextID = 4030;
			break;
		case E_ProductType.Bargain:
			m_MainLabel.TextID = 4031;
			break;
        case E_ProductType.Paint:
            m_MainLabel.TextID = 4032;
            break;
        case E_ProductType.Sticker:
            m_MainLabel.TextID = 4033;
            break;
        default:
            m_MainLabel.TextID = 0;
            break;
		}

        bool isFree = pil.IsFree(inf);
        bool isInCache = pil.IsInCache(inf);
        bool isPurchased = pil.IsPurchased(inf);
		// These two paint sets get their PackageName key set to 1 first; they are not named in the
		// chain below, so its final else shows them with text 4003.
		if (inf.PackageName.Equals("paintSet_Luxury"))
		{
			PlayerPrefs.SetInt(inf.PackageName, 1);
		}
		if (inf.PackageName.Equals("paintSet_Classic"))
		{
			PlayerPrefs.SetInt(inf.PackageName, 1);
		}
		// This block is a separate if, not part of the else-if chain that follows, so these two
		// packages later also reach the chain's final else, which sets text 4003, the visibility
		// and the handler again.
		if (inf.PackageName.Equals("DodgeViper_prefab") || inf.PackageName.Equals("AlternateRotation"))
		{
			m_Price.TextID = 4003;
			m_TiaoJian.TextID = 8180;
			isYilai = false;
			// Both keys are written: elsewhere a PackageName key of 1 selects the owned branch,
			// and a PackageName+"1" key of 1 selects text 4003 over 4002.
			PlayerPrefs.SetInt(inf.PackageName, 1);
			PlayerPrefs.SetInt(infs.PackageName + "1", 1);
			// The text id was just set to 4003, so the else branch is the one taken.
			if (m_Price.TextID == 0)
			{
				//价格为0保持不可见
				m_AcceptButtonBase.IsVisible = false;
				m_OwnedLabel.IsVisible = true;
			}
			else
			{
				//价格不为0，下载按钮可见
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = true;
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
		}
		// PlayerPrefs.GetInt returns 0 for a missing key, so until the PackageName key is written
		// these packages show text 8120 with no release handler.
		if (inf.PackageName.Equals("Betlem") || inf.PackageName.Equals("RescueHelicopter"))
		{
			if (PlayerPrefs.GetInt(inf.PackageName) == 0)
			{
				m_Price.TextID = 8120;
				// Released is cleared without touching IsVisible, so the button keeps the
				// visibility left by the previous product.
				m_AcceptButtonBase.Released = null;
			}
			else
			{
				isYilai = false;
			    m_TiaoJian.TextID = 8180;
				m_Price.TextID = 4003;
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = true;
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
			
		}
		else if (inf.PackageName.Equals("Hammer") || inf.PackageName.Equals("ReciprocatingMotion") || inf.PackageName.Equals("DinoStegosaurus") || inf.PackageName.Equals("Excavator"))
		{
			m_TiaoJian.TextID = 8180;
			if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
			{
				m_Price.TextID = 4003;
			}
			else
			{
				m_Price.TextID = 4002;
			}
			m_AcceptButtonBase.IsVisible = true;
			m_OwnedLabel.IsVisible = false;
			ispay = true;
			isYilai = false;
			m_AcceptButtonBase.Released = OnAcceptReleased;
		}
		else if (inf.PackageName.Equals("paintSet_Basic") || inf.PackageName.Equals("stickerSet_BasicShapes"))
		{
			isYilai = false;
			if (PlayerPrefs.GetInt("TPQD") >= 3 && inf.PackageName.Equals("paintSet_Basic"))
			{
				m_TiaoJian.TextID = 8180;
				m_Price.TextID = 4207;
				PlayerPrefs.SetInt(inf.PackageName, 1);
			}
			else if (PlayerPrefs.GetInt("TPQD") >= 5 && inf.PackageName.Equals("stickerSet_BasicShapes"))
			{
				PlayerPrefs.SetInt(inf.PackageName, 1);
				m_Price.TextID = 4207;
				m_TiaoJian.TextID = 8180;
			}
			else
			{
				m_Price.TextID = 8120;
			}
			// m_Price.TextID is 4207 or 8120 at this point, so the button is shown with the
			// handler attached.
			if (m_Price.TextID == 0)
			{
				//价格为0保持不可见
				m_AcceptButtonBase.IsVisible = false;
				m_OwnedLabel.IsVisible = true;
			}
			else
			{
				//价格不为0，下载按钮可见
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = true;
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
		}

		else if (inf.PackageName.Equals("MirrorPolishingMachine") || inf.PackageName.Equals("DinoTriceratops") || inf.PackageName.Equals("Camel_airplane") || inf.PackageName.Equals("ScaniaCrane") || inf.PackageName.Equals("LanternSystem") || inf.PackageName.Equals("MirrorGrinding") || inf.PackageName.Equals("Stirling"))
		{
			if (inf.PackageName.Equals("LanternSystem"))
			{
				// Any value other than 1 puts the popup in the blocked state: condition text 8168,
				// a package-specific price text, and ispay and isYilai both true, so
				// OnAcceptReleased only shows the condition message.
				if (PlayerPrefs.GetInt("ClockLandternSystem") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8171;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "标准模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					// Prerequisite met: the same owned layout as the Hammer group, with the
					// PackageName+"1" key choosing 4003 or 4002.
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("MirrorGrinding"))
			{
				// Same pattern as LanternSystem, keyed on "ClockMirrorDrinding", with price text
				// 8172.
				if (PlayerPrefs.GetInt("ClockMirrorDrinding") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8172;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "标准模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("MirrorPolishingMachine"))
			{
				// Same pattern, keyed on "ClockMirrorPolishingMachine", with price text 8173.
				if (PlayerPrefs.GetInt("ClockMirrorPolishingMachine") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8173;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "标准模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("DinoTriceratops"))
			{
				// Same pattern, keyed on "ClockTriceratops", with price text 8177.
				if (PlayerPrefs.GetInt("ClockTriceratops") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8177;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "标准模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Camel_airplane"))
			{
				m_TiaoJian.TextID = 8180;
				isYilai = false;
				// While "showV2" is not 1, the price shows 8064 and the accept handler is removed;
				// ispay and buyModel keep their previous values.
				if (PlayerPrefs.GetInt("showV2") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8014;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "标准模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("ScaniaCrane"))
			{
				m_TiaoJian.TextID = 8180;
				isYilai = false;
				// Same three-way split as Camel_airplane, gated by "showV5".
				if (PlayerPrefs.GetInt("showV5") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8014;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "标准模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Stirling"))
			{
				m_TiaoJian.TextID = 8180;
				isYilai = false;
				// Same split, gated by "showV6".
				if (PlayerPrefs.GetInt("showV6") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8014;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "标准模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				
			}
			else
			{
				// The remaining models of this group have no gate, only the owned or purchase
				// split on the PackageName key.
				m_TiaoJian.TextID = 8180;
				isYilai = false;
				if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8014;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "标准模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
		}
		else if (inf.PackageName.Equals("Ballista") || inf.PackageName.Equals("Colt1911") || inf.PackageName.Equals("Garbage_truck") || inf.PackageName.Equals("FordT") || inf.PackageName.Equals("ScaniaFire") || inf.PackageName.Equals("Trevithick") || inf.PackageName.Equals("Turtle") || inf.PackageName.Equals("Drill") || inf.PackageName.Equals("PaddleBoat") || inf.PackageName.Equals("CatapultL1") || inf.PackageName.Equals("Formule1"))
		{
			// Second tier of models: the same gate patterns as the group above, with purchase text
			// 8015 and their own prerequisite keys and price ids.
			if (inf.PackageName.Equals("CatapultL1"))
			{
				if (PlayerPrefs.GetInt("ClockCatapultL1") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8169;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Drill"))
			{
				// Prerequisite keyed on "ClockDrill", with price text 8170.
				if (PlayerPrefs.GetInt("ClockDrill") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8170;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("PaddleBoat"))
			{
				// Prerequisite keyed on "ClockPaddleBoat", with price text 8174.
				if (PlayerPrefs.GetInt("ClockPaddleBoat") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8174;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Garbage_truck"))
			{
				// Prerequisite keyed on "ClockCarbage", with price text 8178.
				if (PlayerPrefs.GetInt("ClockCarbage") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8178;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}

			else if (inf.PackageName.Equals("Trevithick") || inf.PackageName.Equals("Turtle"))
			{
				// Trevithick and Turtle share the "showV2" gate.
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV2") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8015;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Colt1911"))
			{
				// Colt1911 is gated by "showV3".
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV3") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8015;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("FordT"))
			{
				// Prerequisite keyed on "ClockFordT", with price text 8179.
				if (PlayerPrefs.GetInt("ClockFordT") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8179;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Ballista") || inf.PackageName.Equals("ScaniaFire"))
			{
				// Ballista and ScaniaFire share the "showV6" gate.
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV6") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8015;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else
			{
				// Formule1 is the only package of this group left for this ungated branch.
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8015;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "中型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
		}


		else if (inf.PackageName.Equals("PillarLifter") || inf.PackageName.Equals("M4A1") || inf.PackageName.Equals("SW_53") || inf.PackageName.Equals("Chopper") || inf.PackageName.Equals("WaterSaw") || inf.PackageName.Equals("Catapult") || inf.PackageName.Equals("Curiosity") || inf.PackageName.Equals("moto_race"))
		{
			// Third tier: the same structure, with purchase text 8018.
			if (inf.PackageName.Equals("PillarLifter"))
			{
				if (PlayerPrefs.GetInt("ClockPillarLifter") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8175;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "大型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("WaterSaw"))
			{
				// Prerequisite keyed on "ClockWaterSaw", with price text 8176.
				if (PlayerPrefs.GetInt("ClockWaterSaw") != 1)
				{
					m_TiaoJian.TextID = 8168;
					m_Price.TextID = 8176;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = true;
					buyModel = "大型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_TiaoJian.TextID = 8180;
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					isYilai = false;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Chopper"))
			{
				// Gated by "showV2".
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV2") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8018;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "大型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Curiosity"))
			{
				// Gated by "showV4".
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV4") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8018;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "大型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Catapult"))
			{
				// Gated by "showV7".
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV7") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8018;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "大型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				
			}
			else
			{
				// M4A1, SW_53 and moto_race reach this ungated branch.
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8018;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "大型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
		}
		
		else if (inf.PackageName.Equals("Fokker") || inf.PackageName.Equals("BeamEngine") || inf.PackageName.Equals("Bismarck") || inf.PackageName.Equals("SpaceStationMir") || inf.PackageName.Equals("Titanic") || inf.PackageName.Equals("ClassicCar") || inf.PackageName.Equals("Chopper2") || inf.PackageName.Equals("DinoTyranosaurus2"))
		{
			// Fourth tier: the same structure, with purchase text 8020.
			if (inf.PackageName.Equals("ClassicCar") || inf.PackageName.Equals("Fokker"))
			{
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV3") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "旗舰型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Chopper2") || inf.PackageName.Equals("BeamEngine") || inf.PackageName.Equals("Bismarck"))
			{
				// Chopper2, BeamEngine and Bismarck share the "showV5" gate.
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV5") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "旗舰型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("SpaceStationMir"))
			{
				// Gated by "showV6".
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV6") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "旗舰型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
			else if (inf.PackageName.Equals("Titanic"))
			{
				// Gated by "showV7".
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt("showV7") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "旗舰型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}

			else
			{
				// DinoTyranosaurus2 reaches this ungated branch.
				isYilai = false;
				m_TiaoJian.TextID = 8180;
				if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "旗舰型模型";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					if (PlayerPrefs.GetInt(inf.PackageName + "1") == 1)
					{
						m_Price.TextID = 4003;
					}
					else
					{
						m_Price.TextID = 4002;
					}
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = true;
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
			}
		}
		else if (inf.PackageName.Equals("paintSet_BritishAircraft") || inf.PackageName.Equals("paintSet_GermanAircraft") 
				|| inf.PackageName.Equals("paintSet_GermanArmor") || inf.PackageName.Equals("paintSet_Medieval") 
				|| inf.PackageName.Equals("paintSet_ModernCars") || inf.PackageName.Equals("paintSet_Nature") 
				|| inf.PackageName.Equals("paintSet_TraditionalOil"))
		{
			// Paint sets have no 4003 or 4002 choice: once the PackageName key is 1 the price
			// shows 8038 and accept takes the ispay path. The purchase branch does not reset
			// isYilai, which keeps its last value.
			if (PlayerPrefs.GetInt(inf.PackageName) != 1)
			{
				m_Price.TextID = 8014;
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = false;
				buyModel = "颜料";
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
			else
			{
				m_Price.TextID = 8038;
				isYilai = false;
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = true;
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
		}
		else if (inf.PackageName.Equals("stickerSet_Bikers01") || inf.PackageName.Equals("stickerSet_Camouflage01") 
				|| inf.PackageName.Equals("stickerSet_Dinosaurs01") || inf.PackageName.Equals("stickerSet_Letters") 
				|| inf.PackageName.Equals("stickerSet_Luftwaffe01") || inf.PackageName.Equals("stickerSet_Numbers") 
				|| inf.PackageName.Equals("stickerSet_Racing01") || inf.PackageName.Equals("stickerSet_Racing02") 
				|| inf.PackageName.Equals("stickerSet_Racing03") || inf.PackageName.Equals("stickerSet_RAF01") 
				|| inf.PackageName.Equals("stickerSet_Wehrmacht01") || inf.PackageName.Equals("stickerSet_Wehrmacht02"))
		{
			// Same shape as the paint sets, with purchase text 8015.
			if (PlayerPrefs.GetInt(inf.PackageName) != 1)
			{
				m_Price.TextID = 8015;
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = false;
				buyModel = "精美贴纸";
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
			else
			{
				m_Price.TextID = 8038;
				isYilai = false;
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = true;
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
		}
		else if (inf.PackageName.Equals("stickerSet_Damage01") || inf.PackageName.Equals("stickerSet_DirtAndRust01")
				|| inf.PackageName.Equals("stickerSet_ExtendedShapes01") || inf.PackageName.Equals("stickerSet_ForgedDetails01")
				|| inf.PackageName.Equals("stickerSet_Gradients01") || inf.PackageName.Equals("stickerSet_Luftwaffe_Hartmann")
				|| inf.PackageName.Equals("stickerSet_Ornaments01"))
		{
			// Same shape, with purchase text 8091.
			if (PlayerPrefs.GetInt(inf.PackageName) != 1)
			{
				m_Price.TextID = 8091;
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = false;
				buyModel = "豪华贴纸";
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
			else
			{
				m_Price.TextID = 8038;
				isYilai = false;
				m_AcceptButtonBase.IsVisible = true;
				m_OwnedLabel.IsVisible = false;
				ispay = true;
				m_AcceptButtonBase.Released = OnAcceptReleased;
			}
		}
		else if (inf.PackageName.Equals("bargain_DaVinci01") || inf.PackageName.Equals("bargain_Kids01")
				|| inf.PackageName.Equals("bargain_Engines01") || inf.PackageName.Equals("bargain_BornToRide")
				|| inf.PackageName.Equals("bargain_Guns01") || inf.PackageName.Equals("bargain_Prehistoric01")
				|| inf.PackageName.Equals("bargain_DaVinci02") || inf.PackageName.Equals("bargain_DaVinci03"))
		{
			// Bundles differ from single models when owned: the accept button is hidden, the owned
			// label is shown, and Released is left unchanged.
			if (inf.PackageName.Equals("bargain_BornToRide") || inf.PackageName.Equals("bargain_Engines01"))
			{
				if (PlayerPrefs.GetInt("showV2") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "模型套装";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_AcceptButtonBase.IsVisible = false;
					m_OwnedLabel.IsVisible = true;
				}
			}
			else if (inf.PackageName.Equals("bargain_DaVinci02"))
			{
				// bargain_DaVinci02 is gated by "showV4".
				if (PlayerPrefs.GetInt("showV4") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "模型套装";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_AcceptButtonBase.IsVisible = false;
					m_OwnedLabel.IsVisible = true;
				}
			}
			else if (inf.PackageName.Equals("bargain_DaVinci03"))
			{
				// bargain_DaVinci03 is gated by "showV5".
				if (PlayerPrefs.GetInt("showV5") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "模型套装";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_AcceptButtonBase.IsVisible = false;
					m_OwnedLabel.IsVisible = true;
				}
			}
			else if (inf.PackageName.Equals("bargain_DaVinci01"))
			{
				if (PlayerPrefs.GetInt("showV5") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					// bargain_DaVinci01 and bargain_Kids01 use their own price texts and labels
					// rather than 8020.
					m_Price.TextID = 8186;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "达芬奇套装";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_AcceptButtonBase.IsVisible = false;
					m_OwnedLabel.IsVisible = true;
				}
			}
			else if (inf.PackageName.Equals("bargain_Kids01"))
			{
				if (PlayerPrefs.GetInt("showV5") != 1)
				{
					m_Price.TextID = 8064;
					m_AcceptButtonBase.Released = null;
				}
				else if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8187;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "儿童套装";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_AcceptButtonBase.IsVisible = false;
					m_OwnedLabel.IsVisible = true;
				}
			}
			else
			{
				// bargain_Guns01 and bargain_Prehistoric01 have no gate.
				if (PlayerPrefs.GetInt(inf.PackageName) != 1)
				{
					m_Price.TextID = 8020;
					m_AcceptButtonBase.IsVisible = true;
					m_OwnedLabel.IsVisible = false;
					ispay = false;
					buyModel = "模型套装";
					m_AcceptButtonBase.Released = OnAcceptReleased;
				}
				else
				{
					m_AcceptButtonBase.IsVisible = false;
					m_OwnedLabel.IsVisible = true;
				}
			}
		}
		else
		{
			// Any package not named above, plus the two earlier special cases, ends here as a
			// ready item with text 4003 and the handler attached.
			m_Price.TextID = 4003;
			isYilai = false;
			m_AcceptButtonBase.IsVisible = true;
			m_OwnedLabel.IsVisible = false;
			ispay = true;
			m_AcceptButtonBase.Released = OnAcceptReleased;
		}

		// Vouchered products are reported as seen to the VoucherManager each time their details
		// are shown.
		if (inf != null && inf.HasVoucher)
		{
			SingletonMonoBehaviourPersistent<VoucherManager>.Instance.RewardSeen(inf.PackageName);
		}
    }
    
    protected override void OnInitialize()
    {
        base.OnInitialize();

        // The popup itself is the scroller's data provider, while the provider created further
        // down does the rendering; the selection starts empty.
        m_Scroller = GetChild<GuiScroller>(NAME_SCROLLER, false);
        m_Scroller.DataProvider = this;
        m_Scroller.ItemChanged += OnItemChanged;
        m_Scroller.Selection = -1;

        m_CaptionLabel = GetChild<GuiText>(NAME_CAPTION_LABEL, false);
        // Assigns the static m_Price, so with several instances the last one initialised owns it.
        m_Price = GetChild<GuiText>(NAME_PRICE, false);
        m_SimilarMainLabel = GetChild<GuiText>(NAME_SIMILAR_LABEL, false);
        m_AmazonLabel = GetChild<GuiText>(NAME_AMAZON_BT_LABEL, false);

        m_MainLabel = GetChild<GuiText>(NAME_MAIN_LABEL, false);
        m_MainText = GetChild<GuiText>(NAME_MAIN_TEXT, false);
        m_PartsLabel = GetChild<GuiText>(NAME_PARTS_LABEL, false);
        m_PartsCount = GetChild<GuiText>(NAME_PARTS_COUNT, false);

        m_AmazonButton = GetChild<GuiButton>(NAME_AMAZON_BT, false);
        m_AcceptButtonBase = GetChild<GuiButton>(NAME_ACCEPT_BT, false);

		// tiao jian portion
		m_TiaoJian = GetChild<GuiText>(NAME_TIAO_JIAN, false);
		m_TiaoJian1 = GetChild<GuiText>(NAME_TIAO_JIAN_1, false);

        // Arrays are filled from the last slot down: i starts at 3, and --i yields 2, 1 and 0 for
        // the third, second and first paths.
        int i = NUMBER_OF_SIMILARS;
        m_SimilarSubButtons = new GuiButton[NUMBER_OF_SIMILARS];
        m_SimilarSubButtons[--i] = GetChild<GuiButton>(NAME_SIMILAR_THIRD_BT, false);
        m_SimilarSubButtons[--i] = GetChild<GuiButton>(NAME_SIMILAR_SECOND_BT, false);
        m_SimilarSubButtons[--i] = GetChild<GuiButton>(NAME_SIMILAR_FIRST_BT, false);

        i = NUMBER_OF_SIMILARS;
        // Each delegate passes a fixed slot index in the same order used to fill the arrays, so
        // button k refers to m_Similars[k].
        m_SimilarSubButtons[--i].Released = delegate(GuiButton button) 
        {
            OnSimilarButton(button, 2); 
        };
        m_SimilarSubButtons[--i].Released = delegate(GuiButton button) 
        {
            OnSimilarButton(button, 1);
        };
        m_SimilarSubButtons[--i].Released = delegate(GuiButton button) 
        {
            OnSimilarButton(button, 0);
        };

        m_SimilarMainGroup = GetChild<GuiGroup>(NAME_SIMILAR_GROUP, false);
        i = NUMBER_OF_SIMILARS;
        m_SimilarSubGroups = new GuiGroup[NUMBER_OF_SIMILARS];
        m_SimilarSubGroups[--i] = GetChild<GuiGroup>(NAME_SIMILAR_THIRD_PRODUCT, false);
        m_SimilarSubGroups[--i] = GetChild<GuiGroup>(NAME_SIMILAR_SECOND_PRODUCT, false);
        m_SimilarSubGroups[--i] = GetChild<GuiGroup>(NAME_SIMILAR_FIRST_PRODUCT, false);

        i = NUMBER_OF_SIMILARS;
        m_SimilarSubImagesModel = new GuiImage[NUMBER_OF_SIMILARS];
        m_SimilarSubImagesModel[--i] = GetChild<GuiImage>(NAME_SIMILAR_THIRD_IMG, false);
        // The third model image's designer material becomes the shared placeholder; assigning it
        // to the other images makes every slot start from the material that DestroyMaterial and
        // OnUpdate compare against.
        m_BoxArtDefaultMaterial = m_SimilarSubImagesModel[i].Material;
        // To display in in designer
        m_SimilarSubImagesModel[i].Material = m_BoxArtDefaultMaterial;
        m_SimilarSubImagesModel[--i] = GetChild<GuiImage>(NAME_SIMILAR_SECOND_IMG, false);
        m_SimilarSubImagesModel[i].Material = m_BoxArtDefaultMaterial;
        m_SimilarSubImagesModel[--i] = GetChild<GuiImage>(NAME_SIMILAR_FIRST_IMG, false);
        m_SimilarSubImagesModel[i].Material = m_BoxArtDefaultMaterial;

        i = NUMBER_OF_SIMILARS;
        m_SimilarSubImagesNonModel = new GuiImage[NUMBER_OF_SIMILARS];
        m_SimilarSubImagesNonModel[--i] = GetChild<GuiImage>(NAME_SIMILAR_THIRD_IMG_NON_MODEL, false);
        // To display in in designer
        m_SimilarSubImagesNonModel[i].Material = m_BoxArtDefaultMaterial;
        m_SimilarSubImagesNonModel[--i] = GetChild<GuiImage>(NAME_SIMILAR_SECOND_IMG_NON_MODEL, false);
        m_SimilarSubImagesNonModel[i].Material = m_BoxArtDefaultMaterial;
        m_SimilarSubImagesNonModel[--i] = GetChild<GuiImage>(NAME_SIMILAR_FIRST_IMG_NON_MODEL, false);
        m_SimilarSubImagesNonModel[i].Material = m_BoxArtDefaultMaterial;

        i = NUMBER_OF_SIMILARS;
        m_SimilarSubLoadImages = new GuiImage[NUMBER_OF_SIMILARS];
        m_SimilarSubLoadImages[--i] = GetChild<GuiImage>(NAME_SIMILAR_THIRD_IMG_LOAD, false);
        m_SimilarSubLoadImages[--i] = GetChild<GuiImage>(NAME_SIMILAR_SECOND_IMG_LOAD, false);
        m_SimilarSubLoadImages[--i] = GetChild<GuiImage>(NAME_SIMILAR_FIRST_IMG_LOAD, false);
        
        m_OwnedLabel = GetChild<GuiGroup>(NAME_OWNED_LABEL, false);

        // The provider pages through the scroller one item at a time and uses the placeholder
        // material for its renderers.
        m_DataProvider = new GuiListProductProvider<T>();
        m_DataProvider.scroller = m_Scroller;
        m_DataProvider.defaultMaterial = m_BoxArtDefaultMaterial;
        m_DataProvider.itemsPerPage = NUMBER_OF_ITEMS_PER_PAGE;
        m_AmazonButtonAction = m_AmazonButton.GetComponent<ShopButtonAction>();

        // Capacity matches the maximum number of similar slots.
        m_Similars = new List<Similars>(NUMBER_OF_SIMILARS);

		//贴图下载完成的响应
        SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.BoxArtLoaded += OnBoxArtLoaded;
		//贴图缓存空间满时，响应
        SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.CacheWillBeReleased += OnArtsCacheWillBeReleased;
    }
    
    protected override void OnDeinitialize()
    {
        // Cleared first so ProductData refuses to run during or after teardown.
        m_Initialized = false;

        // The loader singleton can already be gone at shutdown, hence the null check before
        // unsubscribing.
        if (SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance != null)
        {
            SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.BoxArtLoaded -= OnBoxArtLoaded;
            SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.CacheWillBeReleased -= OnArtsCacheWillBeReleased;
        }

        if (m_DataProvider != null)
        {
            m_DataProvider.Dispose();
        }
        // Restores each slot image to the placeholder and destroys the per-slot copies made by
        // AssignSubMaterial.
        ReleaseMaterials();

        if (m_Scroller != null)
        {
            m_Scroller.DataProvider = null;
            m_Scroller.ItemChanged -= OnItemChanged;
        }
	
		if (m_AcceptButtonBase != null)
		{
			// Removes the handler that ProductData attaches.
			m_AcceptButtonBase.Released -= OnAcceptReleased;
		}

        base.OnDeinitialize();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Nothing to do before OnInitialize has created the provider.
        if (m_DataProvider == null) return;

        m_DataProvider.Update(m_ToLoad);

        if (m_ShopStuffInUse)
        {
            // A slot still holding the placeholder has no art yet, so its download is requested
            // again on each OnUpdate until OnBoxArtLoaded swaps in a new material; models and
            // other types are checked in separate image arrays.
            for (int i = 0; i < m_Similars.Count; i++)
            {
                if (m_Similars[i].artData.type == E_ProductType.Model)
                {
                    if (m_SimilarSubImagesModel[i].Material == m_BoxArtDefaultMaterial)
                    {
                        SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.DownloadBoxArt(m_Similars[i].artData, false);
                    }
                }
                else
                {
                    if (m_SimilarSubImagesNonModel[i].Material == m_BoxArtDefaultMaterial)
                    {
                        SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.DownloadBoxArt(m_Similars[i].artData, false);
                    }
                }
            }
        }
    }
    
    protected override void OnVisible()
    {
        base.OnVisible();

        // Close() does not return from this method, so the setup below still runs when the loader
        // is not fully loaded.
        if (!pil.isFullyLoaded)
        {
            Close();
        }
        
        // Resets the list to its start with no selection each time the popup appears.
        m_Scroller.StopScrolling();
        m_Scroller.ScrollPosition = 0f;
        m_Scroller.Selection = -1;

        // The store button is hidden each time the popup appears.
        m_AmazonButton.IsVisible = false;

        // Without shop content, the similar strip and parts labels are hidden and no similar
        // products are chosen.
        if (!m_ShopStuffInUse)
        {
            m_SimilarMainGroup.IsVisible = m_ShopStuffInUse;
            m_SimilarMainLabel.IsVisible = m_ShopStuffInUse;
            m_PartsLabel.IsVisible = false;
            m_PartsCount.IsVisible = false;
            return;
        }
        m_PartsLabel.IsVisible = true;
        m_PartsCount.IsVisible = true;
        
        List<ProductInfo> productInfo = pil.productInfo;
        // The shown product is fetched again from the index saved by ProductData and serves as the
        // reference for the three searches.
        ProductInfo ethalon = pil.GetRawItem(m_mainBundleIndex, m_mainBundleType);

        // First pass: visible, not coming soon, not free, with a product id, not a tutorial or
        // built-in product, not purchased, and sharing both category and product type with the
        // reference.
        List<ProductInfo> similarProductsA = productInfo.FindAll((item) =>
        {
            return item.Visible
                && !pil.IsComingSoon(item)
                && !pil.IsFree(item)
                && !string.IsNullOrEmpty(item.ProductId)
                && item.Category == ethalon.Category
                && item.ProductType == ethalon.ProductType
                && item.ProductId != ethalon.ProductId
                && !TelrotroUtils.IsTutorialModel(item)
                && !TelrotroUtils.IsBuiltInProduct(item)
                && !pil.IsPurchased(item);
        });
        // Example: 1 match here and 5 in the second pass gives one slot from this pass and two
        // random picks from the next; the third pass then adds nothing.
        FillInSimilars(ref similarProductsA);

        // Second pass: the same filters, with the same product type but another category; it only
        // fills slots the first pass left empty.
        List<ProductInfo> similarProductsB = productInfo.FindAll((item) =>
        {
            return item.Visible
                && !pil.IsComingSoon(item)
                && !pil.IsFree(item)
                && !string.IsNullOrEmpty(item.ProductId)
                && item.Category != ethalon.Category
                && item.ProductType == ethalon.ProductType
                && item.ProductId != ethalon.ProductId
                && !TelrotroUtils.IsTutorialModel(item)
                && !TelrotroUtils.IsBuiltInProduct(item)
                && !pil.IsPurchased(item);
        });
        FillInSimilars(ref similarProductsB);

        // Third pass: another category and another product type.
        List<ProductInfo> similarProductsC = productInfo.FindAll((item) =>
        {
            return item.Visible
                && !pil.IsComingSoon(item)
                && !pil.IsFree(item)
                && !string.IsNullOrEmpty(item.ProductId)
                && item.Category != ethalon.Category
                && item.ProductType != ethalon.ProductType
                && item.ProductId != ethalon.ProductId
                && !TelrotroUtils.IsTutorialModel(item)
                && !TelrotroUtils.IsBuiltInProduct(item)
                && !pil.IsPurchased(item);
        });
        FillInSimilars(ref similarProductsC);

        // With no candidate at all, the strip and its heading are hidden.
        if (m_Similars.Count <= 0)
        {
            m_SimilarMainGroup.IsVisible = false;
            m_SimilarMainLabel.IsVisible = false;
            return;
        }
        m_SimilarMainGroup.IsVisible = true;
        m_SimilarMainLabel.IsVisible = true;
        // Filled slots start with only the loading image, and OnBoxArtLoaded later shows the model
        // or non-model image; unused slots are hidden.
        for (int i = 0; i < NUMBER_OF_SIMILARS; i++)
        {
            if (i < m_Similars.Count)
            {
                m_SimilarSubGroups[i].IsVisible = true;

                m_SimilarSubImagesModel[i].IsVisible = false;
                m_SimilarSubImagesNonModel[i].IsVisible = false;
                m_SimilarSubLoadImages[i].IsVisible = true;
            }
            else
            {
                m_SimilarSubGroups[i].IsVisible = false;
            }
        }

    }

    protected override void OnHidden()
    {
        // Releases list pages, slot materials and similar art whenever the popup is hidden, then
        // hides the owned label.
        DestroyAndRelease();
        m_OwnedLabel.IsVisible = false;
        base.OnHidden();
    }
        
    protected override void OnClosed()
    {
        // Drops the accept callback so it cannot run for a later product.
        AcceptHit = null;
        DestroyAndRelease();
        base.OnClosed();
    }

    private void OpenPopupProduct(ProductInfo inf)
    {
        // Both concrete product popups are hidden before the detail popup for the similar product
        // is shown.
        GuiFrontendTelrotro.HideScreen<GuiViewPopupProductBundle>();
        GuiFrontendTelrotro.HideScreen<GuiViewPopupProductStandard>();
        // The callback builds the model when its package is cached and otherwise shows a shop
        // error; it returns false in both cases, so OnAcceptReleased never closes the popup
        // because of it.
        System.Func<bool> acceptHit = () =>
        {
            if (SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.IsInCache(inf))
            {
                if (inf.ProductType == E_ProductType.Model)
                {
                    Hub.Instance.TryToBuildModel(inf.PackageName);
                }
                return false;
            }
            GuiFrontendTelrotro.ShowError(E_Error.ShopNotInitializedYet);
            return false;
        };
        GuiFrontendTelrotro.DisplayProductDetailPopup(inf, acceptHit, true);
    }

    private void OnBoxArtLoaded(int index, E_ProductType type)
    {
        // Matches the loaded art by raw index and product type; art for anything outside the
        // current similar list is ignored.
        Similars sim = m_Similars.Find((item) =>
        {
            return item.artData.index == index
                && item.artData.type == type;
        });
        if (sim != null)
        {
            if (type == E_ProductType.Model)
            {
                AssignSubMaterial(m_SimilarSubImagesModel, sim);
            }
            else
            {
                AssignSubMaterial(m_SimilarSubImagesNonModel, sim);
            }
        }
    }

    private void ReleaseMaterials()
    {
        // Both image arrays are walked in full, including slots that never received art, for which
        // DestroyMaterial does nothing.
        for (int i = 0; i < m_SimilarSubImagesModel.Length; i++)
        {
            DestroyMaterial(m_SimilarSubImagesModel[i]);
        }
        for (int i = 0; i < m_SimilarSubImagesNonModel.Length; i++)
        {
            DestroyMaterial(m_SimilarSubImagesNonModel[i]);
        }
    }

    private void OnSimilarButton(GuiButton btn, int index)
    {
        // Presses are ignored while no similar products exist or while the slot still shows its
        // loading image.
        if (m_Similars.Count <= 0)
            return;
        if (m_SimilarSubLoadImages[index].IsVisible)
            return;

        // Looks the product up by the raw index and type stored for that slot.
        ProductInfo simProduct = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.GetRawItem(m_Similars[index].artData.index, m_Similars[index].artData.type);

        GuiViewPopupSimilarProduct popup = GuiFrontendTelrotro.ShowScreen<GuiViewPopupSimilarProduct>();
        // Positions the small popup at the slot's group, two levels above the button.
        popup.MoveTo(btn.Parent.Parent.GuiTransform);
        popup.ProductData(simProduct);
        // When it closes with a true result, the full product popup is opened for the similar
        // product.
        popup.HasClosed += delegate(bool result)
        {
            if (result)
            {
                OpenPopupProduct(simProduct);
            }
        };
    }

    private void DestroyMaterial(GuiImage img)
    {
        if (img == null)
            return;
        // Only per-slot copies are destroyed; the shared placeholder must survive because each
        // slot falls back to it.
        if (img.Material != m_BoxArtDefaultMaterial)
        {
            UnityEngine.Object.Destroy(img.Material);
            img.Material = m_BoxArtDefaultMaterial;
        }
    }

    private void AssignSubMaterial(GuiImage[] imgs, Similars sim)
    {
        // Each slot gets a fresh copy of the placeholder, so the texture can be set without
        // changing the shared material, and DestroyMaterial can destroy the copy later.
        imgs[sim.mainIdx].Material = new Material(m_BoxArtDefaultMaterial);
        imgs[sim.mainIdx].Material.mainTexture =
            SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.GetRawItem(sim.artData.index, sim.artData.type).BoxArt;
        // Swapping the loading image for the art image also lets OnSimilarButton accept presses
        // for this slot.
        m_SimilarSubLoadImages[sim.mainIdx].IsVisible = false;
        imgs[sim.mainIdx].IsVisible = true;
    }

    private void OnItemChanged(GuiWidget widget, int prevValue, int currValue)
    { 
    }

    private void OnAcceptReleased(GuiButton button)
    {
			// viper marks the four packages from ProductData's special cases; when ispay is true
			// they skip the download step and go straight to AcceptHit.
			bool viper = false;
			if (infs.PackageName.Equals("DodgeViper_prefab") || infs.PackageName.Equals("AlternateRotation") 
				|| infs.PackageName.Equals("Betlem") || infs.PackageName.Equals("RescueHelicopter"))
			{
				viper = true;
			}

			// Decision order: a purchase when ispay is false, the condition message when a
			// prerequisite is missing, a model download when the PackageName+"1" key is not 1, and
			// the AcceptHit callback otherwise.
			if (!ispay)
			{

			    // Starts a purchase for the stored product with the tier label chosen by
			    // ProductData.
			    Plugin_Miririo.Instance.Buy(infs.PackageName,infs,null,buyModel,true);

			}
			else if (ispay && isYilai)
			{
				Debug.Log("yaosidejieozu");
				// Shows the condition text in the second condition label instead of acting.
				m_TiaoJian1.TextID = 8183;
			}
			else if (!viper && (ispay && PlayerPrefs.GetInt(infs.PackageName + "1") != 1))
			{
				// Each listed package downloads a bundle named after the package plus ".unity3d",
				// and downModelPN receives the PackageName+"1" key that ProductData reads to pick
				// 4003 over 4002. Example: "Drill" downloads "Drill.unity3d" and sets the key to
				// "Drill1".
				if (infs.PackageName.Equals("Fokker"))
				{
					impormodel.ipl.DonwLoadModel("Fokker.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("CatapultL1"))
				{
					impormodel.ipl.DonwLoadModel("CatapultL1.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("Stirling"))
				{
					impormodel.ipl.DonwLoadModel("Stirling.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("Drill"))
				{
					impormodel.ipl.DonwLoadModel("Drill.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("Hammer"))
				{
					impormodel.ipl.DonwLoadModel("Hammer.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("LanternSystem"))
				{
					impormodel.ipl.DonwLoadModel("LanternSystem.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("MirrorGrinding"))
				{
					impormodel.ipl.DonwLoadModel("MirrorGrinding.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("MirrorPolishingMachine"))
				{
					impormodel.ipl.DonwLoadModel("MirrorPolishingMachine.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("PaddleBoat"))
				{
					impormodel.ipl.DonwLoadModel("PaddleBoat.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("PillarLifter"))
				{
					impormodel.ipl.DonwLoadModel("PillarLifter.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("ReciprocatingMotion"))
				{
					impormodel.ipl.DonwLoadModel("ReciprocatingMotion.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("WaterSaw"))
				{
					impormodel.ipl.DonwLoadModel("WaterSaw.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("DinoStegosaurus"))
				{
					impormodel.ipl.DonwLoadModel("DinoStegosaurus.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("DinoTriceratops"))
				{
					impormodel.ipl.DonwLoadModel("DinoTriceratops.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("DinoTyranosaurus2"))
				{
					impormodel.ipl.DonwLoadModel("DinoTyranosaurus2.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else if (infs.PackageName.Equals("Camel_airplane"))
				{
					impormodel.ipl.DonwLoadModel("Camel_airplane.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Excavator"))
				{
					impormodel.ipl.DonwLoadModel("Excavator.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Garbage_truck"))
				{
					impormodel.ipl.DonwLoadModel("Garbage_truck.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("ScaniaCrane"))
				{
					impormodel.ipl.DonwLoadModel("ScaniaCrane.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("ScaniaFire"))
				{
					impormodel.ipl.DonwLoadModel("ScaniaFire.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("BeamEngine"))
				{
					impormodel.ipl.DonwLoadModel("BeamEngine.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Trevithick"))
				{
					impormodel.ipl.DonwLoadModel("Trevithick.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Bismarck"))
				{
					impormodel.ipl.DonwLoadModel("Bismarck.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Titanic"))
				{
					impormodel.ipl.DonwLoadModel("Titanic.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Curiosity"))
				{
					impormodel.ipl.DonwLoadModel("Curiosity.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("SpaceStationMir"))
				{
					impormodel.ipl.DonwLoadModel("SpaceStationMir.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Chopper"))
				{
					impormodel.ipl.DonwLoadModel("Chopper.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Chopper2"))
				{
					impormodel.ipl.DonwLoadModel("Chopper2.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("ClassicCar"))
				{
					impormodel.ipl.DonwLoadModel("ClassicCar.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("FordT"))
				{
					impormodel.ipl.DonwLoadModel("FordT.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Ballista"))
				{
					impormodel.ipl.DonwLoadModel("Ballista.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Catapult"))
				{
					impormodel.ipl.DonwLoadModel("Catapult.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Colt1911"))
				{
					impormodel.ipl.DonwLoadModel("Colt1911.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("M4A1"))
				{
					impormodel.ipl.DonwLoadModel("M4A1.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("SW_53"))
				{
					impormodel.ipl.DonwLoadModel("SW_53.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Turtle"))
				{
					impormodel.ipl.DonwLoadModel("Turtle.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("Formule1"))
				{
					impormodel.ipl.DonwLoadModel("Formule1.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				} 
				else if (infs.PackageName.Equals("moto_race"))
				{
					impormodel.ipl.DonwLoadModel("moto_race.unity3d");
					impormodel.downModelPN = infs.PackageName + "1";
				}
				else
				{
					// Packages without a bundle fall back to the callback, which is used once and
					// then cleared; a true result closes the popup.
					bool nice = false;
					if (AcceptHit != null) { nice = AcceptHit(); }
					AcceptHit = null;
					if (nice) { Close(); }
				}

			}
			else
			{
				
				// The same fallback, for packages whose PackageName+"1" key is already 1 or that
				// are in the viper set.
				bool nice = false;
				if (AcceptHit != null) { nice = AcceptHit(); }
				AcceptHit = null;
				if (nice) { Close(); }
			}
    }

    private void DestroyAndRelease()
    {
        // Shared by OnHidden, OnClosed and the cache-release event: clears list pages, restores
        // slot materials, asks the loader to delete each similar's art and empties the list.
        if (m_DataProvider != null)
        {
            m_DataProvider.DestroyPages();
        }
        ReleaseMaterials();
        // Art is deleted only while the loader still exists; the list is cleared either way.
        if (SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance != null)
        {
            for (int i = 0; i < m_Similars.Count; i++)
            {
                SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.DeleteBoxArt(m_Similars[i].artData);
            }
        }
        m_Similars.Clear();
        m_ToLoad = null;
    }

    private void OnArtsCacheWillBeReleased()
    {
        // When the loader announces a cache release, the popup drops its slot materials and
        // similar list at once.
        DestroyAndRelease();
    }

    private void FillInSimilars(ref List<ProductInfo> products)
    {
        // Shuffles, then pops from the end, so picks within one pass are random; mainIdx is the
        // slot count at insertion, which numbers the slots 0, 1 and 2 in fill order.
        ContainersUtils.Shuffle(products);
        while (m_Similars.Count < NUMBER_OF_SIMILARS && products.Count > 0)
        {
            ProductInfo product = ContainersUtils.PopLast(products);
            m_Similars.Add(new Similars(pil.GetRawIndex(product), product.ProductType, m_Similars.Count));
        }
        // Leftover candidates are discarded by emptying the caller's list.
        products.Clear();
    }
    
    #region Классы

    /// <summary>
    /// Pairs the BoxArt key (raw index and product type) of one similar product with the slot index
    /// it occupies.
    /// </summary>
    sealed class Similars
    {
        public BoxArt artData { get; private set; }

        public int mainIdx { get; private set; }

        public Similars(int idx, E_ProductType tp, int mindex)
        {
            artData = new BoxArt(idx, tp);
            mainIdx = mindex;
        }
    }

    #endregion
}
