/*
 * Runs the hub's main menu. OnInitialize looks up child buttons and texts by path, wires their
 * Released handlers, subscribes to download, settings and contest events (removed again in
 * OnDeinitialize) and shifts some bottom buttons sideways. OnActivated refreshes the news badges,
 * the contest button and the login state, and starts a login attempt that a shared running flag
 * keeps to one at a time; OnUpdate repeats that check each frame. A per-day counter in PlayerPrefs
 * ("meirirenwu") advances on each press of the BestOfPage button and rebuilds one randomly chosen
 * model. Promo buttons switch a set of inspector-assigned panels on and off.
 */
using UnityEngine;
using Monzo;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using RabbitMQ.Client.Exceptions;
using RabbitMQ.Client.Content;

public class  GuiMenuHub : GuiMenu
{
	/// <summary>
	/// Cap for badge text: 99 new items shows "99", while 120 shows "99+".
	/// </summary>
	private const int MAX_NEWS_BADGE_COUNT = 99;
	
	/// <summary>
	/// View names that ShowContestView pushes when the contest starts and when it finishes.
	/// </summary>
	private const string POPUP_CONTEST_START = "Popup_ContestStart";
	private const string POPUP_CONTEST_END = "Popup_ContestEnd";
	
	
	private GuiButton m_ButtonAchievements;
	private GuiButton m_ButtonLogin;
	private GuiButton m_ButtonContestPage;
	private GuiButton m_ButtonBestOfPage;
	private GuiButton m_ButtonFBPage;
	private GuiButton m_ButtonSupport;
	private GuiButton m_ShopButton;
	private GuiButton m_libao;
	private GuiButton m_vip;
	private GuiButton m_zhaozhuangzhekou;
	private GuiButton m_qiandao;
	private GuiButton m_timeLibao;
	
	private GuiButton m_ButtonVR;
	
	private GuiImage m_ImageShopHint;
	private float m_ShopHintInitTime;
	private GuiTransformInterpolator m_ShopBubbleInterpolator;
	
	// News
	private GuiText m_NewsShop;
	private GuiText m_NewsCollection;
	private GuiText m_NewsSocialClub;
	
	/// <summary>
	/// Set just before AttemptToLogUser is called and cleared by LogUser, so OnActivated and
	/// OnUpdate never start a second attempt while one is pending.
	/// </summary>
	private bool m_LogUserCoroutineRunning = false;
	/// <summary>
	/// Set by Login and cleared by ConnectToService, so CloudLogin.Connect is not called again
	/// until the previous result has arrived.
	/// </summary>
	private bool m_iOSLoginCoroRunning = false;
	
	// Expert stars
	private GuiFakeExpertStars m_ExpertStars;
	
	/// <summary>
	/// Model package chosen on the first daily press; the build itself reads the copy saved under
	/// "meirimodel", so the choice survives a restart.
	/// </summary>
	public static string pn;
	/// <summary>
	/// Last number drawn by getModelPackageName, in 1 to 20.
	/// </summary>
	public int randomnum;
	
	/// <summary>
	/// Scene panels assigned in the inspector; the promo button handlers below turn them on and
	/// off.
	/// </summary>
	public	GameObject tuisong5;
	public	GameObject tuisong6;
	public	GameObject VIPQD;
	public	GameObject DaVinci;
	public	GameObject Engines;
	public	GameObject Kids;
	public	GameObject Prehistoric;
	public	GameObject BornToRide;
	public	GameObject Guns;
	public	GameObject Space;
	public	GameObject Sea;
	public	GameObject QDTX;
	public	GameObject OneBuy;
	/// <summary>
	/// Icon materials that returnmaterial hands out for each bundle key.
	/// </summary>
	public Material m_DaVinci;
	public Material m_Engines;
	public Material m_Kids;
	public Material m_Prehistoric;
	public Material m_BornToRide;
	public Material m_Guns;
	public Material m_Space;
	public Material m_Sea;
	public GameObject Qiandao;
	public GameObject TimeLibao;
	
	private void Awake()
	{
		// A stored day that differs from today's day of the month resets the daily counter to 0,
		// so the next BestOfPage press picks a new model.
		if(System.DateTime.Now.Day != PlayerPrefs.GetInt("renwulengque"))
		{
			PlayerPrefs.SetInt("meirirenwu",0);
		}
	}

