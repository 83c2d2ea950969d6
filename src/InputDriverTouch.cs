using UnityEngine;

/// <summary>
/// Turns the engine's touches into TouchEvents, one per held finger every frame. Each finger gets
/// the lowest free slot 0..9 as its Id for as long as it is down.
/// </summary>
public class InputDriverTouch : IInputDriver
{
	private const int MAX_TOUCHES = 10;

	private InputManager m_Owner = null;

	private TouchEvent[] m_Touches = new TouchEvent[MAX_TOUCHES];

	/// <summary>
	/// The engine's finger id in each slot, -1 when the slot is free.
	/// </summary>
	private int[] m_FingerIds = new int[MAX_TOUCHES];

	/// <summary>
	/// A finger that was flushed, or that touched down while input was disabled, is not reported
	/// until it lifts.
	/// </summary>
	private bool[] m_Ignored = new bool[MAX_TOUCHES];

	private bool[] m_Seen = new bool[MAX_TOUCHES];

	#region IInputDriver implementation

	void IInputDriver.Initialize(InputManager manager)
	{
		m_Owner = manager;

		for (int i = 0; i < MAX_TOUCHES; ++i)
		{
			m_Touches[i] = new TouchEvent();
			m_Touches[i].Id = i;
			m_FingerIds[i] = -1;
			m_Ignored[i] = false;
		}
	}

	void IInputDriver.Deinitialize(InputManager manager)
	{
		FlushImpl();
		m_Owner = null;
	}

	void IInputDriver.Update()
	{
		float time = Time.time;

		for (int i = 0; i < MAX_TOUCHES; ++i)
		{
			m_Seen[i] = false;
		}

		Touch[] touches = Input.touches;
		for (int t = 0; null != touches && t < touches.Length; ++t)
		{
			Touch touch = touches[t];

			int slot = FindSlot(touch.fingerId);
			bool began = false;

			if (slot < 0)
			{
				// A finger that ends before it was ever seen has nothing to report.
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					continue;
				}

				slot = FindSlot(-1);
				if (slot < 0)
				{
					continue;
				}

				m_FingerIds[slot] = touch.fingerId;
				m_Ignored[slot] = !InputManager.Enabled;
				began = true;
			}

			m_Seen[slot] = true;

			TouchEvent ev = m_Touches[slot];

			if (began)
			{
				ev.Phase = TouchPhase.Began;
				ev.StartPosition = touch.position;
				ev.StartTime = time;
				ev.EndTime = 0.0f;
				ev.DeltaPosition = Vector2.zero;
			}
			else
			{
				ev.Phase = touch.phase == TouchPhase.Began ? TouchPhase.Moved : touch.phase;
				ev.DeltaPosition = touch.position - ev.Position;
			}

			ev.Position = touch.position;
			ev.TapCount = touch.tapCount;
			ev.Type = E_TouchType.Finger;

			bool ended = ev.Phase == TouchPhase.Ended || ev.Phase == TouchPhase.Canceled;
			if (ended)
			{
				ev.EndTime = time;
			}

			m_Touches[slot] = ev;

			Report(slot, ended);
		}

		// A finger the engine dropped without ending it is cancelled.
		for (int i = 0; i < MAX_TOUCHES; ++i)
		{
			if (m_FingerIds[i] < 0 || m_Seen[i])
			{
				continue;
			}

			m_Touches[i].Phase = TouchPhase.Canceled;
			m_Touches[i].DeltaPosition = Vector2.zero;
			m_Touches[i].EndTime = time;

			Report(i, true);
		}
	}

	void IInputDriver.Flush()
	{
		FlushImpl();
	}

	#endregion

	private int FindSlot(int fingerId)
	{
		for (int i = 0; i < MAX_TOUCHES; ++i)
		{
			if (m_FingerIds[i] == fingerId)
			{
				return i;
			}
		}

		return -1;
	}

	private void Report(int slot, bool ended)
	{
		if (!m_Ignored[slot])
		{
			m_Owner.Process_Internal(m_Touches[slot]);
		}

		if (ended)
		{
			m_FingerIds[slot] = -1;
			m_Ignored[slot] = false;
		}
	}

	private void FlushImpl()
	{
		float time = Time.time;

		for (int i = 0; i < MAX_TOUCHES; ++i)
		{
			if (m_FingerIds[i] < 0 || m_Ignored[i])
			{
				continue;
			}

			m_Touches[i].Phase = TouchPhase.Canceled;
			m_Touches[i].DeltaPosition = Vector2.zero;
			m_Touches[i].EndTime = time;

			m_Ignored[i] = true;
			m_Owner.Process_Internal(m_Touches[i]);
		}
	}
}
