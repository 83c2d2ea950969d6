/*
 * Tests of the GUI layer, run frame by frame through EngineHost. Each test builds a frontend with
 * views and widgets under it, steps the engine once, pushes views, and then scripts touches or
 * keys and checks what each frame left behind. Touch, Tap and Key queue input on EngineHost and
 * then advance by 1/60 s, so the asserts right after them see the state after that input. Behind
 * counts the touches the GUI lets through. TestFrontend records pops and can veto hiding or
 * popping by view name. ScreenView logs its lifecycle calls so whole call orders can be compared.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The GUI framework as a scene holds it: a frontend whose child GameObjects "Screen_X"/"Popup_X" carry the
/// views, driven through the engine's frame loop, with touches and keys scripted on the engine and read by the
/// input manager, which hands them to the frontend before the other controllers.
/// </summary>
public class GuiTests
{
	/// <summary>
	/// xUnit creates a new instance for every test, so the engine is reset before each one.
	/// </summary>
	public GuiTests()
	{
		EngineHost.Reset();
		// Creates the input manager (and its drivers) for this test.
		InputManager.Enabled = true;
	}

	/// <summary>
	/// Stands where the camera is in the input order, last, keeping every touch that reaches it.
	/// </summary>
	sealed class Behind : InputController
	{
		/// <summary>
		/// Touch events in the order they arrived; the tests read its count to see how many touches
		/// got past the GUI.
		/// </summary>
		public readonly List<TouchEvent> Touches = new List<TouchEvent>();

		/// <summary>
		/// Constructing one registers it, so a test only has to create one; the test constructor
		/// has already enabled the InputManager by then.
		/// </summary>
		public Behind()
			: base()
		{
			Priority = 30;
			InputManager.Register(this);
			CaptureInput = true;
		}

		protected override void OnActivate()
		{
		}

		protected override void OnDeactivate()
		{
		}

		/// <summary>
		/// Records every touch; other kinds of event, such as keys, are not recorded but get the
		/// same return value.
		/// </summary>
		protected override bool OnProcess(ref IInputEvent evt)
		{
			if (evt.Kind == E_EventKind.Touch)
			{
				Touches.Add((TouchEvent)evt);
			}

			return true;
		}
	}

	sealed class TestFrontend : GuiFrontend
	{
		/// <summary>
		/// Both names are null unless a test sets them, and then no view is vetoed, since no view
		/// name equals null.
		/// </summary>
		public string Persistent;
		public string Overlay;
		public readonly List<string> Popped = new List<string>();

		/// <summary>
		/// Hiding is refused only for the view whose name matches Overlay.
		/// </summary>
		protected override bool OnAllowHideView(GuiView view)
		{
			return view.name != Overlay;
		}

		/// <summary>
		/// Popping is refused only for the view whose name matches Persistent, unless the pop is
		/// forced (see PopAllViews(true) below).
		/// </summary>
		protected override bool OnAllowPopView(GuiView view)
		{
			return view.name != Persistent;
		}

		protected override void OnViewPopped(GuiView view)
		{
			// The entry is "popped>top", with "-" when no view is left. The test expects
			// "Popup_Toast>Screen_Shop", so TopView already names the view below when this
			// callback runs.
			Popped.Add(view.name + ">" + (TopView != null ? TopView.name : "-"));
		}
	}

	class ScreenView : GuiView
	{
		/// <summary>
		/// The tests compare the whole list, so both the order and the number of calls matter.
		/// </summary>
		public readonly List<string> Calls = new List<string>();

		protected override void OnOpen() { Calls.Add("Open"); }
		protected override void OnVisible() { Calls.Add("Visible"); }
		protected override void OnActivated() { Calls.Add("Activated"); }
		protected override void OnDeactivated() { Calls.Add("Deactivated"); }
		protected override void OnHidden() { Calls.Add("Hidden"); }
		protected override void OnClosed() { Calls.Add("Closed"); }
	}

	sealed class FullScreenView : ScreenView
	{
		public FullScreenView()
		{
			// The tests rely on this setting: an opaque view hides the views under it, unless the
			// frontend vetoes the hiding.
			InputOpacity = E_InputOpacity.Opaque;
		}
	}

	/// <summary>
	/// Adds nothing to its base; the drag test uses the type to pick the list's renderers out with
	/// GetChildren.
	/// </summary>
	sealed class DraggableRenderer : GuiListDraggableItemRenderer
	{
	}

	/// <summary>
	/// Texts in English and German, the German ones marked.
	/// </summary>
	sealed class Texts : ITextDatabaseDataProvider
	{
		/// <summary>
		/// Returns the single record 1303 for any language. Only German changes it, adding " (de)",
		/// and the platform and preload arguments are ignored.
		/// </summary>
		public bool GetRecords(RuntimePlatform platform, GameLanguage language, bool preloadDefaultLanguage, out TextDatabase.Record[] records)
		{
			string suffix = language == GameLanguage.German ? " (de)" : string.Empty;

			records = new[] { new TextDatabase.Record { Index = 1303, Text = "Clear" + suffix } };
			return true;
		}

		public void Invalidate()
		{
		}
	}

	sealed class Provider : IGuiListDataProvider
	{
		public readonly List<int> Asked = new List<int>();

		/// <summary>
		/// Ten items against a 300-point list of 100-point renderers, so only some of them are
		/// visible at once and scrolling brings more in.
		/// </summary>
		public int ItemsCount
		{
			get { return 10; }
		}

		/// <summary>
		/// Records which indices were requested, so a test can tell which items the list filled in.
		/// </summary>
		public void UpdateRenderer(int index, GuiBehaviour renderer)
		{
			Asked.Add(index);
			((GuiListItemRenderer)renderer).Text = "Item " + index;
		}
	}

	/// <summary>
	/// The views are then added as children of this "Gui" object, named by the "Screen_"/"Popup_"
	/// prefix.
	/// </summary>
	static TestFrontend Frontend()
	{
		return new GameObject("Gui").AddComponent<TestFrontend>();
	}

	/// <summary>
	/// One frame with finger 0 in the given phase at a canvas point (canvas points run down from the top of
	/// the screen, touches up from the bottom); no phase lifts every finger.
	/// </summary>
	static void Touch(TouchPhase? phase, float x = 0f, float y = 0f)
	{
		if (phase.HasValue)
		{
			// Flips y from canvas to screen space. With a screen 720 high, the canvas point (150,
			// 120) becomes the touch (150, 600). The tap count is always 1.
			EngineHost.Touches(new Touch { fingerId = 0, phase = phase.Value, position = new Vector2(x, Screen.height - y), tapCount = 1 });
		}
		else
		{
			EngineHost.Touches();
		}

		// Exactly one 1/60 s frame per call, so each phase of a gesture gets a frame of its own.
		EngineHost.Step(1f / 60f);
	}

	/// <summary>
	/// Three frames: the finger goes down, then comes up at the same point, then a frame with no
	/// touches clears it.
	/// </summary>
	static void Tap(float x, float y)
	{
		Touch(TouchPhase.Began, x, y);
		Touch(TouchPhase.Ended, x, y);
		Touch(null);
	}

	/// <summary>
	/// One frame per key change, so a test can check the state between key down and key up.
	/// </summary>
	static void Key(KeyCode key, bool down)
	{
		if (down)
		{
			EngineHost.KeyDown(key);
		}
		else
		{
			EngineHost.KeyUp(key);
		}

		EngineHost.Step(1f / 60f);
	}

	[Fact]
	public void ViewsArePushedByNameAndByTypeAndTheBackKeyPopsTheTop()
	{
		TestFrontend frontend = Frontend();
		ScreenView hub = Gui<ScreenView>(frontend.gameObject, "Screen_Hub", new Rect(0f, 0f, 1280f, 720f));
		FullScreenView shop = Gui<FullScreenView>(frontend.gameObject, "Screen_Shop", new Rect(0f, 0f, 1280f, 720f));
		// Every test steps once after building its scene and before pushing the first view.
		EngineHost.Step(0.1f);

		// A view that has not been pushed is not shown.
		Assert.False(hub.IsVisible);
		Assert.Same(hub, frontend.PushView("Screen_Hub"));
		// A pushed view is opened at once, and shown and then activated late in the frame.
		Assert.Equal(new[] { "Open" }, hub.Calls);
		EngineHost.Step(0.1f);
		// Finds the view by its component type instead of its name.
		Assert.Same(shop, frontend.PushView<FullScreenView>());
		EngineHost.Step(0.1f);

		Assert.Same(shop, frontend.TopView);
		Assert.True(shop.IsActive);
		Assert.False(hub.IsActive);
		// The opaque shop hides the hub below it.
		Assert.False(hub.IsVisible);
		// When the shop covers the hub, the hub is deactivated first and then hidden.
		Assert.Equal(new[] { "Open", "Visible", "Activated", "Deactivated", "Hidden" }, hub.Calls);

		Key(KeyCode.Escape, true);
		// Pressing Escape alone does not pop the view; the pop happens when the key is released.
		Assert.Same(shop, frontend.TopView);
		Key(KeyCode.Escape, false);

		Assert.Same(hub, frontend.TopView);
		Assert.True(hub.IsVisible && hub.IsActive);
		Assert.False(shop.IsVisible);
		// The popped shop is hidden before it is closed.
		Assert.Equal(new[] { "Open", "Visible", "Activated", "Deactivated", "Hidden", "Closed" }, shop.Calls);
		// The hub, uncovered, is shown again before it is activated.
		Assert.Equal(new[] { "Open", "Visible", "Activated", "Deactivated", "Hidden", "Visible", "Activated" }, hub.Calls);
		// Expects the engine host to have counted no error during the whole sequence.
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AButtonIsReleasedByATouchThatBeginsAndEndsOnIt()
	{
		TestFrontend frontend = Frontend();
		ScreenView view = Gui<ScreenView>(frontend.gameObject, "Screen_Hub", new Rect(0f, 0f, 1280f, 720f));
		// The button covers canvas x 100–300 and y 100–180, so (150, 120) and (160, 130) fall
		// inside it and (600, 400) falls outside.
		GuiButton button = Gui<GuiButton>(view.gameObject, "button_Store", new Rect(100f, 100f, 200f, 80f));
		int released = 0;
		Behind camera = new Behind();
		EngineHost.Step(0.1f);
		frontend.PushView(view);
		EngineHost.Step(0.1f);
		// Subscribed only after the view is active, so the count reflects only the touches below.
		button.Released += (GuiButton b) => ++released;

		Touch(TouchPhase.Began, 150f, 120f);
		Assert.True(button.IsPressed);
		// The touch ends at a point different from where it began but still inside the button, and
		// this still counts as a release.
		Touch(TouchPhase.Ended, 160f, 130f);
		Touch(null);
		Assert.Equal(1, released);
		// The GUI kept the touch from the controllers after it.
		Assert.Empty(camera.Touches);

		// Ending outside the button, or beginning outside it, releases nothing.
		Touch(TouchPhase.Began, 150f, 120f);
		Touch(TouchPhase.Moved, 600f, 400f);
		// Sliding off the button clears its pressed state while the finger is still down.
		Assert.False(button.IsPressed);
		Touch(TouchPhase.Ended, 600f, 400f);
		Touch(null);
		Tap(600f, 400f);
		Assert.Equal(1, released);
		// The camera's count goes from 0 to 2 here, and the disabled tap below raises it to 4, two
		// more for a tap the GUI does not take.
		Assert.Equal(2, camera.Touches.Count);

		// A disabled button takes no touch.
		button.IsEnabled = false;
		Tap(150f, 120f);
		Assert.Equal(1, released);
		Assert.Equal(4, camera.Touches.Count);
	}

	[Fact]
	public void AListAsksItsProviderForEachVisibleItemAndSelectsATappedOne()
	{
		TestFrontend frontend = Frontend();
		ScreenView view = Gui<ScreenView>(frontend.gameObject, "Screen_Shop", new Rect(0f, 0f, 1280f, 720f));
		// The list spans canvas x 0–300 and y 600–700, and its template is 100 wide, so items 0, 1
		// and 2 fill it.
		GuiScrollingList list = Gui<GuiScrollingList>(view.gameObject, "scroller_Paints", new Rect(0f, 600f, 300f, 100f));
		GuiListItemRenderer template = Gui<GuiListItemRenderer>(list.gameObject, "Item", new Rect(0f, 0f, 100f, 100f));
		Gui<GuiText>(template.gameObject, GuiButton.LABEL, new Rect(0f, 0f, 100f, 20f));
		Provider provider = new Provider();
		List<int> changes = new List<int>();
		EngineHost.Step(0.1f);
		// The provider is set before the push, but it is asked for items only once the pushed view
		// has had a frame.
		list.DataProvider = provider;
		list.ItemChanged += (GuiWidget widget, int previous, int current) => changes.Add(current);
		frontend.PushView(view);
		EngineHost.Step(0.1f);

		Assert.Equal(new[] { 0, 1, 2 }, provider.Asked);
		Assert.Equal(0, list.FirstVisible);
		Assert.Equal(2, list.LastVisible);

		// x 150 falls in the second 100-point slot (100–200), so item 1 is selected.
		Tap(150f, 650f);
		Assert.Equal(1, list.Selection);
		Assert.Equal(new[] { 1 }, changes);

		// Dragging left by one item and a half scrolls the next items in, and they are asked for.
		provider.Asked.Clear();
		Touch(TouchPhase.Began, 250f, 650f);
		// The finger moves from x 250 to 200 and then to 100: 150 points to the left, one item and
		// a half.
		Touch(TouchPhase.Moved, 200f, 650f);
		Touch(TouchPhase.Moved, 100f, 650f);
		Assert.True(list.IsDragging);
		// Called while the finger is still down; after release the position is expected to be
		// exactly the 150 points dragged.
		list.StopScrolling();
		Touch(TouchPhase.Ended, 100f, 650f);
		Touch(null);
		Assert.Equal(150f, list.ScrollPosition);
		// The window now spans 150–450, so items 1 (100–200) through 4 (400–500) are visible, and
		// the selection stays on 1.
		Assert.Equal(1, list.FirstVisible);
		Assert.Equal(4, list.LastVisible);
		Assert.Contains(3, provider.Asked);
		Assert.Contains(4, provider.Asked);
		Assert.Equal(1, list.Selection);
	}

	[Fact]
	public void AYesNoPopupTellsItsAnswerOnceAndCloses()
	{
		TestFrontend frontend = Frontend();
		ScreenView hub = Gui<ScreenView>(frontend.gameObject, "Screen_Hub", new Rect(0f, 0f, 1280f, 720f));
		// The popup's top-left corner is at (340, 160). Its Yes button, at (50, 300) inside it,
		// therefore spans screen x 390–590 and y 460–540, and its No button spans x 690–890.
		GuiViewPopupYesNo popup = Gui<GuiViewPopupYesNo>(frontend.gameObject, "Popup_YesNo", new Rect(340f, 160f, 600f, 400f));
		Gui<GuiText>(popup.gameObject, GuiViewPopupBase.CAPTION, new Rect(0f, 0f, 600f, 60f));
		Gui<GuiButton>(popup.gameObject, GuiViewPopupYesNo.YES_BUTTON, new Rect(50f, 300f, 200f, 80f));
		Gui<GuiButton>(popup.gameObject, GuiViewPopupYesNo.NO_BUTTON, new Rect(350f, 300f, 200f, 80f));
		List<bool> answers = new List<bool>();
		Behind camera = new Behind();
		EngineHost.Step(0.1f);
		frontend.PushView(hub);

		// The answers list's Add is the handler, so each answer the popup reports is appended to
		// it.
		frontend.PushView<GuiViewPopupYesNo>().HasClosed += answers.Add;
		EngineHost.Step(0.1f);
		Assert.NotNull(popup.Caption);
		// The screen below stays shown, but neither it nor the camera gets a touch while the popup is up.
		Assert.True(hub.IsVisible);
		// (10, 10) is outside the popup. The tap reaches neither the hub nor the camera, and the
		// popup stays on top.
		Tap(10f, 10f);
		Assert.Empty(camera.Touches);
		Assert.Same(popup, frontend.TopView);

		// (440, 480) is inside the Yes button, and the popup closes with true.
		Tap(340f + 100f, 160f + 320f);
		Assert.Same(hub, frontend.TopView);
		Assert.Equal(new[] { true }, answers);

		// The popup is shown again and a second handler is added. Answers gains exactly one false,
		// so the handler from the first showing no longer fires.
		frontend.PushView(popup);
		((GuiViewPopupYesNo)frontend.TopView).HasClosed += answers.Add;
		EngineHost.Step(0.1f);
		Tap(340f + 400f, 160f + 320f);
		Assert.Equal(new[] { true, false }, answers);
		Assert.False(popup.IsVisible);
	}

	[Fact]
	public void PoppingAllViewsKeepsTheViewsTheFrontendVetoesUnlessForced()
	{
		TestFrontend frontend = Frontend();
		ScreenView tutorial = Gui<ScreenView>(frontend.gameObject, "Screen_Tutorial", new Rect(0f, 0f, 1280f, 720f));
		ScreenView hub = Gui<ScreenView>(frontend.gameObject, "Screen_Hub", new Rect(0f, 0f, 1280f, 720f));
		FullScreenView shop = Gui<FullScreenView>(frontend.gameObject, "Screen_Shop", new Rect(0f, 0f, 1280f, 720f));
		ScreenView toast = Gui<ScreenView>(frontend.gameObject, "Popup_Toast", new Rect(0f, 0f, 1280f, 720f));
		EngineHost.Step(0.1f);
		// Set before the pushes, so the tutorial cannot be popped unless the pop is forced.
		frontend.Persistent = "Screen_Tutorial";
		frontend.PushView(tutorial);
		frontend.PushView(hub);
		frontend.PushView(shop);
		frontend.PushView(toast);
		EngineHost.Step(0.1f);

		frontend.PopViewsUntil("Screen_Hub", false);
		EngineHost.Step(0.1f);
		Assert.Same(hub, frontend.TopView);
		// Pops run from the top down to the named view, which stays on the stack; each entry shows
		// the new top.
		Assert.Equal(new[] { "Popup_Toast>Screen_Shop", "Screen_Shop>Screen_Hub" }, frontend.Popped);
		Assert.True(hub.IsVisible);

		frontend.PopAllViews(false);
		// No step comes before this check: TopView changes as soon as PopAllViews returns, and the
		// vetoed tutorial stays on the stack.
		Assert.Same(tutorial, frontend.TopView);
		Assert.True(frontend.Contains("Screen_Tutorial"));
		Assert.False(frontend.Contains("Screen_Hub"));

		// Forced popping removes even the view the frontend vetoes, leaving the stack empty.
		frontend.PopAllViews(true);
		Assert.Null(frontend.TopView);
		Assert.False(tutorial.IsVisible);
	}

	[Fact]
	public void DraggingAnItemAcrossTheListDragsItAndReleasesNoButton()
	{
		TestFrontend frontend = Frontend();
		ScreenView view = Gui<ScreenView>(frontend.gameObject, "Screen_Workbench", new Rect(0f, 0f, 1280f, 720f));
		GuiScrollingList list = Gui<GuiScrollingList>(view.gameObject, "scroller_Inventory", new Rect(0f, 600f, 300f, 100f));
		Gui<DraggableRenderer>(list.gameObject, "ItemRenderer", new Rect(0f, 0f, 100f, 100f));
		List<string> calls = new List<string>();
		int released = 0;
		EngineHost.Step(0.1f);
		list.DataProvider = new Provider();
		list.ItemPressed += (GuiCoreList l, GuiBehaviour r, int i) => calls.Add("Pressed " + i);
		list.ItemDragging += (GuiCoreList l, GuiBehaviour r, int i) => calls.Add("Dragging " + i);
		list.ItemDragged += (GuiCoreList l, GuiBehaviour r, int i) => calls.Add("Dragged " + i);
		list.ItemReleased += (GuiCoreList l, GuiBehaviour r, int i) => calls.Add("Released " + i);
		frontend.PushView(view);
		EngineHost.Step(0.1f);
		// Picks the renderer showing item 1, which is the one under x 150 at the start.
		GuiButton item = System.Array.Find(list.GetChildren<DraggableRenderer>(false), r => r.ItemIndex == 1);
		item.Released += (GuiButton b) => ++released;

		// Up out of the list (across it): the item is dragged, not the list scrolled.
		Touch(TouchPhase.Began, 50f, 650f);
		// The finger moves 2 points along the list and 50 up, then goes past the list's top at y
		// 600. The item takes the drag and the list does not scroll.
		Touch(TouchPhase.Moved, 52f, 600f);
		Touch(TouchPhase.Moved, 60f, 400f);
		Assert.False(list.IsDragging);
		Touch(TouchPhase.Ended, 60f, 400f);
		Touch(null);
		Assert.Equal(new[] { "Pressed 0", "Dragging 0", "Dragging 0", "Dragged 0" }, calls);
		// -1 means nothing is selected: dragging the item selected nothing.
		Assert.Equal(-1, list.Selection);

		// A tap on the second item presses and releases it, and selects it.
		calls.Clear();
		Tap(150f, 650f);
		Assert.Equal(new[] { "Pressed 1", "Released 1" }, calls);
		Assert.Equal(1, released);
		Assert.Equal(1, list.Selection);

		// A drag along the list takes the touch from the item it began on: no release.
		Touch(TouchPhase.Began, 150f, 650f);
		// A move of 20 points along the list is enough for the list to take the touch and unpress
		// the item, so ending back on the item releases nothing.
		Touch(TouchPhase.Moved, 130f, 650f);
		Assert.True(list.IsDragging);
		Assert.False(item.IsPressed);
		Touch(TouchPhase.Ended, 150f, 650f);
		Touch(null);
		Assert.Equal(1, released);
	}

	[Fact]
	public void AToggleFlipsOnReleaseAndShowsItsActiveState()
	{
		TestFrontend frontend = Frontend();
		ScreenView view = Gui<ScreenView>(frontend.gameObject, "Screen_PhotoStudio", new Rect(0f, 0f, 1280f, 720f));
		GuiToggle toggle = Gui<GuiToggle>(view.gameObject, "toggle_Fov", new Rect(0f, 0f, 100f, 100f));
		// The state children are named by GuiButton.STATE_NORMAL and GuiToggle.STATE_ACTIVE. At
		// any time only one of the two is expected to be active.
		GameObject normal = Gui<GuiImage>(toggle.gameObject, GuiButton.STATE_NORMAL, new Rect(0f, 0f, 100f, 100f)).gameObject;
		GameObject active = Gui<GuiImage>(toggle.gameObject, GuiToggle.STATE_ACTIVE, new Rect(0f, 0f, 100f, 100f)).gameObject;
		List<bool> values = new List<bool>();
		EngineHost.Step(0.1f);
		frontend.PushView(view);
		EngineHost.Step(0.1f);
		// Subscribed after the view is active, so only the two taps below are recorded.
		toggle.ValueChanged += (GuiToggle t) => values.Add(t.Value);

		Assert.True(normal.activeSelf);
		Assert.False(active.activeSelf);
		Tap(50f, 50f);
		Assert.True(toggle.Value);
		Assert.True(active.activeSelf);
		Assert.False(normal.activeSelf);
		Tap(50f, 50f);
		Assert.Equal(new[] { true, false }, values);
		Assert.True(normal.activeSelf);
	}

	[Fact]
	public void AViewKeptUnderAnOpaqueScreenStaysShownAndItsButtonsAreHitFirst()
	{
		TestFrontend frontend = Frontend();
		FullScreenView tutorial = Gui<FullScreenView>(frontend.gameObject, "Screen_Tutorial", new Rect(0f, 0f, 1280f, 720f));
		// The skip button spans canvas x 1100–1260 and y 20–80, so (1180, 50) is inside it. The
		// workbench button covers the whole screen of the view on top.
		GuiButton skip = Gui<GuiButton>(tutorial.gameObject, "button_SkipTutorial", new Rect(1100f, 20f, 160f, 60f));
		ScreenView hub = Gui<ScreenView>(frontend.gameObject, "Screen_Hub", new Rect(0f, 0f, 1280f, 720f));
		FullScreenView gameMode = Gui<FullScreenView>(frontend.gameObject, "Screen_GameMode", new Rect(0f, 0f, 1280f, 720f));
		GuiButton workbench = Gui<GuiButton>(gameMode.gameObject, "button_Workbench", new Rect(0f, 0f, 1280f, 720f));
		int skipped = 0;
		int opened = 0;
		EngineHost.Step(0.1f);
		// Set before the pushes, so the opaque game mode cannot hide the tutorial.
		frontend.Overlay = "Screen_Tutorial";
		frontend.PushView(tutorial);
		frontend.PushView(hub);
		frontend.PushView(gameMode);
		EngineHost.Step(0.1f);
		skip.Released += (GuiButton b) => ++skipped;
		workbench.Released += (GuiButton b) => ++opened;

		// The opaque game mode hides the hub below it, not the tutorial that may not be hidden.
		Assert.False(hub.IsVisible);
		Assert.True(tutorial.IsVisible);

		// Both buttons lie under this point, but only the tutorial's skip button, from the view
		// further down the stack, is released.
		Tap(1180f, 50f);
		Assert.Equal(1, skipped);
		Assert.Equal(0, opened);
		Tap(600f, 400f);
		Assert.Equal(1, skipped);
		Assert.Equal(1, opened);
	}

	[Fact]
	public void ATextIdIsLocalizedAndFollowsTheLanguageUntilATextIsSet()
	{
		TestFrontend frontend = Frontend();
		ScreenView view = Gui<ScreenView>(frontend.gameObject, "Screen_StickerShop", new Rect(0f, 0f, 1280f, 720f));
		GuiButton clear = Gui<GuiButton>(view.gameObject, "button_Clear", new Rect(0f, 0f, 200f, 80f));
		GuiText label = Gui<GuiText>(clear.gameObject, GuiButton.LABEL, new Rect(0f, 0f, 200f, 80f));
		EngineHost.Step(0.1f);
		TextDatabase.RegisterLanguages(GameLanguage.German);
		TextDatabase.DataProvider = new Texts();

		// TextDatabase settings are static and outlive the test, so the finally block restores
		// them even when an assert fails.
		try
		{
			TextDatabase.Language = GameLanguage.English;
			// Setting the ID fills the label from the provider's record 1303.
			clear.TextID = 1303;
			Assert.Equal("Clear", label.Text);

			TextDatabase.Language = GameLanguage.German;
			// Changing the language re-reads the text of any widget that still has an ID.
			Assert.Equal("Clear (de)", clear.Text);

			// Setting a literal text clears the ID to 0, so a later language change leaves the
			// text as it is.
			clear.Text = "3 stickers";
			TextDatabase.Language = GameLanguage.English;
			Assert.Equal("3 stickers", label.Text);
			Assert.Equal(0, label.TextID);
		}
		finally
		{
			TextDatabase.RegisterLanguages();
			TextDatabase.DataProvider = null;
			TextDatabase.Language = GameLanguage.English;
		}
	}
}
