/*
 * Tracks which step of a fixed tutorial sequence the player has reached, as a persistent
 * singleton. It tells listeners through two delegates when a hint should show or hide and when the
 * step advances. Progress is loaded from GameSave on awake and saved as the enum name. Advance
 * either steps at once or runs a coroutine: it plays a sound, asks listeners to hide the hint,
 * waits for OnTutorialHintDone, then increments and notifies. E_CameraAlignExtension cycles camera
 * alignments, optionally including Custom and Predefined.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public static class E_CameraAlignExtension
{
	public static E_CameraAlign Previous(this E_CameraAlign align, bool allowCustom = false, bool allowPredefined = false)
	{
		// Custom steps back to Predefined when that is allowed, otherwise to Bottom.
		if (align == E_CameraAlign.Custom)
		{
			return allowPredefined ? E_CameraAlign.Predefined : E_CameraAlign.Bottom;
		}

		if (align == E_CameraAlign.Left)
		{
			// Left wraps back to Custom if allowed, else to Predefined if allowed, else to Bottom;
			// all other values step back by one in enum order.
			return allowCustom ? E_CameraAlign.Custom : (allowPredefined ? E_CameraAlign.Predefined : E_CameraAlign.Bottom);
		}

		return align - 1;
	}

	public static E_CameraAlign Next(this E_CameraAlign align, bool allowCustom = false, bool allowPredefined = false)
	{
		if (align == E_CameraAlign.Predefined)
		{
			return allowCustom ? E_CameraAlign.Custom : E_CameraAlign.Left;
		}

		if (align == E_CameraAlign.Bottom)
		{
			// Bottom moves forward to Predefined, then Custom, then Left, skipping any that are
			// not allowed; Predefined goes on to Custom or Left.
			return allowPredefined ? E_CameraAlign.Predefined : (allowCustom ? E_CameraAlign.Custom : E_CameraAlign.Left);
		}

		return align + 1;
	}

	public static int ToTextID(this E_CameraAlign align)
	{
		// The text ID is the enum's integer value, so reordering E_CameraAlign changes the IDs.
		return (int)align;
	}
};

public sealed class Tutorial : SingletonMonoBehaviourPersistent<Tutorial>
{
	/// <summary>
	/// The steps in order. The names given a step's value are other names of that step, which menus
	/// compare by order: the part inventory, the game-mode buttons and the screens' close buttons.
	/// </summary>
	public enum E_Progress
	{
		Start,
		OpenBox,
		StartAssembly,
		OpenManual,
		/// <summary>
		/// An alias has the same number as its step, so ShowWristWatch == OpenManual == 3 and End
		/// is 23.
		/// </summary>
		ShowWristWatch = OpenManual,
		DragPart,
		Orbit,
		ShowBisturi = Orbit,
		Zoom,
		Pan,
		ResetZoom,
		SlideInventory,
		ConnectFirstPart,
		WaitForLowerSkinRemove = ConnectFirstPart,
		TurnThePage,
		AssembleWholeModel,
		AssembleModel = AssembleWholeModel,
		Controls = AssembleWholeModel,
		PaintShop,
		AssembleRest = PaintShop,
		GoToWorld = PaintShop,
		PaintFirstPart,
		AfterPainted,
		DontHoldHorizontal2 = AfterPainted,
		PaintShopExplanation = AfterPainted,
		StickerShop,
		DragSticker,
		PopupPlaceStickerOnBoard = DragSticker,
		ApplySticker,
		AfterStickered,
		StickeringCompleted = AfterStickered,
		StickerShopExplanation = AfterStickered,
		PhotoStudio,
		InPhotoStudio,
		PhotoStudioExplanation = InPhotoStudio,
		ChangeBackground = InPhotoStudio,
		MainMenu,
		Camera = MainMenu,
		End
	};

	public delegate void ShowTutorialDelegate(bool show, TutorialHint.E_ShowType showType);
	public delegate void AdvanceTutorialDelegate(E_Progress progress, bool stepCompleted, bool advanceImmediately);

	[SerializeField] private string Start_PackageName = "DodgeViper_prefab";
	[SerializeField] private float Orbit_Angle = 30f;
	[SerializeField] private float Zoom_Distance = 0.8f;
	[SerializeField] private float Pan_Distance = 0.3f;
	[SerializeField] private AudioClip StepCompletedSound;

	private const string STEP_COMPLETED_SOUND_NAME = "Tutorial/s_TUT_obj_fulfilled_01";

	public ShowTutorialDelegate ShowTutorial;
	public AdvanceTutorialDelegate AdvanceTutorial;

	private bool m_HintDone;
	private bool m_HintShown;
	private bool m_Advancing;

	public E_Progress progress
	{
		get; private set;
	}

	public bool finished
	{
		get { return progress >= E_Progress.End; }
	}

	public bool inProgress
	{
		get
		{
			// In a game scene the tutorial counts only while the start package is the active
			// model; any hub scene counts.
			bool inGame = Game.Instance != null && Game.Instance.Model != null && Game.Instance.Model.AssetBundleInfo.PackageName == Start_PackageName;
			bool inHub = Hub.Instance != null;
			
			return !finished && (inGame || inHub);
		}
	}

	public bool hintShown
	{
		get { return m_HintShown; }
	}

	public bool advancing
	{
		get { return m_Advancing; }
	}

	public string startModel
	{
		get
		{
			return Start_PackageName;
		}
	}

	public int saveSlot
	{
		get
		{
			// A fixed slot that Restore uses with the start package to delete the tutorial's saved
			// model.
			return -100;
		}
	}

	public float orbitAngle
	{
		get { return Orbit_Angle; }
	}

	public float zoomDist
	{
		get { return Zoom_Distance; }
	}

	public float panDist
	{
		get { return Pan_Distance; }
	}

	protected override void BaseAwake() {
		if (StepCompletedSound == null)
		{
			StepCompletedSound = Resources.Load<AudioClip>(STEP_COMPLETED_SOUND_NAME);
		}

		LoadProgress();
	}

	protected override void BaseDestroy() {
		SaveProgress();
	}

	public void Advance(bool stepCompleted = true, bool advanceImmediately = false, bool saveProgress = true)
	{
		// The immediate path skips the sound, the hint handshake and the m_Advancing guard.
		if (advanceImmediately) {
			if (progress < E_Progress.End)
			{
				progress++;
			}
			
			if (saveProgress)
			{
				SaveProgress();
			}
			
			if (AdvanceTutorial != null)
			{
				AdvanceTutorial(progress, stepCompleted, advanceImmediately);
			}
		} else {
			StartCoroutine(_Advance(stepCompleted, advanceImmediately));
		}
	}

	public void OnTutorialHintDone()
	{
		m_HintDone = true;
		m_HintShown = false;
	}

	public void OnTutorialHintShown()
	{
		m_HintShown = true;
	}

	public void Skip() {
		// Each step still notifies AdvanceTutorial listeners, but progress is saved once at the
		// end instead of per step.
		while(Tutorial.Instance.progress < E_Progress.End) {
			Advance(true, true, false);
		}

		SaveProgress();
	}

	public void Restore(E_Progress prog = E_Progress.Start)
	{
		progress = prog;
		
		SaveProgress();

		// Going back to Start also deletes the saved start model and clears the shop bubble flag.
		if(progress == E_Progress.Start)
		{
			GameSave.DeleteModel(Start_PackageName, saveSlot);
			GameSave.ShopBubbleShown = false;
		}
	}

	public void Show(bool show, TutorialHint.E_ShowType showType)
	{
		if (ShowTutorial != null)
		{
			ShowTutorial(show, showType);
		}
	}

	private void SaveProgress()
	{
		// Any alias name parses back to the same value, so it does not matter which name ToString
		// picks for a shared value.
		GameSave.TutorialProgress = progress.ToString();
	}
	
	private void LoadProgress()
	{
		string s = GameSave.TutorialProgress;
		try {
			progress = (E_Progress)System.Enum.Parse(typeof(E_Progress), s);
		} catch {
			// A missing or unparsable saved string starts the tutorial over.
			progress = E_Progress.Start;
		}
	}
	
	private IEnumerator _Advance(bool stepCompleted = true, bool advanceImmediately = false)
	{
		// A call made while a coroutine is running is dropped, so rapid calls advance only one
		// step.
		if(m_Advancing)
		{
			yield break;
		}
		
		E_Progress newProgress = progress >= E_Progress.End ? E_Progress.End : progress + 1;
		string featureUnlocked = newProgress.ToString();
		int timeSinceBuildStarted = !Game.Instance || !Game.Instance.Model ? -1 : Game.Instance.Model.TimeSinceBuildStarted;

		m_Advancing = true;

		if (stepCompleted && !advanceImmediately && StepCompletedSound != null && Player.Instance != null) {
			Player.Instance.PlayUniqueSound(StepCompletedSound);
		}

		m_HintDone = false;
		m_HintShown = false;

		// This is the only way I found to prevent swipe detection on a single touch
		// while the hint isn't visible yet because of the hint transition timer in Update()
		WaitForEndOfFrame waitOneFrame = new WaitForEndOfFrame();
		
		yield return waitOneFrame;
		
		// A completed step shows a cross; a step that is not completed asks for a tap and a cross.
		Show(false, advanceImmediately ? TutorialHint.E_ShowType.Minimize : (stepCompleted ? TutorialHint.E_ShowType.Cross : TutorialHint.E_ShowType.TapAndCross));
		
		// The step does not advance, and m_Advancing stays set, until a listener calls
		// OnTutorialHintDone.
		while(!m_HintDone) {
			yield return waitOneFrame;
		}

		yield return new WaitForSeconds(0.3f);

		// Progress is capped at End, so advancing past the last step only saves and notifies
		// again.
		if(progress < E_Progress.End) {
			progress++;
		}
		SaveProgress();

		if (AdvanceTutorial != null)
		{
			AdvanceTutorial(progress, stepCompleted, advanceImmediately);
		}

		m_Advancing = false;
	}
}
