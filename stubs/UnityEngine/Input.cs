// Engine stand-in: UnityEngine.Input (fed by EngineHost's scripted input queue), Touch, TouchPhase, KeyCode, TouchScreenKeyboard.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// KeyCode holds only five keys, with the same numbers as in the engine.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Return = 13, Pause = 19, Escape = 27, T = 116
	}

	public static class Input
	{
		internal static Vector3 s_MousePosition;
		internal static readonly bool[] s_MouseHeld = new bool[3];
		internal static readonly bool[] s_MouseDown = new bool[3];
		internal static readonly bool[] s_MouseUp = new bool[3];
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		internal static Touch[] s_Touches = new Touch[0];
		internal static string[] s_JoystickNames = new string[0];

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return s_MouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return s_MouseUp[button]; }
		public static string[] GetJoystickNames() { return (string[])s_JoystickNames.Clone(); }
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

		/// <summary>
		/// An unknown axis gives 0 here, whereas the engine throws an ArgumentException for an axis
		/// that is not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		// Down/Up flags and touches last one frame.
		internal static void NewFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				s_MouseDown[i] = false;
				s_MouseUp[i] = false;
			}
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			s_Touches = new Touch[0];
		}

		internal static void Defaults()
		{
			NewFrame();
			s_MousePosition = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				s_MouseHeld[i] = false;
			}
			s_Keys.Clear();
			s_Axes.Clear();
			s_JoystickNames = new string[0];
		}
	}

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumberPad = 4, EmailAddress = 7 }

	// A data holder: a test completes it by setting text and done.
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard();
			keyboard.text = text;
			keyboard.active = true;
			return keyboard;
		}
	}
}
