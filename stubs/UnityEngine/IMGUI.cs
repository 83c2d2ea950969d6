// Stand-in for the engine's immediate-mode GUI and Canvas: styles kept, nothing drawn, no button is ever pressed.
namespace UnityEngine
{
	/// <summary>
	/// The GUIStyle copy constructor copies only fontSize and the normal and hover text colours,
	/// while the engine's copies every setting of the style.
	/// </summary>
	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public sealed class GUIStyle
	{
		public GUIStyle()
		{
			normal = new GUIStyleState();
			hover = new GUIStyleState();
		}

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			normal = new GUIStyleState { textColor = other.normal.textColor };
			hover = new GUIStyleState { textColor = other.hover.textColor };
		}

		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; }
		public GUIStyleState hover { get; set; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public class GUIContent
	{
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUI
	{
		static GUISkin s_Skin;

		public static Color contentColor { get; set; } = Color.white;

		internal static void Defaults()
		{
			s_Skin = null;
			contentColor = Color.white;
		}

		public static GUISkin skin
		{
			get { return s_Skin ?? (s_Skin = new GUISkin()); }
			set { s_Skin = value; }
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return false;
		}
	}

	public class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}
	}

	public sealed class Canvas : Behaviour
	{
	}

	/// <summary>
	/// Lets a UI element decide whether a raycast at a screen point hits it.
	/// </summary>
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}
