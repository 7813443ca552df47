public struct GooglePurchaseReceiptPayload
{
    public string json, signature;

    /// <summary>
    /// The order is always json first, then signature.
    /// </summary>
    public string[] toArrayString()
    {
        return new string[] { json, signature };
    }
}
