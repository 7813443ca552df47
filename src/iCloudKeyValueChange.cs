/// <summary>
/// One key of iCloud's key-value store that another device changed, with its new value (an int, a
/// float or a string, as NewValueType says; null when the key was removed).
/// </summary>
public class iCloudKeyValueChange
{
	public string Key;
	public iCloudValueType NewValueType;
	public object NewValue;
}
