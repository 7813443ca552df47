/// <summary>
/// The type of a changed value in the native plugin's report; a removed key has no value.
/// </summary>
public enum iCloudValueType
{
	iCloudDataNone,
	iCloudDataInt,
	iCloudDataFloat,
	iCloudDataString
}
