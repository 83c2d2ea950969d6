// Stand-in for the engine's UnityEngine.Events: persistent-less UnityEvents; the one that is invoked keeps a real listener list.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	/// <summary>
	/// Nothing invokes it, so it keeps no listeners.
	/// </summary>
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_Listeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (var call in m_Listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}
