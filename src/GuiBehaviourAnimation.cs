using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// A ready-made animation of an element: sliding in from the right edge of the canvas,
/// or fading out.
/// </summary>
[AddComponentMenu("Gui/Animation/GuiBehaviourAnimation")]
public class GuiBehaviourAnimation : GuiAnimation
{
	public enum AnimationType
	{
		SlideInRight,
		FadeOut,
	}

	[SerializeField] private AnimationType m_Type = AnimationType.SlideInRight;
	[SerializeField] private float m_Duration = 0.3f;

	[System.NonSerialized] private Rect m_RestPosition;
	[System.NonSerialized] private float m_Progress;

	public AnimationType Type
	{
		get { return m_Type; }
	}

	/// <summary>
	/// How far the animation has gone, 0 to 1; the tween drives it.
	/// </summary>
	public float Progress
	{
		get { return m_Progress; }
		set
		{
			m_Progress = value;

			GuiBehaviour behaviour = Behaviour;

			switch (m_Type)
			{
			case AnimationType.SlideInRight:
				GuiCanvas canvas = behaviour.GuiTransform.Canvas;
				float distance = canvas != null ? canvas.Size.x - behaviour.GuiTransform.Position.xMin + m_RestPosition.xMin : 0f;
				Rect position = m_RestPosition;

				position.x += distance * (1f - value);
				behaviour.GuiTransform.LocalPosition = position;
				break;

			case AnimationType.FadeOut:
				behaviour.FadeAlpha = 1f - value;
				break;
			}
		}
	}

	protected override Tweener OnStart()
	{
		m_RestPosition = Behaviour.GuiTransform.LocalPosition;

		Progress = 0f;

		return HOTween.To(this, m_Duration, "Progress", 1f);
	}

	protected override void OnComplete()
	{
		if (m_Type == AnimationType.SlideInRight)
		{
			Behaviour.GuiTransform.LocalPosition = m_RestPosition;
		}
	}
}
