// Stand-in for the Cardboard VR SDK's head tracker (CardboardHead), a component on the main camera: it keeps the correction it is given.
using UnityEngine;

public class CardboardHead : MonoBehaviour
{
	public Quaternion correction = Quaternion.identity;
}
