using System.Collections;
using UnityEngine;

/// <summary>
/// The full-screen fade over the whole game: FadeIn darkens the screen, FadeOut clears it. The fade runs on
/// its own (callers may yield the returned coroutine to wait for it) and outlives scene loads.
/// </summary>
public static class GuiFader
{
	private static float m_Alpha;
	private static Coroutine m_Fade;

	public static Coroutine FadeIn(float seconds)
	{
		return Fade(1f, seconds);
	}

	public static Coroutine FadeOut(float seconds)
	{
		return Fade(0f, seconds);
	}

	public static void FadeInNow()
	{
		StopFade();

		m_Alpha = 1f;
	}

	private static Coroutine Fade(float target, float seconds)
	{
		StopFade();

		m_Fade = Coroutines.Start(Fade_Coroutine(target, seconds), true);

		return m_Fade;
	}

	private static void StopFade()
	{
		if (m_Fade != null)
		{
			Coroutines.Stop(m_Fade);
			m_Fade = null;
		}
	}

	private static IEnumerator Fade_Coroutine(float target, float seconds)
	{
		float start = m_Alpha;
		float time = 0f;

		while (time < seconds)
		{
			time += Time.deltaTime;
			m_Alpha = Mathf.Lerp(start, target, seconds > 0f ? time / seconds : 1f);

			yield return null;
		}

		m_Alpha = target;
	}
}