	/// <summary>
	/// Reads through to Game.Instance.Model on every access.
	/// </summary>
	private Model model { get { return Game.Instance.Model; } }
	private void Update()
	{
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		// Child paths must match the menu's hierarchy.
		m_ButtonAchievements	= GetChild<GuiButton>("BottomGroup/button_Achievements");
		m_ButtonLogin    	= GetChild<GuiButton>("button_Login");
		
		m_ButtonContestPage = GetChild<GuiButton>("button_ContestPage");
		m_ButtonBestOfPage	= GetChild<GuiButton>("button_BestOfPage");
		m_ButtonFBPage		= GetChild<GuiButton>("button_FBPage");
		
		m_ButtonSupport		= GetChild<GuiButton>("button_Support");
		
		m_ButtonVR = GetChild<GuiButton>("button_VR");
		
		m_libao = GetChild<GuiButton>("button_Libao");
		m_vip = GetChild<GuiButton>("button_vip");
		m_zhaozhuangzhekou = GetChild<GuiButton>("button_taozhuangzhekou");
		m_qiandao = GetChild<GuiButton>("button_qiandao");
		m_timeLibao = GetChild<GuiButton>("button_bigLibao");
		// Only the VR button is null-checked, and it shows only where
		// CardboardManager.VRModeSupported is true.
		if (null != m_ButtonVR)
		{
			m_ButtonVR.Released = (GuiButton button) => {OnButtonVR();};
			m_ButtonVR.IsVisible = CardboardManager.VRModeSupported;
		}
		
		// Both buttons run the exchange plugin; both start hidden below, and OnActivated and
		// OnUpdate decide which one shows.
		m_ButtonAchievements.Released 	= (GuiButton button) => {duihuanma(button);};
		m_ButtonLogin.Released			= (GuiButton button) => {duihuanma(button);};   
		
		m_ButtonContestPage.Released	= (GuiButton button) => {OnContestButton(button);};		
		// Bound as a method group, since getTryBuildModel already takes the GuiButton that
		// Released passes.
		m_ButtonBestOfPage.Released		= getTryBuildModel;
		m_ButtonFBPage.Released 		= (GuiButton button) => {weixinShare(button);};
		
		m_ButtonSupport.Released		= (GuiButton button) => { OpenSupportEmail(); };

		m_libao.Released 				= (GuiButton button) => { OpenLiBao(button); };
		m_vip.Released 					= (GuiButton button) => { OpenVip(button); };
		m_zhaozhuangzhekou.Released 	= (GuiButton button) => { OpenTaoZhuang(button); };
		m_qiandao.Released 				= (GuiButton button) => { OpenQianDao(button); };
		m_timeLibao.Released 			= (GuiButton button) => { OpenTimeLibao(button); };

		m_ButtonLogin.IsVisible 		= false;
		m_ButtonAchievements.IsVisible 	= false;

		// Stays hidden until CheckContest finds an active contest.
		m_ButtonContestPage.IsVisible	= false;
               


		m_ShopButton				 		= GetChild<GuiButton>("BottomGroup/button_Store");
		m_NewsShop 					 		= GetChild<GuiText>("BottomGroup/button_Store/News/Label");
		m_NewsCollection 					= GetChild<GuiText>("BottomGroup/button_Collection/News/Label");
		m_NewsSocialClub					= GetChild<GuiText>("BottomGroup/button_Social/News/Label");
		
		m_ImageShopHint 					= GetChild<GuiImage>("BottomGroup/button_Store/Hint");
		m_ShopBubbleInterpolator 			= m_ImageShopHint.GetComponent<GuiTransformInterpolator>();
		// Initialized here before any use; OnHidden stops it.
		m_ShopBubbleInterpolator.Initialize();
		
		// Each of these handlers is removed in OnDeinitialize; otherwise the singleton and static
		// events would keep calling into this menu after it is torn down.
		DlcManager.ProductDownloadEnd		+= HandleDownloadEnd;
		GameSettings.Changed				+= OnSettingsChanged;
		Contest.Instance.ContestStarted		+= OnContestStarted;
		Contest.Instance.ContestFinished	+= OnContestFinished;
		
		// VIP button and icon
		GuiButton expertStarsButton = GetChild<GuiButton>("/ExpertStarsButton");
		m_ExpertStars = expertStarsButton.GetComponent<GuiFakeExpertStars>();
		m_ExpertStars.OnInitialize(this, true);
		
		
		GuiButton child = GetChild<GuiButton>("BottomGroup/button_Store");
		Vector2 lPosition = child.GuiTransform.LocalPositionXY;

		child = GetChild<GuiButton>("BottomGroup/button_Collection");
		lPosition = child.GuiTransform.LocalPositionXY;
		// Offsets in GUI units: Collection moves 180 left, Photos 410 left and Workbench 370 left.
		// Achievements moves 20 right (subtracting -20) and 1 down.
		lPosition.x = lPosition.x - 180;
		child.GuiTransform.LocalPositionXY = lPosition;
		child.GuiTransform.LocalPositionXY = lPosition;

		child = GetChild<GuiButton>("BottomGroup/button_Photos");
		lPosition = child.GuiTransform.LocalPositionXY;
		lPosition.x = lPosition.x - 410;
		child.GuiTransform.LocalPositionXY = lPosition;

		child = GetChild<GuiButton>("BottomGroup/button_Workbench");
		lPosition = child.GuiTransform.LocalPositionXY;
		lPosition.x = lPosition.x - 370;
		child.GuiTransform.LocalPositionXY = lPosition;

		child = GetChild<GuiButton>("BottomGroup/button_Achievements");
		lPosition = child.GuiTransform.LocalPositionXY;
		lPosition.x = lPosition.x - -20;
		lPosition.y = lPosition.y - 1;
		child.GuiTransform.LocalPositionXY = lPosition;
	}

