using System;

/// <summary>
/// The shop part of the game settings: limited-time offers.
/// </summary>
public class ShopSettings
{
	/// <summary>
	/// An offer on one package between two UTC times ("yyyy-MM-dd HH:mm:ss"). The default value,
	/// with no package, is "no offer".
	/// </summary>
	public struct ProductOffer
	{
		public string PackageName;
		public string Start;
		public string End;

		public bool IsValidAt(DateTime utcNow)
		{
			DateTime start, end;
			return !string.IsNullOrEmpty(PackageName) &&
				   CloudDateTime.TryParseUtc(Start, out start) && CloudDateTime.TryParseUtc(End, out end) &&
				   start <= utcNow && utcNow < end;
		}
	}

	public ProductOffer[] Offers = new ProductOffer[0];
}
