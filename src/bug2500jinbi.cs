/*
 * Logs a fixed message when a mouse press on this object is released.
 */
using UnityEngine;

public class bug2500jinbi : MonoBehaviour
{
	private void OnMouseUp()
	{
		Debug.Log("2500金币");
	}
}
