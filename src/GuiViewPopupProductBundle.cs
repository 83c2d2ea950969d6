/*
 * Builds the bundle popup by resolving each item in a bundle against the product index and showing
 * one page per matched product. OnInitialize first resolves the three labels from fixed child
 * paths. AboutProduct then fills m_ToLoad, creates the data provider pages and sets per-package
 * text IDs that depend on PlayerPrefs flags. Finally it sets label visibility from purchase state.
 * OnVisible hides the parts label and count inherited from the base popup.
 */
using UnityEngine;

public sealed class GuiViewPopupProductBundle : GuiViewPopupProductBase<GuiProductBundleRenderer>
{
	private const string NAME_MODELS_VALUE = "/ModelInfo/ModelsValue";
	private const string NAME_SAVE_VALUE = "/ModelInfo/SaveValue";
	private const string YUSHOUTAOZHUANG_VALUE = "/ModelInfo/yushoumodel";
	
	/// <summary>
	/// Child labels resolved in OnInitialize from the paths above; AboutProduct sets their text
	/// IDs, visibility and text.
	/// </summary>
	private GuiText m_ModelsValueLabel;
	private GuiText m_SaveValueLabel;
	private GuiText m_YuShouTaoZhuang;	//预售套装
	
	
	
	/************************************************************************************************************************/
	/************************************************************************************************************************/
	
	//	Control Methods
	
	/************************************************************************************************************************/
	/************************************************************************************************************************/
	
	private void Start()
	{
		// Enables the GuiButton found on this same GameObject as soon as the component starts.
		GetComponent<GuiButton>().IsEnabled = true;
	}
	
	
	/************************************************************************************************************************/
	/************************************************************************************************************************/
	
	//	Common Protected Methods
	
	/************************************************************************************************************************/
	/************************************************************************************************************************/
	
	
	protected override void AboutProduct(ProductInfo inf)
	{
		// Expects inf to be a BargainInfo: the cast result is dereferenced on the next line
		// without a null check, so any other product type fails here.
		BargainInfo bargain = inf as BargainInfo;
		
		int count = bargain.BargainItemInfo.Count;
		var tmp = new System.Collections.Generic.List<ProductInfo>(20);
		float save = 0.0f;

		
		for (int i = 0; i < count; i++)
		{
			// Each bundle entry is matched by PackageName against the raw items of its ItemType.
			// Entries with no match are skipped, so the popup can show fewer pages than the bundle
			// lists.
			ProductInfo[] allPacks = pil.GetRawItems(bargain.BargainItemInfo[i].ItemType);

			ProductInfo found = System.Array.Find(allPacks, (item) =>
			{
				return item.PackageName == bargain.BargainItemInfo[i].PackageName;
			});
			
			if (found == null)
			{
				continue;			
			}
			
			tmp.Add(found);
		}
		
		// The load array and the page count are both sized from the matched list, giving one page
		// per found product in bundle order.
		m_ToLoad = new ProductInfo[tmp.Count];
		
		m_DataProvider.CreatePages(tmp.Count);
		
	for(int k=0; k<tmp.Count; k++)
	{
		m_ToLoad[k] = tmp[k];
	}
	tmp.Clear();
	
	//预售套装 All模型包
	if(inf.PackageName.Equals("bargain_Prehistoric01"))
	{
		m_ModelsValueLabel.TextID = 8043;
		m_SaveValueLabel.TextID = 8042;
		if(PlayerPrefs.GetInt("showV2")==1)
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}else
		{
			m_YuShouTaoZhuang.TextID = 8074;
		}
	}
	
