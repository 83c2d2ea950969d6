/*
 * Clicking hides bargain_DaVinci01, looked up as a child of this object's grandparent.
 */
using UnityEngine;

public class closeDavinci : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnMouseDown()
	{
		base.transform.Find("../../bargain_DaVinci01").GetComponent<Transform>().gameObject.SetActive(false);
	}
}
