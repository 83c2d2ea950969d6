using System;

/// <summary>
/// The photo contest that the game settings announce. Check tells once when a contest has
/// started and once when it has finished, remembering in GameSave which it already told.
/// </summary>
public sealed class Contest
{
	private static Contest m_Instance;

	public event Action ContestStarted;
	public event Action ContestFinished;

	public static Contest Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new Contest();
			}
			return m_Instance;
		}
	}

	public bool IsActiveNow
	{
		get
		{
			DateTime start, end;
			return GetDates(out start, out end) && IsActive(start, end, CloudDateTime.UtcNow);
		}
	}

	/// <summary>
	/// Returns whether a contest runs now, raising ContestStarted the first time it is seen running
	/// and ContestFinished the first time it is seen over after its start was told.
	/// </summary>
	public bool Check()
	{
		DateTime start, end;
		if (!GetDates(out start, out end))
		{
			return false;
		}

		DateTime now = CloudDateTime.UtcNow;
		bool active = IsActive(start, end, now);

		if (active)
		{
			if (GameSave.ContestNotifiedStartDateTime != start)
			{
				GameSave.ContestNotifiedStartDateTime = start;
				if (ContestStarted != null)
				{
					ContestStarted();
				}
			}
		}
		else if (now >= end && GameSave.ContestNotifiedStartDateTime == start && GameSave.ContestNotifiedEndDateTime != end)
		{
			GameSave.ContestNotifiedEndDateTime = end;
			if (ContestFinished != null)
			{
				ContestFinished();
			}
		}

		return active;
	}

	private static bool IsActive(DateTime start, DateTime end, DateTime now)
	{
		return start <= now && now < end;
	}

	private static bool GetDates(out DateTime start, out DateTime end)
	{
		end = DateTime.MinValue;
		return CloudDateTime.TryParseUtc(GameSettings.Generic.ContestStart, out start) &&
			   CloudDateTime.TryParseUtc(GameSettings.Generic.ContestEnd, out end);
	}
}
