/// <summary>
/// In-app purchase records and results. Buying itself goes through the billing plugin.
/// </summary>
public static class IAP
{
	/// <summary>
	/// One completed store transaction, as GameSave keeps it under "IAPTransactions".
	/// </summary>
	public class Transaction
	{
		public string TransactionId { get; set; }

		public string[] ProductIds { get; set; }
	}

	public enum E_Buy
	{
		Success,
		Failed,
		Cancelled,
	}
}
