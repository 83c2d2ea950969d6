using UnityEngine;

/// <summary>
/// Sits on the product popup's store button: a press opens the product's page in the Amazon store
/// of the player's country.
/// </summary>
public class ShopButtonAction : MonoBehaviour
{
	public string AmazonProductID
	{
		get; set;
	}

	private void Start()
	{
		GetComponent<GuiButton>().Released += OnReleased;
	}

	private void OnReleased(GuiButton button)
	{
		AmazonPartnerSettings.NationalVersion version = Options.Instance.AmazonVersion;
		// _Last means no country chosen yet, for which there is no store.
		if (string.IsNullOrEmpty(AmazonProductID) || version >= AmazonPartnerSettings.NationalVersion._Last)
		{
			return;
		}

		Application.OpenURL(AmazonPartnerSettings.GetUrl(AmazonProductID, version));
	}
}
