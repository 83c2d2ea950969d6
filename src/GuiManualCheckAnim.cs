using UnityEngine;

/// <summary>
/// The check mark of the workbench that shows when a page of the assembly manual is finished, once per
/// page: its interpolator plays, and the mark hides again when it has played back.
/// </summary>
public class GuiManualCheckAnim : MonoBehaviour
{
	private Manual m_Manual;
	private int m_LastPage = -1;

	/// <summary>
	/// Forgets the last finished page, so that finishing it again shows the mark again.
	/// </summary>
	public void ResetLastPage()
	{
		m_LastPage = -1;
	}

	protected void Update()
	{
		Manual manual = Game.Instance != null ? Game.Instance.AssemblyManual : null;

		if (manual == m_Manual)
		{
			return;
		}

		Unsubscribe();

		m_Manual = manual;

		if (m_Manual != null)
		{
			m_Manual.PageWasFinished += OnPageWasFinished;
			// Hidden until a page is finished.
			GetComponent<GuiBehaviour>().IsVisible = false;
		}
	}

	protected void OnDestroy()
	{
		Unsubscribe();
	}

	private void Unsubscribe()
	{
		if (m_Manual != null)
		{
			m_Manual.PageWasFinished -= OnPageWasFinished;
		}

		m_Manual = null;
	}

	private void OnPageWasFinished(bool leftPage, int finishedIndex)
	{
		if (finishedIndex == m_LastPage)
		{
			return;
		}

		m_LastPage = finishedIndex;

		GuiBehaviour mark = GetComponent<GuiBehaviour>();
		GuiTransformInterpolator interpolator = GetComponent<GuiTransformInterpolator>();

		if (mark == null)
		{
			return;
		}

		mark.IsVisible = true;

		if (interpolator != null)
		{
			interpolator.InterpolatorDone -= OnShown;
			interpolator.InterpolatorDone += OnShown;
			interpolator.Play();
		}
	}

	private void OnShown(GuiTransformInterpolator interpolator)
	{
		interpolator.InterpolatorDone -= OnShown;
		interpolator.InterpolatorReverseDone -= OnHidden;
		interpolator.InterpolatorReverseDone += OnHidden;
		interpolator.Play(true);
	}

	private void OnHidden(GuiTransformInterpolator interpolator)
	{
		interpolator.InterpolatorReverseDone -= OnHidden;

		GetComponent<GuiBehaviour>().IsVisible = false;
	}
}
