/*
 * Base for screen widgets that claim the first touch when it starts inside m_Rect. Each widget
 * registers with the player's input controller on Start and unregisters on destroy. OnPress sets
 * the claim, OnDrag reports true only while the claimed touch is held, and OnRelease reports true
 * and clears the claim when it lifts.
 */
using UnityEngine;

public abstract class GuiWidgetBase : MonoBehaviour
{
	protected Rect m_Rect;
	protected bool m_Press0_Pressed;

	protected GuiWidgetBase() {}

	protected void Start()
	{
		Player.Instance.guiInputController.RegisterWidget(this);
	}

	protected void OnDestroy()
	{
		Player.Instance.guiInputController.UnregisterWidget(this);
	}

	public virtual bool OnPress(InputState state)
	{
		if (!enabled)
		{
			return false;
		}

		if (state.Press0_State == E_PressState.Down && ContainsScreenPoint(state.Press0_Position))
		{
			m_Press0_Pressed = true;
			
			return true;
		}
		
		return false;
	}

	public virtual bool OnDrag(InputState state)
	{
		if (!enabled)
		{
			return false;
		}
		
		if(m_Press0_Pressed && state.Press0_State == E_PressState.Pressed)
		{
			return true;
		}

		return false;
	}

	public virtual bool OnRelease(InputState state)
	{
		if (!enabled)
		{
			return false;
		}

		if(m_Press0_Pressed && state.Press0_State == E_PressState.Up)
		{
			m_Press0_Pressed = false;

			return true;
		}

		return false;
	}

	public bool ContainsScreenPoint(Vector2 pos)
	{
		// The y value is flipped because screen input is measured from the bottom while m_Rect
		// uses GUI coordinates from the top; on a 320-pixel-high screen, a touch at y 300 is
		// tested as 20.
		pos.y = Screen.height - pos.y;
		
		return m_Rect.Contains(pos);		
	}
}
