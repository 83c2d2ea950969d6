// Stand-in for the engine's Animator: parameters kept as set, no state machine (every state reads as finished).
using System.Collections.Generic;
using System.Text;
using ICSharpCode.SharpZipLib.Checksum;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool loop { get; internal set; }
		public int fullPathHash { get; internal set; }
		public int tagHash { get; internal set; }
	}

	/// <summary>
	/// Holds the values an AnimationEvent passes to the function it calls.
	/// </summary>
	public sealed class AnimationEvent
	{
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
		public string stringParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	/// <summary>
	/// Keeps its parameters so that each Get returns what was Set. Nothing plays: the current
	/// state of every layer is the one last passed to Play, already at its end.
	/// </summary>
	public class Animator : Behaviour
	{
		/// <summary>
		/// Kept per instance: a copy made by Object.Instantiate starts with no parameters set.
		/// </summary>
		sealed class Parameters
		{
			public readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
			public readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
			public readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
			public readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
			public readonly Dictionary<int, int> m_States = new Dictionary<int, int>();
		}

		Parameters Params
		{
			get { return RuntimeState<Animator, Parameters>.Of(this); }
		}

		public float speed { get; set; } = 1f;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public int layerCount
		{
			get { return 1; }
		}

		/// <summary>
		/// The CRC-32 of the name, as the engine's own hash.
		/// </summary>
		public static int StringToHash(string name)
		{
			byte[] data = Encoding.UTF8.GetBytes(name);
			var crc = new Crc32();
			crc.Update(data);
			return (int)crc.Value;
		}

		public void SetBool(string name, bool value)
		{
			Params.m_Bools[StringToHash(name)] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return Params.m_Bools.TryGetValue(StringToHash(name), out value) && value;
		}

		public void SetFloat(string name, float value)
		{
			Params.m_Floats[StringToHash(name)] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return Params.m_Floats.TryGetValue(StringToHash(name), out value) ? value : 0f;
		}

		public void SetInteger(string name, int value)
		{
			Params.m_Ints[StringToHash(name)] = value;
		}

		public int GetInteger(string name)
		{
			int value;
			return Params.m_Ints.TryGetValue(StringToHash(name), out value) ? value : 0;
		}

		/// <summary>
		/// A trigger stays set (GetBool reads true) until reset; no transition consumes it.
		/// </summary>
		public void SetTrigger(string name)
		{
			Params.m_Bools[StringToHash(name)] = true;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			Params.m_LayerWeights[layerIndex] = weight;
		}

		public void Play(int stateNameHash, int layer)
		{
			Params.m_States[layer] = stateNameHash;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			int state;
			Params.m_States.TryGetValue(layerIndex, out state);
			return new AnimatorStateInfo { fullPathHash = state, normalizedTime = 1f };
		}

		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex)
		{
			return new AnimatorClipInfo[0];
		}
	}
}
