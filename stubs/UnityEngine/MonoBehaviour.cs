// Engine stand-in: UnityEngine.MonoBehaviour (coroutines and Invoke; the frame loop in EngineHost runs them).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_StartQueued;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = EngineHost.CallByName(this, methodName, value == null ? new object[0] : new object[] { value });
			return EngineHost.StartCoroutine(this, result as IEnumerator, methodName);
		}

		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => ReferenceEquals(c, routine)); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.m_MethodName == methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
	}
}
