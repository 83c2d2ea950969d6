/*
 * Backgrounds add themselves when they wake and drop out when destroyed; adding one that is
 * already listed does nothing.
 */
using System.Collections.Generic;

/// <summary>
/// The photo studio's backgrounds, in id order.
/// </summary>
public class BackgroundManager
{
	private readonly List<BackgroundBase> m_Backgrounds = new List<BackgroundBase>();

	public List<BackgroundBase> backgrounds
	{
		get { return m_Backgrounds; }
	}

	public void RegisterBackground(BackgroundBase background)
	{
		if (m_Backgrounds.Contains(background))
		{
			return;
		}

		m_Backgrounds.Add(background);
		// List.Sort is unstable, so backgrounds with equal ids may swap.
		m_Backgrounds.Sort((b1, b2) => b1.id.CompareTo(b2.id));
	}

	public void UnregisterBackground(BackgroundBase background)
	{
		m_Backgrounds.Remove(background);
	}
}