	protected override void OnDeinitialize()
	{
		// Removes exactly the four handlers added in OnInitialize.
		DlcManager.ProductDownloadEnd 		-= HandleDownloadEnd;
		GameSettings.Changed				-= OnSettingsChanged;
		Contest.Instance.ContestStarted		-= OnContestStarted;
		Contest.Instance.ContestFinished	-= OnContestFinished;

		m_ExpertStars.OnDeinitialize();
		base.OnDeinitialize();
	}
	
	protected override void OnActivated()
	{		
		// While a load is running, activation is skipped entirely, including base.OnActivated;
		// OnUpdate has the same guard.
		if (Hub.Instance.LoadInProgress)
		{
			return;
		}
		base.OnActivated();
		
		Hub.Instance.OpenHub();
		UpdateNewsBadges();

		// The store button stays hidden on activation until the menu is shown, and OnVisible
		// shows it; a menu already shown as it activates gets no OnVisible. The hint image is
		// shown straight away.
		m_ShopButton.IsVisible = IsVisible;
		m_ImageShopHint.IsVisible = true;

		m_ButtonBestOfPage.IsVisible 	= true;
		m_ButtonFBPage.IsVisible		= true;
		
		CheckContest();
		
		// A logged-in user gets the achievements button and a sync. Otherwise the login button
		// shows and one login attempt starts; its callback runs LogUser with the result.
		if (GameAchievements.Instance.IsUserLogged())
		{	
			m_ButtonLogin.IsVisible 			= false;
			m_ButtonAchievements.IsVisible 		= true;
			
			GameAchievements.Instance.SyncLocalAchievements();
				
	    }		
	    else
	    {
        	m_ButtonAchievements.IsVisible 		= false;
	    	m_ButtonLogin.IsVisible    			= true;
			
			if (!m_LogUserCoroutineRunning)
			{
				m_LogUserCoroutineRunning = true;
				GameAchievements.Instance.AttemptToLogUser (logged => StartCoroutine(LogUser(logged)));
			}
		}
		
		
		// Vouchers sync on every activation, whether or not the user is logged in.
		VoucherManager.Instance.SyncVouchers();
 
		
		if (PersistentInfo.Instance.openGiftPopup)
		{
			// One-shot flag: it is cleared before the popup is pushed, so the gift popup opens
			// only once per request.
			PersistentInfo.Instance.openGiftPopup = false;
			Frontend.PushView(GuiFrontendHub.viewName_PopupGift);
		}
		// update vip button
		m_ExpertStars.OnActivated();
	}
	
	protected override void OnVisible()
	{
 		base.OnVisible();
		
		// Shows the store button, which OnActivated leaves hidden while the menu is not yet
		// visible.
		m_ShopButton.IsVisible 				= true;
	}
	
