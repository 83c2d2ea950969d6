using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScenes;

/// <summary>
/// The added VIP, gift-pack, bundle, share and sign-in scripts, each in the hierarchy it finds by path, driven
/// through the engine stand-in's frame loop; purchases and redeem codes go through the SDK stand-ins.
/// </summary>
public class ScriptsTests
{
	public ScriptsTests()
	{
		EngineHost.Reset();
	}

	/// <summary>
	/// The native SDK calls the purchase and share callbacks of DuiHuanMa by name, as here.
	/// </summary>
	static void NativeCallback(DuiHuanMa target, string method, params object[] args)
	{
		typeof(DuiHuanMa).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	}

	[Fact]
	public void BundleCountsAsOwnedOnceAllItsModelsAre()
	{
		new GameObject("monzo").AddComponent<monzo>();
		PlayerPrefs.SetInt("Chopper", 1);
		EngineHost.Step(0.1f);
		Assert.Equal(0, PlayerPrefs.GetInt("bargain_BornToRide"));

		PlayerPrefs.SetInt("Chopper2", 1);
		EngineHost.Step(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("bargain_BornToRide"));
	}

	static DebugCanvas LoginScreen(bool tencentButton)
	{
		GameObject canvas = new GameObject("Canvas");
		DebugCanvas screen = canvas.AddComponent<DebugCanvas>();
		screen.ResultText = Child(canvas, "ResultText").AddComponent<Text>();
		screen.ResultText2 = Child(canvas, "ResultText2").AddComponent<Text>();
		screen.ResultBuy = Child(canvas, "ResultBuy").AddComponent<Text>();
		screen.WaitBlockerTextButton = Child(canvas, "WaitBlockerTextButton").AddComponent<Text>();
		screen.WaitBlocker = Child(canvas, "WaitBlocker");
		screen.WaitBlockerText = Child(screen.WaitBlocker, "WaitBlockerText").AddComponent<Text>();
		screen.PanelTestButton = Child(canvas, "PanelTestButton");
		screen.TencentButton = Child(canvas, "TencentButton");
		screen.TouchToStartButton = Child(canvas, "TouchToStartButton");
		screen.isTencentButton = tencentButton;
		DebugCanvas.tencentbuttonlock = true;
		return screen;
	}

	[Fact]
	public void LoginScreenOffersOnlyTheLoginButtonWhenNobodyIsSignedIn()
	{
		DebugCanvas screen = LoginScreen(true);
		EngineHost.Run(3);

		screen.Login_Visitor();
		EngineHost.Run(3);

		Assert.False(screen.WaitBlocker.activeSelf);
		Assert.True(screen.TencentButton.activeSelf);
		Assert.False(screen.TouchToStartButton.activeSelf);
	}

	[Fact]
	public void RedeemCodeWithNoServerAnswerGrantsNothing()
	{
		new GameObject("DuiHuanMa").AddComponent<DuiHuanMa>();
		DebugCanvas screen = LoginScreen(false);
		EngineHost.Run(3);
		Assert.True(screen.TouchToStartButton.activeSelf);

		screen.ButtonExchange();
		EngineHost.Run(10);

		Assert.Equal(0, PlayerPrefs.GetInt("youarelibao"));
		Assert.Equal(0, PlayerPrefs.GetInt("Libao"));
		Assert.Equal(0, PlayerPrefs.GetInt("youarevip"));
	}

	[Fact]
	public void StartupGiftPushLeadsToTheSignInPanelOncePerSession()
	{
		CloudLogin.Instance.isStart = true;
		PlayerPrefs.SetInt("ChaoZhiGift", 1);
		GameObject root = new GameObject("UI");
		GameObject push = Child(root, "libao");
		GameObject close = Child(Child(root, "Buttons"), "Close");
		GameObject signIn = Child(root, "Qiandao");
		signIn.SetActive(false);
		libao script = close.AddComponent<libao>();
		script.libaoo = push;
		script.QD = signIn;
		EngineHost.Step(0.1f);

		close.SendMessage("OnMouseDown");
		Assert.False(push.activeSelf);
		Assert.True(signIn.activeSelf);

		signIn.SetActive(false);
		push.SetActive(true);
		close.SendMessage("OnMouseDown");
		Assert.False(push.activeSelf);
		Assert.False(signIn.activeSelf);
	}

	static GuiText Label(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<GuiText>();
	}

	/// <summary>
	/// Seconds within the month, the clock that viptime keeps its start in.
	/// </summary>
	static int MonthSeconds()
	{
		System.DateTime now = System.DateTime.Now;
		return now.Day * 86400 + now.Hour * 3600 + now.Minute * 60 + now.Second;
	}

	static void VipCountdown(out GameObject root, out GuiText vipLabel)
	{
		root = new GameObject("Hub");
		vipLabel = Label(Child(root, "VIPQD"), "Label1");
		Label(Child(root, "QDTX"), "Label");
		Label(Child(Child(root, "button_vip"), "Badge"), "Time").gameObject.AddComponent<viptime>();
	}

