/*
 * Drives an idle orbit: a caller runs ComputeAutoRotate each frame, which counts down an
 * inactivity timer and, once it expires, adds yaw and pitch steps to the blackboard's Desire
 * deltas. Drag, paint-drag, photo studio and sticker shop events turn it off while they are
 * active. When they end, they turn it back on with a fresh timer. Camera input only restarts the
 * timer. ResetInputParams is the shared reset, and Start first runs it after subscribing.
 */
using System;
using UnityEngine;

public class CameraAutoRotate : MonoBehaviour
{
	public enum E_StartDirection
	{
		Left    = 0,
		Right   = 1
	}

	[SerializeField]
	private E_StartDirection m_StartDirection;

	private float m_HorizontalAngleDiff;
	/// <summary>
	/// Rises by 0.5 per second up to a cap of 1, so the sweep reaches full speed two seconds after
	/// it starts or reverses.
	/// </summary>
	private float m_HorizontalSpeedFactor;
	private float m_HorizontalDirFactor = 1.0f;

	[SerializeField]
	[Range(1.0f, 60.0f)]
	private float m_InactiveTime = 30.0f;
	[SerializeField]
	[Range(-60.0f, 60.0f)]
	private float m_DefaultVerticalAngle = 20.0f;
	[SerializeField]
	[Range(0.1f, 10.0f)]
	private float m_HorizontalVelocityFactor = 1.0f;
	[Range(0.02f, 1.0f)]
	[SerializeField]
	private float m_VerticalVelocityFactor = 0.1f;
	
	/// <summary>
	/// Start replaces this value with m_InactiveTime through ResetInputParams. Zero means the
	/// camera is rotating.
	/// </summary>
	private float m_InactiveTimer = 7.5f;
	
	/// <summary>
	/// Yaw step in degrees that each frame covers a fraction of; m_HorizontalDirFactor gives its
	/// sign.
	/// </summary>
	static float HORIZONTAL_ANGLE_DIFF = 10.0f;
    
	private bool  m_CanAutorotate = true;

	/// <summary>
	/// Used only for clamping. The caller's areHorizontalLimits flag decides whether the clamp
	/// applies.
	/// </summary>
	private Vector2 m_HorizontalAngleLimits = new Vector2(-360.0f, 360.0f);

	#region Getters/Setters
	public bool isRotating
	{
		get { return m_CanAutorotate && m_InactiveTimer <= 0.0f; }
		set
		{
			SetIsRotating(value);
		}
	}
	#endregion

	void Start()
	{
		if(null != Game.Instance)
		{
			// event subscription
			Game.Instance.PaintChanged			+= OnPaintChanged;
			Game.Instance.PaintDragEnds			+= OnPaintDragEnds;
			Game.Instance.PaintDragBegins		+= OnPaintDragBegins;
			Game.Instance.ShowPhotoStudio		+= OnShowPhotoStudio;
			Game.Instance.ShowStickerShop		+= OnShowStickerShop;
		}

		if(null != Player.Instance)
		{
			// event subscription
			Player.Instance.DragEnds						+= OnDragEnds;
			Player.Instance.DragBegins						+= OnDragBegins;
			Player.Instance.cameraInputController.InputControllerWasSomeInput += OnInputControllerWasSomeInput;
		}

		ResetInputParams();
	}

	void OnDestroy()
	{
		if(null != Player.Instance)
		{
			if(Player.Instance.DragEnds != null)
			{
				// event unSubscription
				Player.Instance.DragEnds -= OnDragEnds;
			}

			if(Player.Instance.DragBegins != null)
			{
				// event unSubscription
				Player.Instance.DragBegins -= OnDragBegins;
			}

			if(Player.Instance.cameraInputController.InputControllerWasSomeInput != null)
			{
				// event unSubscription
				Player.Instance.cameraInputController.InputControllerWasSomeInput -= OnInputControllerWasSomeInput;
			}
		}

		if(null != Game.Instance)
		{
			if(Game.Instance.PaintChanged != null)
			{
				// event unSubscription
				Game.Instance.PaintChanged		-= OnPaintChanged;
			}

			if(Game.Instance.PaintDragEnds != null)
			{
				// event unSubscription
				Game.Instance.PaintDragEnds		-= OnPaintDragEnds;
			}

			if(Game.Instance.PaintDragBegins != null)
			{
				// event unSubscription
				Game.Instance.PaintDragBegins	-= OnPaintDragBegins;
			}

			if(Game.Instance.ShowPhotoStudio != null)
			{
				// event unSubscription
				Game.Instance.ShowPhotoStudio	-= OnShowPhotoStudio;
			}

			if(Game.Instance.ShowStickerShop != null)
			{
				// event unSubscription
				Game.Instance.ShowStickerShop	-= OnShowStickerShop;
			}
		}
	}

	public void SetHorizontalAngleLimits(Vector2 horizonalAngleLimits)
	{
		m_HorizontalAngleLimits = horizonalAngleLimits;
	}
	
