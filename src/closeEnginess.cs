/*
 * Clicking hides bargain_Engines01, looked up as a child of this object's grandparent.
 */
using UnityEngine;

public class closeEnginess : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnMouseDown()
	{
		base.transform.Find("../../bargain_Engines01").GetComponent<Transform>().gameObject.SetActive(false);
	}
}
