/*
 * Clicking hides bargain_BornToRide, looked up as a child of this object's grandparent.
 */
using UnityEngine;

public class closeBornToRide : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnMouseDown()
	{
		base.transform.Find("../../bargain_BornToRide").GetComponent<Transform>().gameObject.SetActive(false);
	}
}
