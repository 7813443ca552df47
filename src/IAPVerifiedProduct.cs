/// <summary>
/// A paid product as its receipt tells it: the store's transaction and the data that proves it.
/// </summary>
public class IAPVerifiedProduct
{
	public string productId = string.Empty;
	public string transactionId = string.Empty;
	public string[] validationData = new string[0];

	/// <summary>
	/// A new empty product each time, so that no caller changes another's.
	/// </summary>
	public static IAPVerifiedProduct EmptyProduct
	{
		get { return new IAPVerifiedProduct(); }
	}
}
