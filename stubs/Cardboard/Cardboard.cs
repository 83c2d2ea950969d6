// Stand-in for the Cardboard VR SDK's device object (Cardboard): no headset and no sensor, so the head never turns and the trigger is never pulled.
using UnityEngine;

public class Cardboard
{
	static readonly Cardboard m_SDK = new Cardboard();

	public static Cardboard SDK
	{
		get { return m_SDK; }
	}

	public bool CardboardTriggered
	{
		get { return false; }
	}

	public Quaternion HeadRotation
	{
		get { return Quaternion.identity; }
	}

	public bool VRModeEnabled { get; set; }

	public void Recenter()
	{
	}

	public void OnVRModeEntered()
	{
	}

	public void OnVRModeLeft()
	{
	}
}
