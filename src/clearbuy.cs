/*
 * Registers itself as the static clear on Start; clearBuy then hides its NoBuy child object.
 */
using UnityEngine;

public class clearbuy : MonoBehaviour
{
	public static clearbuy clear;

	private void Start()
	{
		clearbuy.clear = this;
	}

	private void Update()
	{
	}

	public void clearBuy()
	{
		base.transform.FindChild("NoBuy").GetComponent<Transform>().gameObject.SetActive(false);
	}
}
