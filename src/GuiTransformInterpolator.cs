using System;
using UnityEngine;

/// <summary>
/// Moves a GUI element between two poses over a duration: its rest pose, taken by Initialize, and the pose
/// given by the offset, scale, rotation and alpha set on the component (or a target rect). Playing forward
/// goes from that pose to the rest pose, playing in reverse from the rest pose to it. An element may carry
/// several, told apart by name.
/// </summary>
[AddComponentMenu("Gui/Animation/GuiTransformInterpolator")]
public class GuiTransformInterpolator : MonoBehaviour
{
	[SerializeField] private string m_Name = string.Empty;
	[SerializeField] private float m_Duration = 0.3f;
	[SerializeField] private Vector2 m_Offset;
	[SerializeField] private Vector2 m_Scale = Vector2.one;
	[SerializeField] private float m_Rotation;
	[SerializeField, Range(0f, 1f)] private float m_Alpha = 1f;

	public event Action<GuiTransformInterpolator> InterpolatorDone;
	public event Action<GuiTransformInterpolator> InterpolatorReverseDone;

	[NonSerialized] private bool m_Initialized;
	[NonSerialized] private Rect m_RestPosition;
	[NonSerialized] private Vector2 m_RestScale;
	[NonSerialized] private float m_RestRotation;
	[NonSerialized] private float m_RestAlpha;
	[NonSerialized] private Rect m_TargetPosition;
	[NonSerialized] private bool m_HasTargetPosition;
	[NonSerialized] private bool m_Playing;
	[NonSerialized] private bool m_Reverse;
	[NonSerialized] private float m_Time;

	/// <summary>
	/// The interpolator of that name on the element, or null.
	/// </summary>
	public static GuiTransformInterpolator FindByName(GuiBehaviour owner, string name)
	{
		if (owner == null)
		{
			return null;
		}

		foreach (GuiTransformInterpolator interpolator in owner.GetComponents<GuiTransformInterpolator>())
		{
			if (interpolator.m_Name == name)
			{
				return interpolator;
			}
		}

		return null;
	}

	public bool initialized
	{
		get { return m_Initialized; }
	}

	public float duration
	{
		get { return m_Duration; }
	}

	/// <summary>
	/// Takes the element's current pose as its rest pose.
	/// </summary>
	public void Initialize()
	{
		GuiBehaviour behaviour = GetComponent<GuiBehaviour>();
		GuiTransform guiTransform = behaviour != null ? behaviour.GuiTransform : GetComponent<GuiTransform>();

		m_RestPosition = guiTransform.LocalPosition;
		m_RestScale = guiTransform.LocalScale;
		m_RestRotation = guiTransform.LocalRotation;
		m_RestAlpha = behaviour != null ? behaviour.FadeAlpha : 1f;
		m_Initialized = true;
	}

	/// <summary>
	/// The rect the element moves to away from its rest pose, instead of the offset.
	/// </summary>
	public void SetTargetPos(Rect position)
	{
		m_TargetPosition = position;
		m_HasTargetPosition = true;
	}

	public void Play()
	{
		Play(false, false);
	}

	public void Play(bool reverse)
	{
		Play(reverse, false);
	}

	/// <summary>
	/// Plays forward (to the rest pose) or in reverse (away from it); immediately puts the element at the
	/// end at once.
	/// </summary>
	public void Play(bool reverse, bool immediately)
	{
		if (!m_Initialized)
		{
			Initialize();
		}

		m_Reverse = reverse;
		m_Time = 0f;
		m_Playing = true;

		if (immediately || m_Duration <= 0f)
		{
			m_Time = m_Duration;
			Step();
		}
	}

	public void Stop()
	{
		m_Playing = false;
	}

	protected void Update()
	{
		if (!m_Playing)
		{
			return;
		}

		m_Time += Time.deltaTime;

		Step();
	}

	private void Step()
	{
		float t = m_Duration > 0f ? Mathf.Clamp01(m_Time / m_Duration) : 1f;

		Apply(m_Reverse ? t : 1f - t);

		if (t < 1f)
		{
			return;
		}

		m_Playing = false;

		Action<GuiTransformInterpolator> done = m_Reverse ? InterpolatorReverseDone : InterpolatorDone;

		if (done != null)
		{
			done(this);
		}
	}

	/// <summary>
	/// Puts the element between its rest pose (0) and the other pose (1).
	/// </summary>
	private void Apply(float away)
	{
		GuiBehaviour behaviour = GetComponent<GuiBehaviour>();
		GuiTransform guiTransform = behaviour != null ? behaviour.GuiTransform : GetComponent<GuiTransform>();
		Rect other = m_RestPosition;

		if (m_HasTargetPosition)
		{
			other = m_TargetPosition;
		}
		else
		{
			other.x += m_Offset.x;
			other.y += m_Offset.y;
		}

		guiTransform.LocalPosition = new Rect(
			Mathf.Lerp(m_RestPosition.x, other.x, away),
			Mathf.Lerp(m_RestPosition.y, other.y, away),
			Mathf.Lerp(m_RestPosition.width, other.width, away),
			Mathf.Lerp(m_RestPosition.height, other.height, away));
		guiTransform.LocalScale = new Vector2(
			Mathf.Lerp(m_RestScale.x, m_RestScale.x * m_Scale.x, away),
			Mathf.Lerp(m_RestScale.y, m_RestScale.y * m_Scale.y, away));
		guiTransform.LocalRotation = Mathf.Lerp(m_RestRotation, m_RestRotation + m_Rotation, away);

		if (behaviour != null)
		{
			behaviour.FadeAlpha = Mathf.Lerp(m_RestAlpha, m_Alpha, away);
		}
	}
}