	if(inf.PackageName.Equals("bargain_Guns01"))
	{
		m_ModelsValueLabel.TextID = 8047;
		m_SaveValueLabel.TextID = 8044;
		if(PlayerPrefs.GetInt("showV3")==1)
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}else
		{
			m_YuShouTaoZhuang.TextID = 8075;
		}
	}
	
	if(inf.PackageName.Equals("bargain_BornToRide")) 
	{
		m_ModelsValueLabel.TextID = 8047;
		m_SaveValueLabel.TextID = 8046;
		if(PlayerPrefs.GetInt("showV2")==1)
		{
			m_YuShouTaoZhuang.TextID = 8076;
		}else 
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
		
		// Checked after the showV2 branch, so showV5=1 overrides either of its results.
		if(PlayerPrefs.GetInt("showV5")==1) 
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
	}
	
	if(inf.PackageName.Equals("bargain_Kids01")) 
	{
		m_ModelsValueLabel.TextID = 8049;
		m_SaveValueLabel.TextID = 8185;
		if(PlayerPrefs.GetInt("showV2")==1)
		{
			m_YuShouTaoZhuang.TextID = 8083;
		}else 
		{
			m_YuShouTaoZhuang.TextID = 8077;
		}
		if(PlayerPrefs.GetInt("showV3")==1) 
		{
			m_YuShouTaoZhuang.TextID = 8085;
		}
		if(PlayerPrefs.GetInt("showV6")==1) 
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
	}
	
	
	if(inf.PackageName.Equals("bargain_Engines01"))
	{
		m_ModelsValueLabel.TextID = 8045;
		m_SaveValueLabel.TextID = 8050;

		if(PlayerPrefs.GetInt("showV2")==1)
		{
			m_YuShouTaoZhuang.TextID = 8078;
		}else 
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
		if(PlayerPrefs.GetInt("showV5")==1)
		{
			m_YuShouTaoZhuang.TextID = 8087;
		}
		if(PlayerPrefs.GetInt("showV6")==1)
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
	}
	
	if(inf.PackageName.Equals("bargain_DaVinci01")) 
	{
		m_ModelsValueLabel.TextID = 8187;
		m_SaveValueLabel.TextID = 8184;
		Debug.Log("8184");
		
		if(PlayerPrefs.GetInt("showV2")==1)
		{
			m_YuShouTaoZhuang.TextID = 8081;
		}else 
		{
			m_YuShouTaoZhuang.TextID = 8073;
		}
		if(PlayerPrefs.GetInt("showV3")==1)
		{
			m_YuShouTaoZhuang.TextID = 8084;
		}
		if(PlayerPrefs.GetInt("showV4")==1)
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
	}
	
	if(inf.PackageName.Equals("bargain_DaVinci02")) 
	{
		m_ModelsValueLabel.TextID = 8047;
		m_SaveValueLabel.TextID = 8052;
		if(PlayerPrefs.GetInt("showV2")==1)
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}else 
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
		if(PlayerPrefs.GetInt("showV4")==1)
		{
			m_YuShouTaoZhuang.TextID = 8079;
		}
		if(PlayerPrefs.GetInt("showV6")==1)
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
	}
	
	if(inf.PackageName.Equals("bargain_DaVinci03")) 
	{
		m_ModelsValueLabel.TextID = 8051;
		m_SaveValueLabel.TextID = 8052;
		if(PlayerPrefs.GetInt("showV2")==1)
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}else 
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
		if(PlayerPrefs.GetInt("showV5")==1)
		{
			m_YuShouTaoZhuang.TextID = 8080;
		}
		if(PlayerPrefs.GetInt("showV7")==1)
		{
			m_YuShouTaoZhuang.TextID = 8086;
		}
	}
	
	//预售套装 All模型包  end
	
	
		if( pil.IsPurchased(inf) ||
			pil.IsFree(inf) ||
			pil.IsComingSoon(inf))
		{
			// Purchased, free or coming-soon bundles keep both labels visible with the text IDs
			// chosen above.
			m_ModelsValueLabel.IsVisible = true;
			m_SaveValueLabel.IsVisible = true;
		}
		else
		{
			// Otherwise the result is cached in m_AllPurchased, and the labels hide only when
			// every item in the bundle is already owned.
			m_AllPurchased = pil.AllInBundlePurchased(bargain);
			if (m_AllPurchased == true)
			{
				m_ModelsValueLabel.IsVisible = false;
				m_SaveValueLabel.IsVisible = false;
			}
			else
			{
				m_ModelsValueLabel.IsVisible = true;
				m_SaveValueLabel.IsVisible = true;
			}
			// Text is assigned directly here, after the TextID set above. It is localized entry
			// 4004 plus save formatted with "#.##" when save is not negative. The save label is
			// then emptied.
			m_ModelsValueLabel.Text = TextDatabase.Localize[4004] + " " + ((save >= 0.0f) ? save.ToString("#.##") : string.Empty);
			m_SaveValueLabel.Text = string.Empty;
		}
	}
	
	
protected override void OnVisible()
	{
		base.OnVisible();
		
		// Hides the parts label and count that the base popup shows; the bundle view does not fill
		// them.
		m_PartsLabel.IsVisible = false;
		
		m_PartsCount.IsVisible = false;
	}
	
	protected override void OnInitialize()
	{
		base.OnInitialize();
		
		// Children are looked up by path. m_Initialized is set only after all three labels are
		// resolved.
		m_ModelsValueLabel = GetChild<GuiText>(NAME_MODELS_VALUE);
		m_SaveValueLabel = GetChild<GuiText>(NAME_SAVE_VALUE);
		m_YuShouTaoZhuang = GetChild<GuiText>(YUSHOUTAOZHUANG_VALUE); //预售套装
		
		m_Initialized = true;
	}
}
