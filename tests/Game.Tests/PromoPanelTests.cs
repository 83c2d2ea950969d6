using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// The promo scripts of the hub that run on the engine alone: tapping a panel's 3D button, the hub's click gate,
/// the tutorial hints and the game's own coroutine runner.
/// </summary>
public class PromoPanelTests
{
	public PromoPanelTests()
	{
		EngineHost.Reset();
	}

	static Camera MainCamera()
	{
		GameObject go = new GameObject("Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		return go.AddComponent<Camera>();
	}

	static void Tap(Vector3 screenPoint)
	{
		EngineHost.MouseDown(screenPoint);
		EngineHost.Step(0.1f);
		EngineHost.MouseUp(screenPoint);
		EngineHost.Step(0.1f);
	}

	[Fact]
	public void TappingTheCloseButtonHidesItsPanel()
	{
		Camera camera = MainCamera();
		GameObject root = new GameObject("UI");
		GameObject panel = new GameObject("vip");
		panel.transform.parent = root.transform;
		GameObject frame = new GameObject("Entries");
		frame.transform.parent = root.transform;
		GameObject close = new GameObject("Close");
		close.transform.parent = frame.transform;
		close.AddComponent<BoxCollider>().size = Vector3.one;
		close.AddComponent<vip>();
		EngineHost.Step(0.1f);

		Tap(camera.WorldToScreenPoint(new Vector3(3f, 0f, 0f)));
		Assert.True(panel.activeSelf);

		Tap(camera.WorldToScreenPoint(close.transform.position));
		Assert.False(panel.activeSelf);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void HubTakesClicksOnlyWhileEveryPromoPanelIsHidden()
	{
		GameObject hub = new GameObject("Hub");
		BoxCollider hubCollider = hub.AddComponent<BoxCollider>();
		youarevip gate = new GameObject("Gate").AddComponent<youarevip>();
		GameObject[] panels = new GameObject[14];
		for (int i = 0; i < panels.Length; i++)
		{
			panels[i] = new GameObject("Panel" + i);
			panels[i].SetActive(false);
		}
		gate.bargain_DaVinci01 = panels[0];
		gate.bargain_Engines01 = panels[1];
		gate.bargain_Kids01 = panels[2];
		gate.bargain_Prehistoric01 = panels[3];
		gate.bargain_BornToRide = panels[4];
		gate.bargain_Guns01 = panels[5];
		gate.bargain_DaVinci02 = panels[6];
		gate.bargain_DaVinci03 = panels[7];
		gate.Qiandao = panels[8];
		gate.VIPQD = panels[9];
		gate.QDTX = panels[10];
		gate.ONEBUY = panels[11];
		gate.libao = panels[12];
		gate.huawei = panels[13];
		gate.hhub = hub;

		EngineHost.Step(0.1f);
		Assert.True(hubCollider.enabled);

		panels[13].SetActive(true);
		EngineHost.Step(0.1f);
		Assert.False(hubCollider.enabled);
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
