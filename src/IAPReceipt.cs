/// <summary>
/// Holds a purchase receipt: an array of purchases, each with a transaction id and its product ids,
/// plus a signature string.
/// </summary>
public class IAPReceipt
{
	public IAPReceipt()
	{
		this.Purchases = new Purchase[0];
		this.Signature = string.Empty;
	}
	
	public Purchase[] Purchases { get; set; }
	
	public string Signature { get; set; }
	
	public class Purchase
	{
		public Purchase() { }
		
		public string TransactionId { get; set; }
		
		public string[] ProductIds { get; set; }
	}
}
