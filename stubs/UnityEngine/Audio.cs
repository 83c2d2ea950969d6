// Stand-in for the engine's audio sources and particle systems: settings kept, nothing sounds or plays.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public int timeSamples { get; set; }
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }

		/// <summary>
		/// Never playing: no sound is produced.
		/// </summary>
		public bool isPlaying
		{
			get { return false; }
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class ParticleSystem : Component
	{
		public bool loop { get; set; } = true;

		/// <summary>
		/// Never playing: no particles are simulated.
		/// </summary>
		public bool isPlaying
		{
			get { return false; }
		}

		public void Play(bool withChildren)
		{
		}

		public void Stop()
		{
		}

		public void Stop(bool withChildren)
		{
		}
	}
}
