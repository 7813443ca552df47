/// <summary>
/// Why iCloud's key-value store changed, as the native plugin reports it (the store's own change
/// reason codes).
/// </summary>
public enum iCloudChangeReason
{
	iCloudServerChange = 0,
	iCloudAccountChange = 3
}
