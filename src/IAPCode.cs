/// <summary>
/// What the in-app purchase manager answers its callers.
/// </summary>
public enum IAPCode
{
	INITIALIZATION_SUCCESS,
	/// <summary>
	/// The store is not set up: its key is missing, or setup has not finished.
	/// </summary>
	INITIALIZATION_INCOMPLETE,
	INITIALIZATION_FAIL,
	PURCHASE_SUCCESS,
	PURCHASE_FAIL,
	PURCHASE_IN_PROGRESS,
	PRODUCT_UNAVAILABLE,
	RESTORE_SUCCESS,
	RESTORE_NOTHING
}