	protected override void OnOpen()
	{
        base.OnOpen();
		
		// the expert button doesn't need to be tyen to getting hidden
		m_ExpertStars.OnOpen(); 
		// Subscribed on open and removed in OnClosed; OnPiChanged refreshes the badges only while
		// the menu is visible.
		ProductIndexLoader.Instance.ProductIndexChanged += OnPiChanged;

	}

	protected override void OnClosed()
	{
		m_ExpertStars.OnClosed();
		if (VoucherManager.Instance != null)
		{
			ProductIndexLoader.Instance.ProductIndexChanged -= OnPiChanged;
		}
		
		base.OnClosed();
	}
	
	void OnButtonVR()
	{
		// Sets the global VR flag, then builds the currently saved model.
		MonzoBase.VRMode = true;
		Hub.Instance.TryToBuildModel(GameSave.CurrentModel);
	}
	
	/// <summary>
	/// Reads the login state again instead of using the callback value. With no service type it
	/// clears the running flag and stops. A logged-in user gets the button swap and syncs.
	/// Otherwise a single automatic login is tried, because AutomaticLogInDisabled is set to true
	/// first.
	/// </summary>
	IEnumerator LogUser(bool value)
	{
		if(Hub.Instance == null)
		{
			yield break;
		}
			
		if(Achievements.GetServiceType() == E_ServiceType.NONE)
		{
			m_LogUserCoroutineRunning = false;
			yield break;
		}
		
		if (GameAchievements.Instance.IsUserLogged())
		{
			m_ButtonLogin.IsVisible 	= false;
			m_ButtonAchievements.IsVisible = true;

				VoucherManager.Instance.SyncVouchers();
			
			GameAchievements.Instance.SyncLocalAchievements();
	    }		
	    else
	    {
			if (!GameSave.AutomaticLogInDisabled)
			{
				GameSave.AutomaticLogInDisabled = true;
				Login();
				m_ButtonLogin.IsVisible = false;
			}
        	m_ButtonAchievements.IsVisible = false;
		}
		
		// Holding the running flag for three seconds spaces out the retries that OnUpdate starts
		// every frame.
		yield return new WaitForSeconds( 3.0f );
			
		if(Hub.Instance == null)
		{
			yield break;
		}
			
		// Clearing this lets OnActivated or OnUpdate start the next attempt.
		m_LogUserCoroutineRunning = false;
	}	
	
    protected override void OnHidden()
    {
		// Stops the shop hint bubble animation while the menu is hidden.
		m_ShopBubbleInterpolator.Stop();
		
        base.OnHidden();
    }
	
	protected override void OnUpdate()
	{
		if (Hub.Instance.LoadInProgress)
		{
			return;
		}
		base.OnUpdate();
		
		// Each frame while logged out, a new attempt starts once the previous LogUser has cleared
		// the flag; the login button's visibility is left as it is here.
		if (!GameAchievements.Instance.IsUserLogged())
		{
			if (!m_LogUserCoroutineRunning)
			{
				m_LogUserCoroutineRunning = true;
				GameAchievements.Instance.AttemptToLogUser (logged => StartCoroutine(LogUser(logged)));
			}
	    	
        	m_ButtonAchievements.IsVisible 	= false;
		}
		else
		{
			m_ButtonAchievements.IsVisible 	= true;
			m_ButtonLogin.IsVisible    		= false;
		}
	}
	
	void ShowAchievements()
	{
		// Opens the achievements UI only for a logged-in user.
		if (GameAchievements.Instance.IsUserLogged())
		{
			Achievements.ShowAchievements();
		}
	}

	void Login()
	{
		// Enables social login in PlayerPrefs before connecting; ConnectToService receives the
		// result.
		if (null != CloudLogin.Instance && !m_iOSLoginCoroRunning)
		{
			m_iOSLoginCoroRunning = true;
			
			// enable social login
			PlayerPrefs.SetInt("SocialLoginEnabled", 1);
			
			CloudLogin.Instance.Connect(logged => {StartCoroutine(ConnectToService(logged));});
		}
	}
	
