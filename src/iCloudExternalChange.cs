/// <summary>
/// A change of iCloud's key-value store made outside this device, passed to iCloudAgent's
/// ExternalChanges.
/// </summary>
public class iCloudExternalChange
{
	public iCloudChangeReason Reason;
	public iCloudKeyValueChange[] ChangedKeyValues;
}
