using UnityEngine;

public class GameGui : MonoBehaviour
{
	// the DPI if the the game was run on a device with a screen resolution of 480x320 (internal testing device size)
	public const float dpi_base = 160f;
	
	public const float font_size_base = 13f;

	public GameScreenButtons GameButtonSetup;
	public ColorSetup Colors;

	[System.Serializable]
	public class GameScreenButtons
	{
		public Texture PutBackEnabledIcon;
		public Texture PutBackDisabledIcon;
		public string PutBackText;

		public Texture ManualEnabledIcon;
		public string ManualText;

		public Texture AssembleIcon;
		public string AssembleText;

		public Texture CrossSectionIcon;
		public string CrossSectionText;

		public Texture ChooseModelIcon;
		public string ChooseModelText;

		public Texture MusicEnabledIcon;
		public Texture MusicDisabledIcon;
		public string MusicEnabledText;
		public string MusicDisabledText;
		
		public Texture2D InventoryBackground;
		
		public Texture PlayAnimIcon;
		public Texture StopAnimIcon;

		public Texture TapPointIcon;
	}

	[System.Serializable]
	public class ColorSetup
	{
		// Colors
		public Color ButtonTextEnabled;
		public Color ButtonTextDisabled;

		public Color ButtonTextActive = new Color(1f, 0.5f, 0f, 1f);
	}

	private GUIStyle btnStyle;
	private GUIContent btnContent;
	
	public static GameGui Instance
	{
		get; private set;
	}

	public static float dpi
	{
		// Screen.dpi is 0 when the platform cannot report it, so dpi_base is used instead, giving
		// a ratio of 1.
		get { return Screen.dpi > 0f ? Screen.dpi : dpi_base; }
	}

	// the current DPI measurement divided by the base DPI (which was set to support testing on a standard iPhone 3G)
	// this value can be multiplied to the "base" pixel value to get the equivalent number of pixels based on the current device
	// e.g. a "base" button size of 64x40 pixels would be multiplied by dpiRatio to achieve the same physical size of the button across devices 
	public static float dpi_ratio
	{
		get { return GameGui.dpi / GameGui.dpi_base; }
	}

	public static float btnWidth
	{
		get { return ToDpi(128f); }
	}
	
	public static float btnHeight
	{
		get { return ToDpi(70f); }
	}
	
	public static float btnSpacingV
	{
		get { return ToDpi(5f); }
	}

	public static float btnSpacingH
	{
		get { return ToDpi(10f); }
	}

	public ChooseModel ChooseModel
	{
		get; private set;
	}

	private Model model
	{
		get { return Game.Instance.Model; }
	}
	
	// Use this for initialization
	void Awake()
	{
		Instance = this;

		ChooseModel = GetComponent <ChooseModel>();
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public static float ToDpi(float value)
	{
		// Example: at 320 dpi the ratio is 2, so ToDpi(128) gives 256 pixels.
		return value * GameGui.dpi_ratio;
	}
}
