// Stand-in for the Cardboard VR SDK's stereo rig (StereoController), a component on the main camera: its eyes are the CardboardEye cameras below it.
using UnityEngine;

public class StereoController : MonoBehaviour
{
	public CardboardEye[] Eyes
	{
		get { return GetComponentsInChildren<CardboardEye>(true); }
	}
}