	public void ComputeAutoRotate(bool areHorizontalLimits, BlackBoard blackBoard, Vector2 cameraFTAngle, float inputSensitivity)
	{        
		if(m_CanAutorotate)
		{
			m_InactiveTimer -= Time.deltaTime;
			
			if(0.0f > m_InactiveTimer)
			{
				m_InactiveTimer = 0.0f;
				
				m_HorizontalAngleDiff = HORIZONTAL_ANGLE_DIFF * m_HorizontalDirFactor;
				m_HorizontalSpeedFactor = Mathf.Min(m_HorizontalSpeedFactor + 0.5f * Time.deltaTime, 1.0f);

				// The clamp bounds the step by the distance left to each limit. Example: with
				// limits set to (-180, 0) and a yaw of -0.05, the range is [-179.95, 0.05], so a
				// +10 step shrinks to 0.05. Being under 0.1, it flips the sign and restarts the
				// speed ramp from zero.
				if (areHorizontalLimits)
				{
					// clamp it in it’s possible boundaries.
					m_HorizontalAngleDiff = Mathf.Clamp(m_HorizontalAngleDiff, m_HorizontalAngleLimits.x - cameraFTAngle.x, m_HorizontalAngleLimits.y - cameraFTAngle.x);

					// if we’re close enough reset the direction.
					if (Mathf.Abs(m_HorizontalAngleDiff) < 0.1f)
					{
						m_HorizontalDirFactor = (0.0f <= m_HorizontalDirFactor) ? -1.0f : 1.0f;
						m_HorizontalSpeedFactor = 0.0f;
					}
				}

				// Lerp(x, x + diff, t) minus x equals diff * t, so this adds diff * t to
				// HorizontalDelta. For example, diff 10, both factors 1, deltaTime 0.02 and
				// sensitivity 1 add +0.2 degrees. Mathf.Lerp clamps t to [0, 1].
				blackBoard.Desire.HorizontalDelta -= cameraFTAngle.x - Mathf.Lerp(cameraFTAngle.x, cameraFTAngle.x + m_HorizontalAngleDiff, m_HorizontalVelocityFactor * m_HorizontalSpeedFactor * Time.deltaTime / inputSensitivity);
				// Same pattern for pitch: it adds (m_DefaultVerticalAngle - y) * t, pulling the
				// pitch toward the default each frame. For example, y 40, default 20, factor 0.1
				// and deltaTime 0.02 add -0.04.
				blackBoard.Desire.VerticalDelta -= cameraFTAngle.y - Mathf.Lerp(cameraFTAngle.y, m_DefaultVerticalAngle, m_VerticalVelocityFactor * Time.deltaTime / inputSensitivity);
			}
		}
	}
	
	public void ResetInputParams()
	{
		m_InactiveTimer				= m_InactiveTime;
		m_HorizontalSpeedFactor		= 0.0f;
		
		switch(m_StartDirection)
		{
			case E_StartDirection.Left:		m_HorizontalDirFactor = 1.0f; break;
			case E_StartDirection.Right:	m_HorizontalDirFactor = -1.0f; break;
		}
	}

	/// <summary>
	/// Turning it on resets the params and then zeroes the timer, so rotation begins on the next
	/// ComputeAutoRotate without waiting.
	/// </summary>
	private void SetIsRotating(bool state)
	{
		// if inactive time is negative never turn it on.
		if(state && m_InactiveTime < 0.0f)
		{
			return;
		}

		if(!state && !m_CanAutorotate)
		{
			return;
		}

		m_CanAutorotate = state;
		
		if(m_CanAutorotate)
		{
			ResetInputParams();
			m_InactiveTimer = 0.0f;
		}
	}

	/// <summary>
	/// Leaves m_CanAutorotate alone but restarts the countdown, so rotation pauses until
	/// m_InactiveTime seconds pass without input.
	/// </summary>
	private void OnInputControllerWasSomeInput()
	{
		ResetInputParams();
	}

	private void OnPaintChanged(Paint currentPaint)
	{}

	private void OnPaintDragEnds(Paint currentPaint)
	{
		m_CanAutorotate = true;
		ResetInputParams();
	}

	private void OnPaintDragBegins(Paint currentPaint)
	{
		m_CanAutorotate = false;
	}

	private void OnShowPhotoStudio(bool show)
	{
		if(show)
		{
			m_CanAutorotate = false;
		}
		else
		{
			m_CanAutorotate = true;
			ResetInputParams();
		}		
	}

	private void OnShowStickerShop(bool show)
	{
		if(show)
		{
			m_CanAutorotate = false;
		}
		else
		{
			m_CanAutorotate = true;
			ResetInputParams();
		}
	}

	private void OnDragEnds(Group originalGroup, Group draggedGroup, bool successfullyPlaced)
	{
		m_CanAutorotate = true;
		ResetInputParams();
	}

	private void OnDragBegins(Group originalGroup, Group draggedGroup)
	{
		m_CanAutorotate = false;
	}
}
