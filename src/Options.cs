/*
 * Holds the player's settings. Awake loads them from GameSave, and Save writes them back;
 * OnDestroy also calls Save. Listeners such as the jukebox subscribe to OptionsChanged, which this
 * class never invokes itself, so whoever changes a setting raises it.
 */
using UnityEngine;


[System.Serializable]
public class Options : MonoBehaviour
{
	[System.Serializable]
	public class Camera_Settings
	{
		public bool InvertAxisX;
		public bool InvertAxisY = true;
		public float SensitivityX = 0.4f;
		public float SensitivityY = 0.4f;
		public float SlowDownX = 7f;
		public float SlowDownY = 7f;
	}

	public delegate void OptionsChangedDelegate(Options options);
	
	public AmazonPartnerSettings.NationalVersion AmazonVersion = AmazonPartnerSettings.NationalVersion._Last;
	public bool ShowWhiteGhosts = true;
	public bool ShowRedGhosts = true;
	public bool EnableSound = true;
	public bool EnableMusic = true;
	public float m_VolumeSound = 1.0f;
	public float VolumeMusic = 0.7f;
	public Camera_Settings CameraSettings = new Camera_Settings();
	public const float MIN_CAMERA_SENSITIVITY = 0.05f;
	public GameLanguage SelectedLanguage;
	
	public OptionsChangedDelegate OptionsChanged;
	
	public static Options Instance
	{
		get; private set;
	}

	public float VolumeSound
	{
		// Reading gives 0 while sound is disabled, but m_VolumeSound keeps the stored level, and
		// Save writes that raw field, so turning sound off and on keeps the volume.
		get { return EnableSound ? m_VolumeSound : 0.0f; }
		set { m_VolumeSound = value; }
	}
	
	private void Awake()
	{
		Instance = this;
		
		ShowWhiteGhosts = GameSave.ShowWhiteGhosts;
		ShowRedGhosts = GameSave.ShowRedGhosts;
		EnableSound = GameSave.SoundEnabled;
		EnableMusic = GameSave.MusicEnabled;
		
		// A negative stored volume counts as unset and keeps the default set on the field.
		if(GameSave.VolumeSound >= 0.0f)
		{
			VolumeSound = GameSave.VolumeSound;
		}
		if(GameSave.VolumeMusic >= 0.0f)
		{
			VolumeMusic = GameSave.VolumeMusic;
		}
		
		CameraSettings.InvertAxisX = GameSave.InvertAxisX;
		CameraSettings.InvertAxisY = GameSave.InvertAxisY;
		
		// A stored sensitivity below 0.05 is ignored, keeping the 0.4 default.
		if(GameSave.SensitivityX >= MIN_CAMERA_SENSITIVITY)
		{
			CameraSettings.SensitivityX = GameSave.SensitivityX;
		}
		
		if(GameSave.SensitivityY >= MIN_CAMERA_SENSITIVITY)
		{
			CameraSettings.SensitivityY = GameSave.SensitivityY;
		}
		
		// Stored integers are cast to the enums without a range check.
		SelectedLanguage = (GameLanguage)GameSave.Language;
		AmazonVersion = (AmazonPartnerSettings.NationalVersion)GameSave.AmazonVersion;
	}
	
	private void OnDestroy()
	{
		Save();
		Instance = null;
	}
	
	public void Save()
	{
		GameSave.ShowWhiteGhosts = ShowWhiteGhosts;
		GameSave.ShowRedGhosts = ShowRedGhosts;
		GameSave.SoundEnabled = EnableSound;
		GameSave.MusicEnabled = EnableMusic;
		
		GameSave.VolumeSound = m_VolumeSound;
		GameSave.VolumeMusic = VolumeMusic;
		
		GameSave.InvertAxisX = CameraSettings.InvertAxisX;
		GameSave.InvertAxisY = CameraSettings.InvertAxisY;
		GameSave.SensitivityX = CameraSettings.SensitivityX;
		GameSave.SensitivityY = CameraSettings.SensitivityY;
		GameSave.Language = (int)SelectedLanguage;
		GameSave.AmazonVersion = (int)AmazonVersion;
		GameSave.Write();
	}
};
