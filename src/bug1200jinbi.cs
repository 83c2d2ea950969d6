/*
 * Logs a fixed message when a mouse press on this object is released.
 */
using UnityEngine;

public class bug1200jinbi : MonoBehaviour
{
	private void OnMouseUp()
	{
		Debug.Log("1400金币");
	}
}
