using UnityEngine;

/// <summary>
/// A slider: touching or dragging along it sets Value (0 at the left or bottom end, 1 at the other).
/// </summary>
[AddComponentMenu("Gui/Widget/GuiSlider")]
public class GuiSlider : GuiControl
{
	[SerializeField, Range(0f, 1f)] private float m_Value;

	public float Value
	{
		get { return m_Value; }
	}

	public void SetValue(float value)
	{
		m_Value = Mathf.Clamp01(value);
	}

	protected override void OnHandleEvent()
	{
		base.OnHandleEvent();

		GuiEvent evt = GuiEvent.Current;

		switch (evt.EventType)
		{
		case GuiEvent.Type.TouchBegin:
		case GuiEvent.Type.TouchMoved:
		case GuiEvent.Type.TouchStationary:
		case GuiEvent.Type.TouchEnd:
			if (!IsEnabled)
			{
				return;
			}

			Rect rect = GuiTransform.Position;

			// Canvas y runs down, so a vertical slider grows upwards from its bottom edge.
			if (rect.width >= rect.height)
			{
				SetValue(rect.width > 0f ? (evt.Point.x - rect.xMin) / rect.width : 0f);
			}
			else
			{
				SetValue(rect.height > 0f ? (rect.yMax - evt.Point.y) / rect.height : 0f);
			}

			evt.Used = true;
			break;
		}
	}
}
