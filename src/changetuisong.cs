/*
 * Stores itself in the static cts on Start so other code can reach this instance.
 */
using UnityEngine;

public class changetuisong : MonoBehaviour
{
	public static changetuisong cts;

	public Texture s;

	private void Start()
	{
		changetuisong.cts = this;
	}

	private void Update()
	{
	}

	public void ChangeTS()
	{
	}

	public void closeTS()
	{
	}
}
