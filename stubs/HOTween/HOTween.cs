// Stand-in for the HOTween tweening library (Holoville.HOTween): HOTween.To, Tweener, EaseType, TweenVar.
// A tween really interpolates a float property over time; a hidden runner object advances the tweens on the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutSine,
	}

	/// <summary>
	/// Tweens a float property of a target from its current value to an end value.
	/// </summary>
	public static class HOTween
	{
		static readonly List<Tweener> m_Tweens = new List<Tweener>();
		static HOTweenRunner m_Runner;

		public static Tweener To(object target, float duration, string propertyName, object endValue)
		{
			PropertyInfo property = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Tweener tweener = new Tweener(target, property, duration, Convert.ToSingle(endValue));
			m_Tweens.Add(tweener);

			// a destroyed runner (e.g. after an engine reset) compares equal to null and is made again
			if (m_Runner == null)
			{
				GameObject go = new GameObject("HOTween");
				go.hideFlags = HideFlags.HideAndDontSave;
				UnityEngine.Object.DontDestroyOnLoad(go);
				m_Runner = go.AddComponent<HOTweenRunner>();
			}
			return tweener;
		}

		internal static void Update(float deltaTime)
		{
			for (int i = m_Tweens.Count - 1; i >= 0; i--)
			{
				Tweener tweener = m_Tweens[i];
				if (!tweener.isComplete && !tweener.isKilled)
				{
					tweener.Advance(deltaTime);
				}
				if (tweener.isComplete || tweener.isKilled)
				{
					m_Tweens.Remove(tweener);
				}
			}
		}
	}

	/// <summary>
	/// One running tween. The owner may set its easing, finish it at once (Complete) or drop it (Kill),
	/// and hears of its end through onComplete.
	/// </summary>
	public class Tweener
	{
		readonly object m_Target;
		readonly PropertyInfo m_Property;
		readonly TweenVar m_Var;

		public EaseType easeType = EaseType.Linear;
		public Action onComplete;

		internal bool isComplete { get; private set; }
		internal bool isKilled { get; private set; }

		internal Tweener(object target, PropertyInfo property, float duration, float endValue)
		{
			m_Target = target;
			m_Property = property;
			m_Var = new TweenVar((float)property.GetValue(target), endValue, duration, EaseType.Linear);
		}

		internal void Advance(float deltaTime)
		{
			m_Var.easeType = easeType;
			m_Property.SetValue(m_Target, m_Var.Update(deltaTime, true));
			if (m_Var.elapsed >= m_Var.duration)
			{
				Finish();
			}
		}

		public void Complete()
		{
			if (isComplete || isKilled)
			{
				return;
			}
			m_Var.easeType = easeType;
			m_Property.SetValue(m_Target, m_Var.Update(m_Var.duration, false));
			Finish();
		}

		public void Kill()
		{
			isKilled = true;
		}

		void Finish()
		{
			isComplete = true;
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}

	/// <summary>
	/// A value eased from start to end over a duration; Update moves its clock, by a step (relative) or to a time.
	/// </summary>
	public class TweenVar
	{
		readonly float m_Start;
		readonly float m_End;

		internal float duration;
		internal EaseType easeType;
		public float elapsed;
		public float value;

		public TweenVar(float start, float end, float duration, EaseType easeType)
		{
			m_Start = start;
			m_End = end;
			this.duration = duration;
			this.easeType = easeType;
			value = start;
		}

		public float Update(float time, bool relative)
		{
			elapsed = Math.Min(relative ? elapsed + time : time, duration);
			float t = duration > 0f ? elapsed / duration : 1f;
			if (easeType == EaseType.EaseOutSine)
			{
				t = (float)Math.Sin(t * Math.PI * 0.5);
			}
			value = m_Start + (m_End - m_Start) * t;
			return value;
		}
	}

	/// <summary>
	/// The hidden object whose Update advances every running tween once a frame.
	/// </summary>
	class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
