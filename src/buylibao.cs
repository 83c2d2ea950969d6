/*
 * Update switches the Price label to text id 8127 once Fokker, paintSet_GermanAircraft and
 * stickerSet_Luftwaffe01 are all 1; after that, clicks no longer call Buy.
 */
using UnityEngine;

public class buylibao : MonoBehaviour
{
	private GuiText s;

	private void Start()
	{
		this.s = base.transform.FindChild("Price").GetComponent<GuiText>();
	}

	private void Update()
	{
		if (PlayerPrefs.GetInt("Fokker") == 1 && PlayerPrefs.GetInt("paintSet_GermanAircraft") == 1 && PlayerPrefs.GetInt("stickerSet_Luftwaffe01") == 1)
		{
			this.s.TextID = 8127;
		}
	}

	private void OnMouseDown()
	{
		if (this.s.TextID != 8127)
		{
			Plugin_Miririo.Instance.Buy("限时礼包-福克战斗机", null, null, "限时礼包-福克战斗机", true);
		}
	}
}