	IEnumerator ConnectToService (bool value)
	{
		if(Hub.Instance == null)
		{
			yield break;
		}
		
		// On success both buttons hide; OnUpdate then shows achievements once IsUserLogged reports
		// true. On failure the login button returns.
		if (value)
		{
			m_ButtonLogin.IsVisible    		= false;
			m_ButtonAchievements.IsVisible 	= false;
		}
		else
		{
			m_ButtonLogin.IsVisible    		= true;
			m_ButtonAchievements.IsVisible 	= false;
		}
		
		m_iOSLoginCoroRunning = false;
	}

	void HandleDownloadEnd(ProductDlc obj)
	{
		// A finished download refreshes the badges only while visible; OnActivated refreshes them
		// on the next activation.
		if (IsVisible)
		{
			UpdateNewsBadges();
		}
	}

	void UpdateNewsBadges()
	{
		// Counts products whose IsNew is true. If the product list is null, the collection badge
		// keeps its old text and visibility.
		int newCount = 0;
		if (ProductIndexLoader.Instance.productDlcs != null)
		{
			List<ProductDlc> products = ProductIndexLoader.Instance.productDlcs;
			for (int i = 0; i < products.Count; i++)
			{
				if (products[i].IsNew())
				{
					newCount++;
				}
			}
			m_NewsCollection.Text = newCount <= MAX_NEWS_BADGE_COUNT ? string.Format("{0}", newCount) : string.Format("{0}+", MAX_NEWS_BADGE_COUNT);
			m_NewsCollection.Parent.IsVisible = newCount > 0;
		}
		
		// Unseen social club news is the server count minus the saved count: 12 and 9 give "3",
		// and zero or a negative value hides the badge's parent.
		int newnsClub = GameSettings.Social.NewsInSocialClub - GameSave.NewsInSocialClub;
		m_NewsSocialClub.Text = newnsClub <= MAX_NEWS_BADGE_COUNT ? string.Format("{0}", newnsClub) : string.Format("{0}+", MAX_NEWS_BADGE_COUNT);
		m_NewsSocialClub.Parent.IsVisible = newnsClub > 0;
		
	}

	private bool CheckContest()
	{
		// Shows the contest button exactly when Contest.Check reports an active contest, and
		// returns that result to the caller.
		var isActive = Contest.Instance.Check();
		m_ButtonContestPage.IsVisible	= isActive;
		return isActive;
	}

	void OnSettingsChanged()
	{
		// Rechecks only when settings are synchronized, no load is running and the menu is active.
		if (GameSettings.IsSynchronized && !Hub.Instance.LoadInProgress && IsActive)
		{
			CheckContest();
		}
	}

	void OnContestButton(GuiButton btn)
	{
		// Checks again on press, so a button left visible after the contest ends opens nothing.
		if (CheckContest())
		{
			TelrotroUtils.ShowWeb(GameSettings.Generic.URLContest);
		}
	}

	void OnContestStarted()
	{
		ShowContestView(POPUP_CONTEST_START);
	}

	void OnContestFinished()
	{
		ShowContestView(POPUP_CONTEST_END);
	}

	private void ShowContestView(string vname)
	{
		// Skips the push if a contest popup is already in the frontend. The as-cast yields null
		// when the pushed view is not a GuiViewPopupContest, and FastIsNull then returns early.
		if (vname != null && !Frontend.Contains<GuiViewPopupContest>(true))
		{
			var view = Frontend.PushView(vname) as GuiViewPopupContest;
			if (view.FastIsNull())
			{
				return;
			}
			// Closing the popup with a true result opens the contest web page.
			view.HasClosed += result => {
				if (result)
				{
					TelrotroUtils.ShowWeb(GameSettings.Generic.URLContest);
				}
			};
		}
	}

	void OnPiChanged()
	{
		if (IsVisible)
		{
			UpdateNewsBadges();
		}
	}

	static void OpenSupportEmail()
	{
		string to = "support@publisher.example";
		string subject = "模型世界";
		// Body lines are joined with newlines and include BuildInfo.Version. The subject and body
		// are percent-escaped with Uri.EscapeDataString so they stay valid inside the mailto
		// query.
		string[] parts = new string[] {"\n"
			,"========================"
			,"当前版本: " + BuildInfo.Version
			,"感谢您所反馈的问题: "
			,"=========================","\n"};
		
		var body = string.Join("\n", parts);
		
		var escapedSubject = Uri.EscapeDataString(subject);
		var escapedBody = Uri.EscapeDataString(body);
		
		string url = string.Format("mailto:{0}?subject={1}&body={2}", to, escapedSubject, escapedBody);
		
		Application.OpenURL(url);
	}
	
