using UnityEngine;

/// <summary>
/// The finger of the tutorial screen that points at what the current step asks for: its image plays its
/// interpolator forward when an animation starts and in reverse when it stops.
/// </summary>
public class TutorialFingerManager : MonoBehaviour
{
	[SerializeField] private GuiImage m_Finger;

	/// <summary>
	/// Starts the finger animation of the current step; true once it runs (always so without a finger).
	/// </summary>
	public bool StartAnimation()
	{
		if (m_Finger == null)
		{
			return true;
		}

		m_Finger.IsVisible = true;
		m_Finger.FadeAlpha = 1f;

		GuiTransformInterpolator interpolator = m_Finger.GetComponent<GuiTransformInterpolator>();

		if (interpolator != null)
		{
			interpolator.Play();
		}

		return true;
	}

	/// <summary>
	/// Stops the finger: hidden at once, or moved back first.
	/// </summary>
	public void StopAnimations(bool immediately)
	{
		if (m_Finger == null || !m_Finger.IsVisible)
		{
			return;
		}

		GuiTransformInterpolator interpolator = m_Finger.GetComponent<GuiTransformInterpolator>();

		if (immediately || interpolator == null)
		{
			if (interpolator != null)
			{
				interpolator.Stop();
			}

			m_Finger.IsVisible = false;
			return;
		}

		interpolator.InterpolatorReverseDone -= OnFingerBack;
		interpolator.InterpolatorReverseDone += OnFingerBack;
		interpolator.Play(true);
	}

	private void OnFingerBack(GuiTransformInterpolator interpolator)
	{
		interpolator.InterpolatorReverseDone -= OnFingerBack;

		m_Finger.IsVisible = false;
	}
}
