using UnityEngine;

/// <summary>
/// Plays one clip at a time through the AudioSource beside it. The heard volume is the source's
/// own volume (which fades) times the global volume from the options; the volume the source
/// started with is kept as originalVolume.
/// </summary>
public class SoundSource : MonoBehaviour
{
	AudioSource	m_Audio;
	AudioClip	m_Clip;
	bool		m_Loop;
	float		m_EndTime;

	float		m_GlobalVolume	= 1.0f;
	float		m_Volume;
	float		m_TargetVolume;
	float		m_VolumeSpeed;

	float		m_FadeOut		= 1.0f;
	float		m_FadeOutSpeed;

	public	float	originalVolume	{ get; private set; }
	public	float	volume			{ get { return m_Volume; } }
	public	bool	isLooped		{ get { return m_Clip != null && m_Loop; } }
	public	float	pitch			{ set { m_Audio.pitch = value; } }

	void Awake()
	{
		m_Audio = GetComponent<AudioSource>();
		if (m_Audio == null)
		{
			m_Audio = gameObject.AddComponent<AudioSource>();
		}
		originalVolume	= m_Audio.volume;
		m_Volume		= originalVolume;
		m_TargetVolume	= originalVolume;
	}

	void Update()
	{
		if (m_Volume != m_TargetVolume)
		{
			float step = m_VolumeSpeed * Time.deltaTime;
			if (Mathf.Abs(m_TargetVolume - m_Volume) <= step)
			{
				m_Volume = m_TargetVolume;
			}
			else
			{
				m_Volume += m_TargetVolume > m_Volume ? step : -step;
			}
		}

		if (m_FadeOutSpeed > 0.0f)
		{
			m_FadeOut -= m_FadeOutSpeed * Time.deltaTime;
			if (m_FadeOut <= 0.0f)
			{
				StopSound();
			}
		}

		if (m_Clip != null && !m_Loop && Time.time >= m_EndTime)
		{
			m_Clip = null;
		}

		ApplyVolume();
	}

	/// <summary>
	/// Returns the clip's length in seconds.
	/// </summary>
	public float PlaySound(AudioClip clip, bool loop)
	{
		if (clip == null)
		{
			return 0.0f;
		}
		m_Clip			= clip;
		m_Loop			= loop;
		m_EndTime		= Time.time + clip.length;
		m_FadeOut		= 1.0f;
		m_FadeOutSpeed	= 0.0f;

		m_Audio.clip	= clip;
		m_Audio.loop	= loop;
		ApplyVolume();
		m_Audio.Play();
		return clip.length;
	}

	public void StopSound()
	{
		m_Clip			= null;
		m_FadeOut		= 1.0f;
		m_FadeOutSpeed	= 0.0f;
		m_Audio.Stop();
	}

	/// <summary>
	/// Lowers the sound to silence over the given time, then stops it.
	/// </summary>
	public void FadeOutSound(float seconds)
	{
		if (m_Clip == null)
		{
			return;
		}
		if (seconds <= 0.0f)
		{
			StopSound();
			return;
		}
		m_FadeOutSpeed = 1.0f / seconds;
	}

	public bool IsPlaying(AudioClip clip)
	{
		return clip != null && m_Clip == clip;
	}

	public void SetGlobalVolume(float globalVolume)
	{
		m_GlobalVolume = globalVolume;
		ApplyVolume();
	}

	/// <summary>
	/// Moves the volume to the target over the given time.
	/// </summary>
	public void SetVolume(float targetVolume, float seconds)
	{
		m_TargetVolume = targetVolume;
		if (seconds <= 0.0f)
		{
			m_Volume = targetVolume;
			ApplyVolume();
			return;
		}
		m_VolumeSpeed = Mathf.Abs(targetVolume - m_Volume) / seconds;
	}

	void ApplyVolume()
	{
		if (m_Audio != null)
		{
			m_Audio.volume = m_Volume * m_GlobalVolume * m_FadeOut;
		}
	}
}
