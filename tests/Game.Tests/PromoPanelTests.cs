using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The promo scripts of the hub: its panels as the start builds them, opened from the hub menu and tapped through
/// their colliders (purchases and the share callback go through the SDK stand-ins); the tutorial hints and the game's
/// own coroutine runner.
/// </summary>
public class PromoPanelTests : IDisposable
{
	public PromoPanelTests()
	{
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "PromoPanelTests", Guid.NewGuid().ToString("N"));
		test.lunhuan = 1;
	}

	/// <summary>
	/// The paying store that a test plays stays with that test.
	/// </summary>
	public void Dispose()
	{
		Plugin_Miririo.PaidAnswer = null;
	}

	/// <summary>
	/// The start at its hub menu, the tutorial done.
	/// </summary>
	static void Hub()
	{
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		Scenes.Register(TestScenes.ServerFolder());
		Application.LoadLevel("hub");
		EngineHost.Run(100);
	}

	static void Tap(string path)
	{
		Assert.True(Scenes.Tap(path));
		EngineHost.Run(10);
	}

	static bool Shown(string path)
	{
		return GameObject.Find(path) != null;
	}

	/// <summary>
	/// The native SDK calls the purchase and share callbacks of the scene's DuiHuanMa by name, as here.
	/// </summary>
	static void NativeCallback(string method, params object[] args)
	{
		typeof(DuiHuanMa).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameObject.Find("DuiHuanMa").GetComponent<DuiHuanMa>(), args);
	}

	[Fact]
	public void PanelsRefuseWhatIsNotPaidAndGiveTheBoxBackOnceClosed()
	{
		Hub();
		Tap("Screen_Hub/button_vip");
		Assert.StartsWith("VIP特权倒计时:6天23时", GameObject.Find("Promo/VIPQD/Label1").GetComponent<GuiText>().Text);
		Tap("Hub/BoxDummy/Box");
		Assert.Equal("hub", Application.loadedLevelName);

		// a claim without VIP offers the VIP pack instead; the timed gift pack and today's bundle are not paid
		Tap("Promo/VIPQD/Button");
		Assert.False(Shown("Promo/VIPQD"));
		Tap("Promo/QDTX/Close");
		Tap("Screen_Hub/button_bigLibao");
		Tap("Promo/TimeLibao/Buy");
		Tap("Promo/TimeLibao/Close");
		Tap("Screen_Hub/button_taozhuangzhekou");
		Tap("Promo/bargain_DaVinci01/buylibao");
		Tap("Promo/bargain_DaVinci01/Close");
		Assert.Equal(0, PlayerPrefs.GetInt("DinoTriceratops") + PlayerPrefs.GetInt("Fokker") + PlayerPrefs.GetInt("bargain_DaVinci01") + PlayerPrefs.GetInt("PaddleBoat"));

		Tap("Hub/BoxDummy/Box");
		EngineHost.Run(100);
		Assert.Equal("dlc", Application.loadedLevelName);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void StartupGiftPushLeadsToTheSignInPanelOncePerSession()
	{
		CloudLogin.Instance.isStart = true;
		PlayerPrefs.SetInt("ChaoZhiGift", 1);
		Hub();
		Tap("Screen_Hub/button_Libao");
		Tap("Promo/libao/Close");
		Assert.False(Shown("Promo/libao"));
		Assert.True(Shown("Promo/Qiandao"));

		Tap("Promo/Qiandao/Close");
		Tap("Screen_Hub/button_Libao");
		Tap("Promo/libao/Close");
		Assert.False(Shown("Promo/libao"));
		Assert.False(Shown("Promo/Qiandao"));
	}

	/// <summary>
	/// Seconds within the month, the clock that viptime keeps its start in.
	/// </summary>
	static int MonthSeconds()
	{
		DateTime now = DateTime.Now;
		return now.Day * 86400 + now.Hour * 3600 + now.Minute * 60 + now.Second;
	}

	[Fact]
	public void VipWindowCountsDownAndClosesAfterSevenDays()
	{
		Hub();
		Tap("Screen_Hub/button_vip");
		GuiText label = GameObject.Find("Promo/VIPQD/Label1").GetComponent<GuiText>();
		Assert.Equal("VIP特权倒计时:6天23时59分", label.Text);
		EngineHost.Run(60, 1f);
		Assert.Equal("VIP特权倒计时:6天23时58分", label.Text);
		Assert.Equal(0, PlayerPrefs.GetInt("vipbegintime"));

		// the next launch comes seven days after the first
		PlayerPrefs.SetInt("vipbijiaotime1", MonthSeconds() - 604800);
		Application.LoadLevel("hub");
		EngineHost.Run(100);
		Assert.Equal(1, PlayerPrefs.GetInt("vipbegintime"));
		Assert.Equal(1, PlayerPrefs.GetInt("viptimeout"));

		// the gift pack bought after the window no longer makes the player a VIP
		NativeCallback("DuihuanMa", "gamegift");
		Assert.Equal(1, PlayerPrefs.GetInt("Fokker"));
		Assert.Equal(0, PlayerPrefs.GetInt("youarevip"));
	}

	[Fact]
	public void VipSignInGrantsOneModelADayAndNotTwiceADay()
	{
		PlayerPrefs.SetInt("youarevip", 1);
		Hub();
		Tap("Screen_Hub/button_vip");

		Tap("Promo/VIPQD/Button");
		Assert.Equal(1, PlayerPrefs.GetInt("DinoTriceratops"));
		Tap("Promo/VIPQD/Button");
		Assert.Equal(0, PlayerPrefs.GetInt("Drill"));
		Assert.Equal(1, PlayerPrefs.GetInt("VIPQD"));

		// the next day
		PlayerPrefs.SetInt("VIPQDDAY", DateTime.Now.Day % 28 + 1);
		Tap("Promo/VIPQD/Button");
		Assert.Equal(1, PlayerPrefs.GetInt("Drill"));
		Assert.Equal(2, PlayerPrefs.GetInt("VIPQD"));
	}

	[Fact]
	public void VipSignInAfterTheEighthDayKeepsTheLastIcon()
	{
		PlayerPrefs.SetInt("youarevip", 1);
		PlayerPrefs.SetInt("VIPQD", 8);
		PlayerPrefs.SetInt("VIPQDDAY", DateTime.Now.Day % 28 + 1);
		Hub();
		Tap("Screen_Hub/button_vip");

		Assert.True(Shown("Promo/VIPQD/Icon8/select8"));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void BundlePaidForGrantsItsModels()
	{
		Hub();
		// the test plays a store that takes the money and answers with the paid message
		Plugin_Miririo.PaidAnswer = id => NativeCallback("DuihuanMa", id);
		Tap("Screen_Hub/button_taozhuangzhekou");
		Tap("Promo/bargain_DaVinci01/buylibao");

		Assert.Equal(1, PlayerPrefs.GetInt("bargain_DaVinci01"));
		Assert.Equal(1, PlayerPrefs.GetInt("PaddleBoat"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stirling"));
	}

	[Fact]
	public void TodaysBundleShowsAsBoughtOnceItsModelsAreOwned()
	{
		// The bundles before today's one are owned: today's is BornToRide.
		PlayerPrefs.SetInt("bargain_DaVinci01", 1);
		PlayerPrefs.SetInt("bargain_Engines01", 1);
		PlayerPrefs.SetInt("bargain_Kids01", 1);
		PlayerPrefs.SetInt("bargain_Prehistoric01", 1);
		Hub();
		Assert.Equal("bargain_BornToRide", test.taozhuangzhekou());
		Tap("Screen_Hub/button_taozhuangzhekou");
		GameObject buy = GameObject.Find("Promo/bargain_BornToRide/buylibao");
		GuiText price = buy.transform.Find("Price").GetComponent<GuiText>();
		Assert.NotEqual(8095, price.TextID);

		PlayerPrefs.SetInt("Chopper", 1);
		PlayerPrefs.SetInt("Chopper2", 1);
		EngineHost.Run(2, 0.1f);
		Assert.Equal(8095, price.TextID);
		Assert.Null(buy.GetComponent<taozhuangzhekou>());
	}

	[Fact]
	public void ShareRewardNoteFollowsTheShareCounter()
	{
		Hub();
		GuiText note = GameObject.Find("Screen_Hub/button_FBPage/About1/Label").GetComponent<GuiText>();
		Assert.Equal(0, note.TextID);
		for (int i = 0; i < 5; i++)
		{
			NativeCallback("ShareJiangLi");
		}
		Assert.Equal(1, PlayerPrefs.GetInt("DinoTriceratops"));

		// the hub's next visit tells of the reward once, and the one after has the note gone
		Application.LoadLevel("hub");
		EngineHost.Run(100);
		Assert.Equal(8089, GameObject.Find("Screen_Hub/button_FBPage/About1/Label").GetComponent<GuiText>().TextID);
		Application.LoadLevel("hub");
		EngineHost.Run(100);
		Assert.False(Shown("Screen_Hub/button_FBPage/About1"));
	}

	[Fact]
	public void TutorialHintsHideOnceTheTutorialWasSeen()
	{
		new GameObject("Tutorial").AddComponent<tutorial>();
		EngineHost.Step(0.1f);

		GameObject hint = new GameObject("Hint");
		hint.AddComponent<twomxiaoshi>();
		EngineHost.Step(0.1f);

		Assert.Equal(1, PlayerPrefs.GetInt("monzoTutorial"));
		Assert.False(hint.activeSelf);
	}

	static IEnumerator CountFrames(int[] counter, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			counter[0]++;
			yield return null;
		}
	}

	[Fact]
	public void CoroutinesRunWithoutAnOwnerAndStopOnLevelLoadUnlessKept()
	{
		EngineHost.RegisterScene("empty", () => { });
		int[] dropped = new int[1];
		int[] kept = new int[1];
		Coroutine droppedRoutine = Coroutines.Start(CountFrames(dropped, 100));
		Coroutine keptRoutine = Coroutines.Start(CountFrames(kept, 100), true);
		EngineHost.Run(3);
		Assert.True(Coroutines.IsBusy(droppedRoutine));

		Application.LoadLevel("empty");
		EngineHost.Run(3);

		Assert.False(Coroutines.IsBusy(droppedRoutine));
		Assert.True(Coroutines.IsBusy(keptRoutine));
		Assert.True(kept[0] > dropped[0]);
	}
}
