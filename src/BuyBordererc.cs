/// <summary>
/// The photo effect or border the player was last offered to buy: the reward key
/// (choosejiangliN) that tishi.tishi1 stores for the purchase.
/// </summary>
public static class BuyBordererc
{
	public static string packename;
}
