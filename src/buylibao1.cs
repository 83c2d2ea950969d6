/*
 * Once PlayerPrefs moto_race is 1, Update sets the Price label to text id 8127 and clicks stop
 * calling Buy, which is passed moto_race.
 */
using UnityEngine;

public class buylibao1 : MonoBehaviour
{
	private GuiText s;

	private void Start()
	{
		this.s = base.transform.FindChild("Price").GetComponent<GuiText>();
	}

	private void Update()
	{
		if (PlayerPrefs.GetInt("moto_race") == 1)
		{
			this.s.TextID = 8127;
		}
	}

	private void OnMouseDown()
	{
		if (this.s.TextID != 8127)
		{
			Plugin_Miririo.Instance.Buy("限时礼包-运动摩托车", null, "moto_race", "限时礼包-运动摩托车", true);
		}
	}
}