	public void getTryBuildModel(GuiButton gui)
	{
		// Daily counter: 0 picks and saves a model and the day, then becomes 1; 1 becomes 2; 2
		// becomes 4; 4 only shows the About child and builds nothing. Each press below 4 builds
		// the saved model, with WanChengRenWu.time set to 1, 2 or 3. A value of 3 changes nothing
		// and still builds.
		if(PlayerPrefs.GetInt("meirirenwu")==4)
		{
			this.transform.FindChild("button_BestOfPage/About").GetComponent<Transform>().gameObject.SetActive(true);
		}
		else
		{
			if(PlayerPrefs.GetInt("meirirenwu")==0)
			{
				// Example: on a fresh day a draw of 7 with "Hammer1" equal to 1 saves "Hammer",
				// and the next two presses rebuild that same model.
				pn = getModelPackageName();
				PlayerPrefs.SetString("meirimodel", pn);
				PlayerPrefs.SetInt("renwulengque",System.DateTime.Now.Day);
				PlayerPrefs.SetInt("meirirenwu",1);
				WanChengRenWu.time = 1;
			}
			else if(PlayerPrefs.GetInt("meirirenwu")==1)
			{
				PlayerPrefs.SetInt("meirirenwu",2);
				WanChengRenWu.time = 2;

			}
			else if(PlayerPrefs.GetInt("meirirenwu")==2)
			{
				PlayerPrefs.SetInt("meirirenwu",4);
				WanChengRenWu.time = 3;
			}
			Hub.hub.TryToBuildModel(PlayerPrefs.GetString("meirimodel"));
		}
	}
	
	public string getModelPackageName()
	{
		// The integer Random.Range excludes its upper bound, so the draw is 1 to 20 and the
		// default branch is never reached.
		randomnum = UnityEngine.Random.Range(1,21);
		switch(randomnum)
		{
		// Each case returns its model only when the PlayerPrefs key (model name plus "1") equals
		// 1, and otherwise returns "AlternateRotation". Cases 1 and 6 always return
		// "AlternateRotation", so at least 2 of the 20 draws give it.
		case 1 :return "AlternateRotation";
		case 2 :		
			if(PlayerPrefs.GetInt("ScaniaCrane1")==1)
			{
				return "ScaniaCrane";
			}
			else
			{
				return "AlternateRotation";
			}
		case 3 :
			if(PlayerPrefs.GetInt("ReciprocatingMotion1")==1)
			{
				return "ReciprocatingMotion";
			}
			else
			{
				return "AlternateRotation";
			}
		case 4 :
			if(PlayerPrefs.GetInt("CatapultL11")==1)
			{
				return "CatapultL1";
			}
			else
			{
				return "AlternateRotation";
			}
		case 5 :
			if(PlayerPrefs.GetInt("LanternSystem1")==1)
			{
				return "LanternSystem";
			}
			else
			{
				return "AlternateRotation";
			}
		case 6 :			
			return "AlternateRotation";
		case 7 :
			if(PlayerPrefs.GetInt("Hammer1")==1)
			{
				return "Hammer";
			}
			else
			{
				return "AlternateRotation";
			}
		case 8 :
			if(PlayerPrefs.GetInt("MirrorGrinding1")==1)
			{
				return "MirrorGrinding";
			}
			else
			{
				return "AlternateRotation";
			}
		case 9 :
			if(PlayerPrefs.GetInt("PillarLifter1")==1)
			{
				return "PillarLifter";
			}
			else
			{
				return "AlternateRotation";
			}
		case 10 :
			if(PlayerPrefs.GetInt("WaterSaw1")==1)
			{
				return "WaterSaw";
			}
			else
			{
				return "AlternateRotation";
			}
		case 11 :
			if(PlayerPrefs.GetInt("DinoTyranosaurus21")==1)
			{
				return "DinoTyranosaurus2";
			}
			else
			{
				return "AlternateRotation";
			}
		case 12 :
			if(PlayerPrefs.GetInt("Excavator1")==1)
			{
				return "Excavator";
			}
			else
			{
				return "AlternateRotation";
			}
		case 13 :
			if(PlayerPrefs.GetInt("ScaniaFire1")==1)
			{
				return "ScaniaFire";
			}
			else
			{
				return "AlternateRotation";
			}
		case 14 :
			if(PlayerPrefs.GetInt("Trevithick1")==1)
			{
				return "Trevithick";
			}
			else
			{
				return "AlternateRotation";
			}
		case 15 :
			if(PlayerPrefs.GetInt("M4A11")==1)
			{
				return "M4A1";
			}
			else
			{
				return "AlternateRotation";
			}
		case 16 :
			if(PlayerPrefs.GetInt("SW_531")==1)
			{
				return "SW_53";
			}
			else
			{
				return "AlternateRotation";
			}
		case 17 :
			if(PlayerPrefs.GetInt("Catapult1")==1)
			{
				return "Catapult";
			}
			else
			{
				return "AlternateRotation";
			}
		case 18 :
			if(PlayerPrefs.GetInt("Chopper21")==1)
			{
				return "Chopper2";
			}
			else
			{
				return "AlternateRotation";
			}
		case 19 :
			if(PlayerPrefs.GetInt("Chopper1")==1)
			{
				return "Chopper";
			}
			else
			{
				return "AlternateRotation";
			}
		case 20 :
			if(PlayerPrefs.GetInt("Fokker1")==1)
			{
				return "Fokker";
			}
			else
			{
				return "AlternateRotation";
			}
		default:
			return "AlternateRotation";
		}
	}
	
	
	
