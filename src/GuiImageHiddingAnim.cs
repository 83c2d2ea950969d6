using UnityEngine;

/// <summary>
/// Sends an image away: it fades in to its alpha, then moves to a target centre while scaling and
/// turning to the target, then fades out. Driven by Update; when done, the image is transparent
/// and back at its starting place, scale and rotation.
/// </summary>
public class GuiImageHiddingAnim
{
	private GuiImage m_Image;
	private float m_Alpha;
	private float m_FadeInTime;
	private float m_MainTime;
	private float m_FadeOutTime;

	private bool m_IsPlaying;
	private float m_Time;
	private Vector2 m_StartCenter;
	private Vector2 m_TargetCenter;
	private Vector2 m_StartScale;
	private Vector2 m_TargetScale;
	private float m_StartRotation;
	private float m_TargetRotation;

	public GuiImageHiddingAnim(GuiImage image, float alpha, float fadeInTime, float mainTime, float fadeOutTime)
	{
		m_Image = image;
		m_Alpha = alpha;
		m_FadeInTime = fadeInTime;
		m_MainTime = mainTime;
		m_FadeOutTime = fadeOutTime;
	}

	public float TotalDuration
	{
		get { return m_FadeInTime + m_MainTime + m_FadeOutTime; }
	}

	/// <summary>
	/// The target rotation is in degrees, relative to the image's rotation at the start.
	/// </summary>
	public void Start(Vector2 targetCenter, Vector2 targetScale, float targetRotation, Vector2 originalScale)
	{
		GuiTransform guiTransform = m_Image.GuiTransform;
		m_StartCenter = guiTransform.LocalPosition.center;
		m_TargetCenter = targetCenter;
		m_StartScale = originalScale;
		m_TargetScale = targetScale;
		m_StartRotation = guiTransform.LocalRotation;
		m_TargetRotation = m_StartRotation + targetRotation;
		m_Time = 0f;
		m_IsPlaying = true;

		guiTransform.LocalScale = m_StartScale;
		m_Image.FadeAlpha = (m_FadeInTime > 0f) ? 0f : m_Alpha;
	}

	public void Update(float deltaTime)
	{
		if (!m_IsPlaying)
		{
			return;
		}

		m_Time += deltaTime;
		GuiTransform guiTransform = m_Image.GuiTransform;

		if (m_Time >= TotalDuration)
		{
			m_IsPlaying = false;
			m_Image.FadeAlpha = 0f;
			SetPose(guiTransform, m_StartCenter, m_StartScale, m_StartRotation);
			return;
		}

		if (m_Time < m_FadeInTime)
		{
			m_Image.FadeAlpha = m_Alpha * (m_Time / m_FadeInTime);
			return;
		}

		float mainTime = m_Time - m_FadeInTime;
		if (mainTime < m_MainTime)
		{
			float t = mainTime / m_MainTime;
			m_Image.FadeAlpha = m_Alpha;
			SetPose(guiTransform,
				m_StartCenter + (m_TargetCenter - m_StartCenter) * t,
				m_StartScale + (m_TargetScale - m_StartScale) * t,
				Mathf.Lerp(m_StartRotation, m_TargetRotation, t));
			return;
		}

		SetPose(guiTransform, m_TargetCenter, m_TargetScale, m_TargetRotation);
		m_Image.FadeAlpha = m_Alpha * (1f - (mainTime - m_MainTime) / m_FadeOutTime);
	}

	private static void SetPose(GuiTransform guiTransform, Vector2 center, Vector2 scale, float rotation)
	{
		Rect position = guiTransform.LocalPosition;
		position.center = center;
		guiTransform.LocalPosition = position;
		guiTransform.LocalScale = scale;
		guiTransform.LocalRotation = rotation;
	}
}
