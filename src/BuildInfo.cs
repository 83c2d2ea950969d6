using UnityEngine;

/// <summary>
/// Facts about the build, kept in the asset "BuildInfo" of Resources; without one the assembly
/// version is used.
/// </summary>
public class BuildInfo : ScriptableObject
{
	private static BuildInfo m_Instance;

	public string BuildVersion;

	public static BuildInfo Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = Resources.Load<BuildInfo>("BuildInfo");
			}
			if (m_Instance == null)
			{
				m_Instance = CreateInstance<BuildInfo>();
				m_Instance.BuildVersion = typeof(BuildInfo).Assembly.GetName().Version.ToString();
			}
			return m_Instance;
		}
	}

	public static string Version
	{
		get { return Instance.BuildVersion; }
	}
}