	public void weixinShare(GuiButton gui)
	{
	}
	
	//兑换
	public void duihuanma(GuiButton duihuan)
	{
		// Both hidden hub buttons route here and open the plugin's exchange screen.
		Plugin_Qin.Exchange();
	}

	//礼包
	private void OpenLiBao(GuiButton libao)
	{
		Debug.Log("礼包开启");
		// Shows the tuisong6 panel and switches every other listed panel off.
		tuisong6.gameObject.SetActive(true);
		this.VIPQD.gameObject.SetActive(false);
		Qiandao.SetActive(false);
		DaVinci.SetActive(false);
		Engines.SetActive(false);
		Kids.SetActive(false);
		Prehistoric.SetActive(false);
		BornToRide.SetActive(false);
		Guns.SetActive(false);
		Space.SetActive(false);
		Sea.SetActive(false);
		QDTX.SetActive(false);
		OneBuy.SetActive(false);
		this.TimeLibao.SetActive(false);
	}

	//vip开启
	private void OpenVip(GuiButton vip)
	{
		Debug.Log("vip开启");
		// Resets "fudongqiandao" to 0, shows VIPQD and switches the other panels off.
		PlayerPrefs.SetInt("fudongqiandao",0);
		this.VIPQD.gameObject.SetActive(true);
		tuisong6.SetActive(false);
		Qiandao.SetActive(false);
		DaVinci.SetActive(false);
		Engines.SetActive(false);
		Kids.SetActive(false);
		Prehistoric.SetActive(false);
		BornToRide.SetActive(false);
		Guns.SetActive(false);
		Space.SetActive(false);
		Sea.SetActive(false);
		QDTX.SetActive(false);
		OneBuy.SetActive(false);
		this.TimeLibao.SetActive(false);
	}

