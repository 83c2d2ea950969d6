using System.Collections.Generic;

public enum LogGroup
{
	Monzo,
	TextDatabase,
	AnimEvents,
}

/// <summary>
/// Log groups that can be switched on and off at run time.
/// </summary>
public static class Log
{
	static readonly HashSet<LogGroup> m_EnabledGroups = new HashSet<LogGroup>();

	public static bool IsGroupEnabled(LogGroup group)
	{
		return m_EnabledGroups.Contains(group);
	}

	public static void EnableGroup(LogGroup group)
	{
		m_EnabledGroups.Add(group);
	}

	public static void DisableGroup(LogGroup group)
	{
		m_EnabledGroups.Remove(group);
	}
}
