/*
 * Plays songs from the selected playlist one after another through the SoundSource. Update
 * compares level time with the time the current clip ends, and then moves to the next song. Start
 * reads the music options, subscribes to option changes, and then plays or stops. OnEnable resumes
 * music only after Start has run. With Repeat off, playback stops once the index wraps from the
 * last song back to the first.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SoundSource))]
[System.Serializable]
public class Jukebox : MonoBehaviour
{
	[System.Serializable]
	public class PlaylistDef
	{
		public List<AudioClip> Playlist;
	};

	public bool PlayOnAwake = true;
	public bool Repeat = true;
	public bool RandomStart = true;
	public List<PlaylistDef> Playlists;
	
	public bool isPlaying
	{
		get; private set;
	}
	
	public int currentPlaylist
	{
		get
		{
			return CurrentPlaylist;
		}
	}
	
	// Jukebox: my Audio component
	private SoundSource Audio;
	
	// Playlist state
	private int CurrentPlaylist;
	private int CurrentSong;
	private float NextSongTime;
	private bool StartCalled;
	
	// Jukebox Public interface
	public float volume
	{
		get
		{
			return Audio.volume;
		}
	}
	
	public float originalVolume
	{
		get
		{
			return Audio.originalVolume;
		}
	}
	
	// Jukebox: private members
	private List<AudioClip> playlist
	{
		get
		{
			// CurrentPlaylist is range-checked only in SetActivePlaylist; with no playlists this
			// returns null, which the other members treat as nothing to play.
			return Playlists.Count <= 0 ? null : Playlists[CurrentPlaylist].Playlist;
		}
	}
	
	private int firstSong
	{
		get
		{
			// The integer form of Random.Range excludes its upper bound, so with 4 songs the start
			// index is 0 to 3.
			return RandomStart && playlist != null ? UnityEngine.Random.Range(0, playlist.Count) : 0;
		}
	}

	// Implementation
	
	void Awake()
	{
		Audio = GetComponent<SoundSource>();
	}
	
	void Start()
	{
		StartCalled = true;
		
		isPlaying = false;
		CurrentSong = firstSong;
		NextSongTime = 0f;
		
		Options.Instance.OptionsChanged += OptionsChanged;
		Audio.SetGlobalVolume(Options.Instance.VolumeMusic);
		
		if(!Options.Instance.EnableMusic)
		{
			Stop();
		}
		else if(PlayOnAwake)
		{
			Play();
		}
	}
	
	void OnDestroy()
	{
		if(Options.Instance != null)
		{
			Options.Instance.OptionsChanged -= OptionsChanged;
		}
	}
	
	void OnEnable()
	{
		// OnEnable runs before Start on the first activation; StartCalled keeps it from playing
		// before Start has read the options.
		if(!StartCalled || !Options.Instance.EnableMusic)
		{
			return;
		}
		
		Play();
	}
	
	void OnDisable()
	{
		Stop(0.25f);
	}
	
	void Update()
	{
		if(playlist == null || playlist.Count == 0 || !isPlaying)
		{
			return;
		}
		
		// NextSongTime is the level time at which the current clip ends, taken from the value
		// PlaySound returns.
		if(NextSongTime <= Time.timeSinceLevelLoad)
		{
			int PrevSong = CurrentSong;
			// With 3 songs, index 2 rolls to 0; since 0 is not above 2, a non-repeating jukebox
			// stops here.
			CurrentSong = RollOver(CurrentSong, playlist.Count - 1);
			
			// Repeat or Sequential
			if(Repeat || CurrentSong > PrevSong)
			{
				// Play(int) returns false for an index outside the playlist, which also clears
				// isPlaying.
				isPlaying = Play(CurrentSong);
			}
			else
			{
				Stop(0.25f);
			}
		}
	}
	
	private void OptionsChanged(Options options)
	{
		if(options.EnableMusic)
		{
			Play();
		}
		else
		{
			Stop();
		}
		
		Audio.SetGlobalVolume(options.VolumeMusic);
	}
	
	// Jukebox: my Public interface
	public void Play(bool resume = true)
	{
		if(!resume)
		{
			CurrentSong = firstSong;
		}
		
		// With resume, CurrentSong is played again; otherwise the song is picked again as at
		// start.
		isPlaying = Play(CurrentSong);
	}

	// Internal functionality
	private bool Play(int index)
	{
		if(index < 0 || playlist == null || index >= playlist.Count)
		{
			return false;
		}
		
		CurrentSong = index;
		NextSongTime = Time.timeSinceLevelLoad + Audio.PlaySound(playlist[CurrentSong], false);
		
		return true;
	}
	
	public void Stop(float fadeOutTime = 0.25f)
	{
		isPlaying = false;
		Audio.FadeOutSound(fadeOutTime);
	}
	
	public bool SetActivePlaylist(int index)
	{
		if(index < 0 || index >= Playlists.Count)
		{
			return false;
		}
		
		CurrentPlaylist = index;
		
		if(isPlaying)
		{
			Play(false);
		}
		
		return true;
	}
	
	private int RollOver(int value, int maxValue)
	{
		value++;
		// Wraps to 0 past maxValue, so RollOver(2, 2) returns 0 and RollOver(1, 2) returns 2.
		return value > maxValue ? 0 : value;
	}
	
	// Dynamic volume
	public void SetVolume(float targetVolume, float changeTime)
	{
		Audio.SetVolume(targetVolume, changeTime);
	}
	
	public void SetDefaultVolume(float changeTime)
	{
		SetVolume(Audio.originalVolume, changeTime);
	}
};
