// Stand-in for the engine's UnityEngine.Events: persistent-less UnityEvents with real listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	/// <summary>
	/// Calls its listeners in the order they were added.
	/// </summary>
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_Listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			m_Listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			m_Listeners.Clear();
		}

		public void Invoke()
		{
			foreach (var call in m_Listeners.ToArray())
			{
				call();
			}
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_Listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			m_Listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			m_Listeners.Clear();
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
