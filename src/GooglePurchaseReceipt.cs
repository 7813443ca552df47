/// <summary>
/// A product's receipt as Unity IAP wraps it; for Google Play, Payload is a GooglePurchaseReceiptPayload
/// in JSON.
/// </summary>
public class GooglePurchaseReceipt
{
	public string TransactionID;
	public string Payload;
}
