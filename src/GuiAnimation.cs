using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// An animation of the GUI element on the same GameObject; it plays each time the element is shown and
/// stops when it is hidden. A subclass starts its tween in OnStart and tidies up in OnComplete.
/// </summary>
public abstract class GuiAnimation : MonoBehaviour
{
	[SerializeField] private EaseType m_Easing = EaseType.EaseOutSine;

	[System.NonSerialized] private Tweener m_Tweener;

	public GuiBehaviour Behaviour
	{
		get { return GetComponent<GuiBehaviour>(); }
	}

	public EaseType Easing
	{
		get { return m_Easing; }
		set { m_Easing = value; }
	}

	/// <summary>
	/// Ends the animation now, as if it had run to its end.
	/// </summary>
	public void Complete()
	{
		if (m_Tweener != null)
		{
			m_Tweener.Complete();
		}
	}

	/// <summary>
	/// Drops the animation where it is.
	/// </summary>
	public void Stop()
	{
		if (m_Tweener == null)
		{
			return;
		}

		Tweener tweener = m_Tweener;

		m_Tweener = null;
		tweener.Kill();
	}

	protected virtual Tweener OnStart()
	{
		return null;
	}

	protected virtual void OnComplete()
	{
	}

	internal bool IsPlaying_Internal
	{
		get { return m_Tweener != null; }
	}

	internal void Play_Internal()
	{
		Stop();

		Tweener tweener = OnStart();

		if (tweener == null)
		{
			return;
		}

		m_Tweener = tweener;
		tweener.easeType = m_Easing;
		tweener.onComplete = () =>
		{
			if (m_Tweener == tweener)
			{
				m_Tweener = null;
				OnComplete();
			}
		};
	}
}
