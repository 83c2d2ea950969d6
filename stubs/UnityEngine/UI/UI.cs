// Stand-in for the engine's UnityEngine.UI widgets: data holders, with Button and Toggle events that really fire.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		/// <summary>
		/// Invoke it to click the button. Listeners belong to this instance: a copy made by
		/// Object.Instantiate starts without them, as in the engine.
		/// </summary>
		public ButtonClickedEvent onClick
		{
			get { return RuntimeState<Button, ButtonClickedEvent>.Of(this); }
		}
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool m_IsOn;

		/// <summary>
		/// Setting a different value fires onValueChanged; setting the same value does nothing.
		/// </summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public ToggleEvent onValueChanged
		{
			get { return RuntimeState<Toggle, ToggleEvent>.Of(this); }
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
	}
}
