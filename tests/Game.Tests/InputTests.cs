/*
 * These tests register recording controllers with the static InputManager, script touches, keys,
 * mouse buttons and axes through EngineHost, step the engine and then check what each controller
 * received and in what order. EngineHost and InputManager are shared static state, so the
 * constructor resets the host and enables the manager before every test. Each Recorder registers
 * itself as it is built, so registration order is construction order. Frame always sets the
 * touches before it steps, so that step reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Raw input through the InputManager's drivers to the input controllers, fed by the engine stand-in's scripted
/// input: dispatch order and opacity, flushing and disabling input, the photo studio's start/end signals, the
/// gamepad and the mouse.
/// </summary>
public partial class InputTests
{
	/// <summary>
	/// A controller that records what reaches it and handles what its rule says.
	/// </summary>
	sealed class Recorder : InputController
	{
		/// <summary>
		/// Kept in arrival order, including Canceled events produced by a flush; Touches and the
		/// key and axis queries filter this list.
		/// </summary>
		public readonly List<IInputEvent> Events = new List<IInputEvent>();
		/// <summary>
		/// The return value of OnProcess. The default of false lets a semi-transparent controller
		/// pass every event on.
		/// </summary>
		public System.Func<IInputEvent, bool> Handles = e => false;
		/// <summary>
		/// Runs before Handles, so a test can act in the middle of a dispatch, for example by
		/// flushing input.
		/// </summary>
		public System.Action<IInputEvent> OnEvent = e => { };
		public string Name;
		/// <summary>
		/// Shared by several recorders to capture the order of dispatch across controllers; when it
		/// is null, nothing is logged.
		/// </summary>
		public List<string> Log;

		public Recorder(string name, int priority, E_InputOpacity opacity, List<string> log = null)
		{
			Name = name;
			Priority = priority;
			Opacity = opacity;
			Log = log;
			InputManager.Register(this);
			CaptureInput = true;
		}

		public List<TouchEvent> Touches
		{
			// Builds a new filtered list on each read, so a count taken after later frames
			// includes their events.
			get { return Events.FindAll(e => e.Kind == E_EventKind.Touch).ConvertAll(e => (TouchEvent)e); }
		}

		protected override void OnActivate()
		{
		}

		protected override void OnDeactivate()
		{
		}

		protected override bool OnProcess(ref IInputEvent evt)
		{
			Events.Add(evt);
			if (null != Log)
			{
				Log.Add(Name);
			}
			OnEvent(evt);
			// True marks the event handled; whether it then stops depends on this controller's
			// opacity.
			return Handles(evt);
		}
	}

	public InputTests()
	{
		// Clears the scripted touches, keys and time that an earlier test left behind.
		EngineHost.Reset();
		// Creates the manager (and its drivers) for this test.
		InputManager.Enabled = true;
	}

	static Touch Finger(int fingerId, TouchPhase phase, float x, float y)
	{
		return new Touch { fingerId = fingerId, phase = phase, position = new Vector2(x, y), tapCount = 1 };
	}

	/// <summary>
	/// One step lasts 1/60 s, so n frames span (n-1)/60 s between the first and the last touch.
	/// </summary>
	static void Frame(params Touch[] touches)
	{
		EngineHost.Touches(touches);
		EngineHost.Step(1f / 60f);
	}

	[Fact]
	public void ControllersGetEventsInAscendingPriorityAndRegistrationOrder()
	{
		List<string> log = new List<string>();
		new Recorder("camera", 30, E_InputOpacity.SemiTransparent, log);
		new Recorder("gui", 0, E_InputOpacity.SemiTransparent, log);
		new Recorder("manual", 21, E_InputOpacity.SemiTransparent, log);
		new Recorder("part", 0, E_InputOpacity.Transparent, log);

		Frame(Finger(0, TouchPhase.Began, 100f, 100f));

		// Both priority-0 controllers come first, in registration order (gui before part),
		// followed by 21 and then 30.
		Assert.Equal(new[] { "gui", "part", "manual", "camera" }, log);
	}

	[Fact]
	public void AHandledEventStopsAtASemiTransparentControllerButPassesATransparentOne()
	{
		Recorder transparent = new Recorder("part", 0, E_InputOpacity.Transparent);
		transparent.Handles = e => true;
		Recorder semi = new Recorder("manual", 21, E_InputOpacity.SemiTransparent);
		// The transparent part handles both touches but passes them on. This controller handles
		// only slot 0, so only slot 1 reaches the camera.
		semi.Handles = e => ((TouchEvent)e).Id == 0;
		Recorder camera = new Recorder("camera", 30, E_InputOpacity.SemiTransparent);

		Frame(Finger(0, TouchPhase.Began, 100f, 100f), Finger(1, TouchPhase.Began, 300f, 100f));

		Assert.Equal(2, semi.Touches.Count);
		Assert.Equal(new[] { 1 }, camera.Touches.ConvertAll(t => t.Id));

		// An opaque controller stops every event, handled or not.
		Recorder opaque = new Recorder("popup", 10, E_InputOpacity.Opaque);
		// At priority 10 the opaque popup sits between part (0) and manual (21), so neither Moved
		// event gets past it.
		Frame(Finger(0, TouchPhase.Moved, 110f, 100f), Finger(1, TouchPhase.Moved, 310f, 100f));

		Assert.Equal(2, opaque.Touches.Count);
		Assert.Equal(2, semi.Touches.Count);
		Assert.Single(camera.Touches);
	}

	[Fact]
	public void TouchEventsCarryTheirSlotStartAndMovement()
	{
		Recorder recorder = new Recorder("camera", 30, E_InputOpacity.SemiTransparent);

		Frame(Finger(7, TouchPhase.Began, 100f, 200f));
		Frame(Finger(7, TouchPhase.Moved, 130f, 190f), Finger(3, TouchPhase.Began, 500f, 500f));
		Frame(Finger(7, TouchPhase.Stationary, 130f, 190f), Finger(3, TouchPhase.Ended, 500f, 500f));
		Frame(Finger(7, TouchPhase.Ended, 132f, 190f));

		// Finger 7 is the first touch down, so it takes slot 0. Id is the slot, not the finger id.
		List<TouchEvent> first = recorder.Touches.FindAll(t => t.Id == 0);
		Assert.Equal(new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary, TouchPhase.Ended }, first.ConvertAll(t => t.Phase));
		// (130 - 100, 190 - 200) = (30, -10). A Stationary touch in the next frame reports a zero
		// delta.
		Assert.Equal(new Vector2(30f, -10f), first[1].DeltaPosition);
		Assert.Equal(Vector2.zero, first[2].DeltaPosition);
		Assert.Equal(new Vector2(100f, 200f), first[3].StartPosition);
		// Began in frame 1 and Ended in frame 4 give three steps of 1/60 s each, compared to 4
		// decimals.
		Assert.Equal(3f / 60f, first[3].EndTime - first[3].StartTime, 4);
		Assert.All(first, t => Assert.Equal(E_TouchType.Finger, t.Type));

		// The second finger took the next free slot.
		Assert.Equal(new[] { TouchPhase.Began, TouchPhase.Ended }, recorder.Touches.FindAll(t => t.Id == 1).ConvertAll(t => t.Phase));
	}

	[Fact]
	public void AFlushedFingerEndsAsCanceledAndStaysSilentUntilItLifts()
	{
		Recorder recorder = new Recorder("camera", 30, E_InputOpacity.SemiTransparent);

		Frame(Finger(0, TouchPhase.Began, 100f, 100f));
		InputManager.FlushInput();
		Frame(Finger(0, TouchPhase.Moved, 150f, 100f));
		Frame(Finger(0, TouchPhase.Ended, 150f, 100f));

		// After the flush, the finger's Moved and Ended produce nothing; the only extra event is
		// the Canceled.
		Assert.Equal(new[] { TouchPhase.Began, TouchPhase.Canceled }, recorder.Touches.ConvertAll(t => t.Phase));

		Frame(Finger(0, TouchPhase.Began, 200f, 100f));

		// Once the finger has lifted, a new Began is delivered at its own position.
		Assert.Equal(TouchPhase.Began, recorder.Touches[2].Phase);
		Assert.Equal(new Vector2(200f, 100f), recorder.Touches[2].Position);
	}

	[Fact]
	public void AFlushFromAControllerKeepsTheTouchFromTheControllersAfterIt()
	{
		// As the sticker shop does when a tap picks a sticker.
		Recorder gui = new Recorder("gui", 0, E_InputOpacity.Transparent);
		gui.OnEvent = e => InputManager.FlushInput();
		Recorder camera = new Recorder("camera", 30, E_InputOpacity.SemiTransparent);

		Frame(Finger(0, TouchPhase.Began, 100f, 100f));

		// The gui flushes while the Began is being dispatched to it, so it also gets the Canceled.
		// The camera never sees the Began, only the Canceled.
		Assert.Equal(new[] { TouchPhase.Began, TouchPhase.Canceled }, gui.Touches.ConvertAll(t => t.Phase));
		Assert.Equal(new[] { TouchPhase.Canceled }, camera.Touches.ConvertAll(t => t.Phase));
	}

	[Fact]
	public void WhileInputIsDisabledNothingIsDispatchedAndAFingerThatTouchedThenIsIgnored()
	{
		Recorder recorder = new Recorder("camera", 30, E_InputOpacity.SemiTransparent);

		// A finger that went down while input was disabled stays ignored after re-enabling, until
		// it lifts.
		InputManager.Enabled = false;
		Frame(Finger(0, TouchPhase.Began, 100f, 100f));
		InputManager.Enabled = true;
		Frame(Finger(0, TouchPhase.Moved, 150f, 100f));
		Frame(Finger(0, TouchPhase.Ended, 150f, 100f));

		Assert.Empty(recorder.Events);

		Frame(Finger(0, TouchPhase.Began, 100f, 100f));

		// A fresh Began after that lift is delivered again.
		Assert.Single(recorder.Events);
	}

	[Fact]
	public void ThePhotoStudioSeesTheDragEvenThoughTheCameraKeepsEveryTouch()
	{
		Recorder camera = new Recorder("camera", 30, E_InputOpacity.SemiTransparent);
		// The camera is semi-transparent and handles everything, yet the photo studio's start and
		// end callbacks still fire below.
		camera.Handles = e => true;
		PhotoStudioInputController photoStudio = new PhotoStudioInputController();
		photoStudio.Initialize();
		int starts = 0;
		int ends = 0;
		photoStudio.PhotoStudioInputStart = () => starts++;
		photoStudio.PhotoStudioInputEnd = () => ends++;

		Frame(Finger(0, TouchPhase.Began, 100f, 100f));
		Frame(Finger(0, TouchPhase.Moved, 120f, 100f));
		Frame(Finger(0, TouchPhase.Moved, 140f, 100f));

		// Began plus two Moved frames give a single start.
		Assert.Equal(1, starts);
		Assert.Equal(0, ends);

		Frame(Finger(0, TouchPhase.Ended, 140f, 100f));

		Assert.Equal(1, ends);
		// The camera still got all four phases: Began, Moved, Moved and Ended.
		Assert.Equal(4, camera.Touches.Count);

		// Unregistered, it hears nothing more.
		photoStudio.Deinitialize();
		Frame(Finger(0, TouchPhase.Began, 100f, 100f));
		Frame(Finger(0, TouchPhase.Moved, 120f, 100f));

		// After Deinitialize, a new drag does not raise the start count.
		Assert.Equal(1, starts);
	}

	[Fact]
	public void AGamepadButtonReachesTheControllerAsItsKeyAndAsMenuOk()
	{
		// Reports one connected joystick, so the gamepad is read.
		EngineHost.JoystickNames("Gamepad");
		Recorder gui = new Recorder("gui", 0, E_InputOpacity.SemiTransparent);
		// Past the gamepad lookup's one-second cache, which may still hold an earlier test's answer.
		EngineHost.Step(1.5f);
		EngineHost.Step(1.5f);

		EngineHost.KeyDown((KeyCode)E_KeyCode.JoystickButton0);
		// Holding the button over two steps yields Pressed and then Repeating.
		EngineHost.Step(1f / 60f);
		EngineHost.Step(1f / 60f);
		EngineHost.KeyUp((KeyCode)E_KeyCode.JoystickButton0);
		EngineHost.Step(1f / 60f);

		List<KeyEvent> keys = gui.Events.FindAll(e => e.Kind == E_EventKind.Key).ConvertAll(e => (KeyEvent)e);
		List<KeyEvent> ok = keys.FindAll(k => k.Code == E_KeyCode.MenuOk);

		// The raw button and its MenuOk mapping each go through the same three states.
		Assert.Equal(new[] { E_KeyState.Pressed, E_KeyState.Repeating, E_KeyState.Released }, keys.FindAll(k => k.Code == E_KeyCode.JoystickButton0).ConvertAll(k => k.State));
		Assert.Equal(new[] { E_KeyState.Pressed, E_KeyState.Repeating, E_KeyState.Released }, ok.ConvertAll(k => k.State));
		// The Released event carries the span of the hold.
		Assert.True(ok[2].EndTime > ok[2].StartTime);

		// Button 1 is Cancel; with no gamepad connected nothing is read.
		EngineHost.JoystickNames();
		EngineHost.KeyDown((KeyCode)E_KeyCode.JoystickButton1);
		// One 1.5 s step outlasts the lookup cache, so the empty joystick list is seen before the
		// button is read.
		EngineHost.Step(1.5f);

		Assert.DoesNotContain(gui.Events, e => e.Kind == E_EventKind.Key && ((KeyEvent)e).Code == E_KeyCode.MenuCancel);
	}

	[Fact]
	public void MouseButtonsArriveAsTouchesAndTheWheelAsAPressedAxis()
	{
		// Resets again and sets a Windows player platform before the recorder is built and before
		// any step is taken.
		EngineHost.Reset();
		Application.platform = RuntimePlatform.WindowsPlayer;
		Recorder camera = new Recorder("camera", 30, E_InputOpacity.SemiTransparent);

		// Mouse button 2 arrives as a touch with Id 2, the button number rather than a free slot.
		EngineHost.MouseDown(new Vector3(50f, 60f, 0f), 2);
		EngineHost.Step(1f / 60f);
		EngineHost.MouseUp(new Vector3(50f, 60f, 0f), 2);
		EngineHost.Step(1f / 60f);
		EngineHost.MouseDown(new Vector3(50f, 60f, 0f), 2);
		EngineHost.Step(1f / 60f);

		List<TouchEvent> middle = camera.Touches;
		Assert.Equal(new[] { TouchPhase.Began, TouchPhase.Ended, TouchPhase.Began }, middle.ConvertAll(t => t.Phase));
		Assert.All(middle, t => Assert.Equal(2, t.Id));
		Assert.All(middle, t => Assert.Equal(E_TouchType.MouseButton, t.Type));
		// A quick second click is a double tap.
		Assert.Equal(2, middle[2].TapCount);

		// A wheel value of 0.5 gives one pressed, Down event with DeltaTilt 0.5. Returning to 0
		// gives one released, Up event, exactly two axis events in all.
		EngineHost.SetAxis("MouseWheelDown", 0.5f);
		EngineHost.Step(1f / 60f);
		EngineHost.SetAxis("MouseWheelDown", 0f);
		EngineHost.Step(1f / 60f);

		List<AxisEvent> wheel = camera.Events.FindAll(e => e.Kind == E_EventKind.Axis).ConvertAll(e => (AxisEvent)e);
		Assert.Equal(2, wheel.Count);
		Assert.Equal(E_Axis.MouseWheelDown, wheel[0].Axis);
		Assert.True(wheel[0].IsPressed && wheel[0].Down);
		Assert.Equal(0.5f, wheel[0].DeltaTilt);
		Assert.True(!wheel[1].IsPressed && wheel[1].Up);
	}
}
