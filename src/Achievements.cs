using System;
using System.Collections.Generic;

public enum E_ServiceType
{
	NONE,
}

/// <summary>
/// The platform's achievement service. This build has none: the user is never logged in, nothing
/// is downloaded or uploaded, and progress (0..1) is kept in memory for the session.
/// </summary>
public static class Achievements
{
	private static readonly Dictionary<E_AchievementID, float> m_Progress = new Dictionary<E_AchievementID, float>();

	public static void Init()
	{
	}

	public static void Done()
	{
	}

	public static E_ServiceType GetServiceType()
	{
		return E_ServiceType.NONE;
	}

	public static bool IsUserLogged()
	{
		return false;
	}

	/// <summary>
	/// There is no service to log in to, so the callback hears "not logged".
	/// </summary>
	public static void LogUser(Action<bool> callback)
	{
		if (callback != null)
			callback(false);
	}

	public static bool IsDownloadedAchievementsProgresses()
	{
		return false;
	}

	public static void SetAchievementProgress(E_AchievementID id, float progress)
	{
		m_Progress[id] = progress;
	}

	public static float GetAchievementProgress(E_AchievementID id)
	{
		float progress;
		return m_Progress.TryGetValue(id, out progress) ? progress : 0.0f;
	}

	public static bool IsAchievementUnlocked(E_AchievementID id)
	{
		return GetAchievementProgress(id) >= 1.0f;
	}

	public static void UploadAchievements(bool force, bool showProgress)
	{
	}

	public static void ShowAchievements()
	{
	}
}
