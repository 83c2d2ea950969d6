/*
 * Builds per-country store product links and text ids from three parallel arrays indexed by the
 * integer value of NationalVersion, so their order must match the enum order.
 */
using UnityEngine;

public class AmazonPartnerSettings
{
	public const string AMAZON_LINK_FORMAT = "http://www.amazon{2}/dp/{0}/&tag={1}";

	public enum NationalVersion
	{
		US,
		Canada,
		UK,
		Germany,
		France,
		Spain,
		Italy,
		Brazil,
		_Last
	}

	private static string[] AMAZON_DOMAINS = { ".com", ".ca", ".co.uk", ".de", ".fr", ".es", ".it", ".com.br" };
	private static string[] AMAZON_PARTNER_ID = { "PARTNER_TAG_US", "PARTNER_TAG_CA", "PARTNER_TAG_UK", "PARTNER_TAG_DE", "PARTNER_TAG_FR", "PARTNER_TAG_ES", "PARTNER_TAG_IT", "PARTNER_TAG_BR" };
	/// <summary>
	/// Has one more entry than the enum has countries; GetTextId returns that last entry for _Last.
	/// </summary>
	private static int[] AMAZON_TEXT_ID = { 4210, 4211, 4212, 4213, 4214, 4216, 4217, 4218, 1518 };

	public static string GetUrl(string productID, string version)
	{
		// Enum.Parse throws on a name that is not in the enum; "_Last" parses but is rejected
		// below.
		NationalVersion nationalVersion = (NationalVersion)System.Enum.Parse(typeof(NationalVersion), version);

		if(nationalVersion < NationalVersion._Last)
			return GetUrl(productID, nationalVersion);
		else
			throw new System.ArgumentOutOfRangeException("version", "Amazon National version must be specified!");
	}

	/// <summary>
	/// Format slot {0} takes the product id, {1} the partner tag, {2} the domain, so UK (index 2)
	/// pairs ".co.uk" with the UK tag; _Last would index past the eight-entry arrays.
	/// </summary>
	public static string GetUrl(string productID, NationalVersion version)
	{
		return string.Format(AMAZON_LINK_FORMAT, productID, AMAZON_PARTNER_ID[(int)version], AMAZON_DOMAINS[(int)version]);
	}

	public static int GetTextId(NationalVersion version)
	{
		if(version <= NationalVersion.Brazil)
			return AMAZON_TEXT_ID[(int)version];

		return AMAZON_TEXT_ID[(int)NationalVersion.Brazil + 1];
	}
}