	[Fact]
	public void VipWindowCountsDownAndClosesAfterSevenDays()
	{
		GameObject root;
		GuiText vipLabel;
		VipCountdown(out root, out vipLabel);
		EngineHost.Run(3, 0.1f);
		Assert.Equal("VIP特权倒计时:6天23时59分", vipLabel.Text);
		EngineHost.Run(60, 1f);
		Assert.Equal("VIP特权倒计时:6天23时58分", vipLabel.Text);
		Assert.Equal(0, PlayerPrefs.GetInt("vipbegintime"));

		// the next launch comes seven days after the first
		Object.Destroy(root);
		EngineHost.Step(0.1f);
		PlayerPrefs.SetInt("vipbijiaotime1", MonthSeconds() - 604800);
		VipCountdown(out root, out vipLabel);
		EngineHost.Run(3, 0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("vipbegintime"));
		Assert.Equal(1, PlayerPrefs.GetInt("viptimeout"));

		// the gift pack bought after the window no longer makes the player a VIP
		DuiHuanMa callbacks = new GameObject("DuiHuanMa").AddComponent<DuiHuanMa>();
		GameObject push = new GameObject("libao");
		push.AddComponent<libao>().libaoo = push;
		EngineHost.Step(0.1f);
		NativeCallback(callbacks, "DuihuanMa", "gamegift");
		Assert.Equal(1, PlayerPrefs.GetInt("Fokker"));
		Assert.Equal(0, PlayerPrefs.GetInt("youarevip"));
	}

	static GameObject VipSignIn(out GameObject upsell)
	{
		GameObject panel = new GameObject("VIPQD");
		for (int i = 1; i <= 8; i++)
		{
			GameObject icon = Child(panel, "Icon" + i);
			Child(icon, "select" + i).SetActive(false);
			Child(icon, "Icon" + i).SetActive(false);
		}
		GameObject button = Child(panel, "Button");
		Label(button, "Price");
		upsell = new GameObject("QDTX");
		upsell.SetActive(false);
		VIPQD signIn = button.AddComponent<VIPQD>();
		signIn.QDTX = upsell;
		signIn.VIPQD1 = panel;
		new GameObject("Congrats").AddComponent<GuiText>().gameObject.AddComponent<fudongziti1>();
		EngineHost.Step(0.1f);
		return button;
	}

	[Fact]
	public void VipSignInAfterTheEighthDayKeepsTheLastIcon()
	{
		PlayerPrefs.SetInt("youarevip", 1);
		PlayerPrefs.SetInt("VIPQD", 8);
		PlayerPrefs.SetInt("VIPQDDAY", System.DateTime.Now.Day % 28 + 1);
		GameObject upsell;
		GameObject button = VipSignIn(out upsell);

		Assert.True(button.transform.Find("../Icon8/select8").gameObject.activeSelf);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TodaysBundleShowsAsBoughtOnceItsModelsAreOwned()
	{
		test.lunhuan = 1;
		PlayerPrefs.SetInt("bargain_DaVinci01", 1);
		PlayerPrefs.SetInt("bargain_Engines01", 1);
		PlayerPrefs.SetInt("bargain_Kids01", 1);
		PlayerPrefs.SetInt("bargain_Prehistoric01", 1);
		GameObject bargains = new GameObject("Bargains");
		Child(bargains, "Rotation").AddComponent<test>();
		GameObject buy = Child(Child(bargains, "bargain_BornToRide"), "buylibao");
		GuiText price = Label(buy, "Price");
		buy.AddComponent<taozhuangzhekou>();
		new GameObject("monzo").AddComponent<monzo>();

		Assert.Equal("bargain_BornToRide", test.taozhuangzhekou());
		EngineHost.Run(2, 0.1f);
		Assert.NotEqual(8095, price.TextID);

		PlayerPrefs.SetInt("Chopper", 1);
		PlayerPrefs.SetInt("Chopper2", 1);
		EngineHost.Run(2, 0.1f);
		Assert.Equal(8095, price.TextID);
		Assert.Null(buy.GetComponent<taozhuangzhekou>());
	}

	[Fact]
	public void BundleBoughtTodayShowsAsBoughtOnItsOwnPriceLabel()
	{
		GameObject buy = new GameObject("buylibao");
		GuiText price = Label(buy, "Price");
		buy.AddComponent<taozhuangzhekou>();
		PlayerPrefs.SetInt("zhekoubuyed", 1);
		EngineHost.Run(2, 0.1f);

		Assert.Equal(8095, price.TextID);
		Assert.Null(buy.GetComponent<taozhuangzhekou>());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void WonDailyChallengeGrantsTheNextPhotoRewardOnce()
	{
		WanChengRenWu.time = 1;
		PlayerPrefs.SetInt("tiaozhanjl", 8);
		GameObject root = new GameObject("Gui");
		GameObject result = Child(Child(root, "Screen_GameMode"), "tiaozhan");
		result.SetActive(false);
		Label(result, "Label");
		GuiText reward = Label(result, "Label1");
		GameObject challenge = Child(Child(root, "Screen_Hub"), "Challenge");
		Label(Child(challenge, "jishi"), "Label");
		GameObject retry = Child(challenge, "tiaozhan");
		Label(retry, "Label");
		Label(retry, "Label1");
		WanChengRenWu script = challenge.AddComponent<WanChengRenWu>();
		script.text1 = new GameObject("Progress").AddComponent<GuiText>();
		EngineHost.Run(3, 0.1f);
		Assert.False(result.activeSelf);

		script.text1.Text = "100";
		EngineHost.Run(3, 0.1f);

		Assert.True(result.activeSelf);
		Assert.Equal("奖励:黑细线边框", reward.Text);
		Assert.Equal(9, PlayerPrefs.GetInt("tiaozhanjl"));
		Assert.Equal(4, PlayerPrefs.GetInt("meirirenwu"));
		Assert.Equal(0, WanChengRenWu.time);
	}
}
