// Stand-in for the engine's UnityEngine.EventSystems: the UIBehaviour base and EventTrigger entries (no pointer events are raised).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Base of the UI components. Subclasses override the messages and call these.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class BaseEventData
	{
	}

	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
	}

	/// <summary>
	/// The pointer events an object answers to, each with its own callback.
	/// </summary>
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerEnter;
			public TriggerEvent callback = new TriggerEvent();
		}

		List<Entry> m_Triggers = new List<Entry>();

		/// <summary>
		/// The entries. A copy made by Object.Instantiate keeps their event types with callbacks of
		/// its own: listeners added from code are not copied, as in the engine.
		/// </summary>
		public List<Entry> triggers
		{
			get
			{
				var state = RuntimeState<EventTrigger, Adoption>.Of(this);
				if (!state.m_Done)
				{
					state.m_Done = true;
					var entries = new List<Entry>();
					foreach (var e in m_Triggers)
					{
						entries.Add(new Entry { eventID = e.eventID });
					}
					m_Triggers = entries;
				}
				return m_Triggers;
			}
			set
			{
				RuntimeState<EventTrigger, Adoption>.Of(this).m_Done = true;
				m_Triggers = value;
			}
		}

		sealed class Adoption
		{
			public bool m_Done;
		}
	}
}
