using UnityEngine;

/// <summary>
/// The single hint line that stays across scenes. A new hint replaces the shown one unless that
/// one has a higher priority; force replaces it anyway. A hint goes away after HINT_DURATION. Its text shows on the
/// GuiText of the child "Label"; a named hint shows none.
/// </summary>
public class StaticHint : SingletonMonoBehaviourPersistent<StaticHint>
{
	/// <summary>
	/// The book sends these as the ints -1, 0 and 1.
	/// </summary>
	public enum E_HintPriority
	{
		Low = -1,
		Medium = 0,
		High = 1,
	}

	/// <summary>
	/// Hints the game shows by name rather than by text ID.
	/// </summary>
	public enum E_Hint
	{
		AssemblyHintOld,
	}

	const float HINT_DURATION = 4.0f;
	const string LABEL = "Label";

	bool			m_Enabled	= true;
	bool			m_Shown;
	int				m_TextId;
	E_Hint			m_Hint;
	bool			m_IsNamedHint;
	E_HintPriority	m_Priority;
	float			m_HideTime;

	/// <summary>
	/// While disabled (in VR), hints are dropped and the shown one is cleared.
	/// </summary>
	public bool isEnabled
	{
		set
		{
			m_Enabled = value;
			if (!m_Enabled)
			{
				Reset();
			}
		}
	}

	public void ShowHint(int textId, bool force, E_HintPriority priority)
	{
		if (textId <= 0 || !CanShow(force, priority))
		{
			return;
		}
		m_TextId		= textId;
		m_IsNamedHint	= false;
		Shown(priority);
		ShowLabel(textId);
	}

	public void ShowHint(E_Hint hint, bool force, E_HintPriority priority)
	{
		if (!CanShow(force, priority))
		{
			return;
		}
		m_Hint			= hint;
		m_IsNamedHint	= true;
		Shown(priority);
		ShowLabel(0);
	}

	/// <summary>
	/// Clears the shown hint.
	/// </summary>
	public void Reset()
	{
		m_Shown		= false;
		m_TextId	= 0;
		ShowLabel(0);
	}

	void Update()
	{
		if (m_Shown && Time.time >= m_HideTime)
		{
			Reset();
		}
	}

	bool CanShow(bool force, E_HintPriority priority)
	{
		return m_Enabled && (force || !m_Shown || priority >= m_Priority);
	}

	void Shown(E_HintPriority priority)
	{
		m_Shown		= true;
		m_Priority	= priority;
		m_HideTime	= Time.time + HINT_DURATION;
	}

	/// <summary>
	/// Shows the text ID on the label; 0 hides it.
	/// </summary>
	void ShowLabel(int textId)
	{
		Transform child = transform.Find(LABEL);
		GuiText label = child != null ? child.GetComponent<GuiText>() : null;
		if (label == null)
		{
			return;
		}
		if (textId != 0)
		{
			label.TextID = textId;
		}
		label.IsVisible = textId != 0;
	}
}