	//套装折扣
	private void OpenTaoZhuang(GuiButton taozhuang)
	{
		// Hides six panels but not the eight bundle panels. It then shows the panel matching
		// test.taozhuangzhekou(), after nexttaozhuang may swap its icon; an unmatched key shows
		// nothing.
		Qiandao.SetActive(false);
		tuisong6.SetActive(false);
		this.VIPQD.SetActive(false);
		QDTX.SetActive(false);
		OneBuy.SetActive(false);
		this.TimeLibao.SetActive(false);

		Debug.Log("阿杰看看这是什么"+test.taozhuangzhekou());
		if (test.taozhuangzhekou().Equals("bargain_DaVinci01"))
		{
			Debug.Log("111111111111111111");
			nexttaozhuang(test.shownext(),DaVinci,"bargain_DaVinci01");
			DaVinci.gameObject.SetActive(true);
		}
		else if (test.taozhuangzhekou().Equals("bargain_Engines01"))
		{
			nexttaozhuang(test.shownext(),Engines,"bargain_Engines01");
			Engines.gameObject.SetActive(true);
		}
		else if (test.taozhuangzhekou().Equals("bargain_Kids01"))
		{
			nexttaozhuang(test.shownext(),Kids,"bargain_Kids01");
			Kids.gameObject.SetActive(true);
		}
		else if (test.taozhuangzhekou().Equals("bargain_Prehistoric01"))
		{
			nexttaozhuang(test.shownext(),Prehistoric,"bargain_Prehistoric01");
			Prehistoric.gameObject.SetActive(true);
		}
		else if (test.taozhuangzhekou().Equals("bargain_BornToRide"))
		{
			nexttaozhuang(test.shownext(),BornToRide,"bargain_BornToRide");
			BornToRide.gameObject.SetActive(true);
		}
		else if (test.taozhuangzhekou().Equals("bargain_Guns01"))
		{
			nexttaozhuang(test.shownext(),Guns,"bargain_Guns01");
			Guns.gameObject.SetActive(true);
		}
		else if (test.taozhuangzhekou().Equals("bargain_DaVinci02"))
		{
			// The Space and Sea panels use the DaVinci02 and DaVinci03 keys, matching
			// returnmaterial.
			nexttaozhuang(test.shownext(),Space,"bargain_DaVinci02");
			Space.gameObject.SetActive(true);
		}
		else if (test.taozhuangzhekou().Equals("bargain_DaVinci03"))
		{
			nexttaozhuang(test.shownext(),Sea,"bargain_DaVinci03");
			Sea.gameObject.SetActive(true);
		}
		else
		{
			Debug.Log("Noting");
		}
	}
	
	private void OpenQianDao(GuiButton qinadao)
	{
		//恢复签到
		PlayerPrefs.SetInt("fudongqiandao",0);
		Qiandao.SetActive(true);
		tuisong6.SetActive(false);
		this.VIPQD.SetActive(false);
		DaVinci.SetActive(false);
		Engines.SetActive(false);
		Kids.SetActive(false);
		Prehistoric.SetActive(false);
		BornToRide.SetActive(false);
		Guns.SetActive(false);
		Space.SetActive(false);
		Sea.SetActive(false);
		QDTX.SetActive(false);
		OneBuy.SetActive(false);
		this.TimeLibao.SetActive(false);
	}
	
	private void OpenTimeLibao(GuiButton timeLibao)
	{
		//恢复签到
		PlayerPrefs.SetInt("fudongqiandao",0);
		Qiandao.SetActive(false);
		tuisong6.SetActive(false);
		this.VIPQD.SetActive(false);
		DaVinci.SetActive(false);
		Engines.SetActive(false);
		Kids.SetActive(false);
		Prehistoric.SetActive(false);
		BornToRide.SetActive(false);
		Guns.SetActive(false);
		Space.SetActive(false);
		Sea.SetActive(false);
		QDTX.SetActive(false);
		OneBuy.SetActive(false);
		this.TimeLibao.SetActive(true);
	}

	//套装折扣图片替换
	private void nexttaozhuang(string taozhuang ,GameObject tz,string buyedtz)
	{
		// The icon changes only when the current key's flag is 1, the next key is non-empty and
		// the next key's flag is not 1. Example: DaVinci01 is 1 and Engines01 is 0, so the DaVinci
		// panel's Icon gets m_Engines.
		if(PlayerPrefs.GetInt(buyedtz)==1 )
		{
			if(taozhuang == string.Empty )
			{
				return;
			}
			if(PlayerPrefs.GetInt(taozhuang)==1)
			{
				return;
			}
			else
			{
				tz.transform.FindChild("Icon").GetComponent<GuiImage>().Material = returnmaterial(taozhuang);
			}
		}
	}
	
	public Material returnmaterial(string taozhuang)
	{
		// Maps a bundle key to its material; an unknown key returns null, and nexttaozhuang would
		// assign that null to the icon.
		switch(taozhuang)
		{
		case "bargain_DaVinci01":return m_DaVinci;
		case "bargain_Engines01":return m_Engines;
		case "bargain_Kids01":return m_Kids;
		case "bargain_Prehistoric01":return m_Prehistoric;
		case "bargain_BornToRide":return m_BornToRide;
		case "bargain_Guns01":return m_Guns;
		case "bargain_DaVinci02":return m_Space;
		case "bargain_DaVinci03":return m_Sea;
		default:return null;
			
		}
	}
} 
