// Stand-in for the Cardboard VR SDK's eye camera (CardboardEye): a component that says which eye its camera draws.
using UnityEngine;

public class CardboardEye : MonoBehaviour
{
	public enum Eye
	{
		Left,
		Right,
	}

	public Eye eye;
}
