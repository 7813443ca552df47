/// <summary>
/// The result that the player-services layer (GServiceBase) gives its callers.
/// </summary>
public enum GSCode
{
	SUCCESS,
	FAIL,
	LOGGING_IN,
	NOT_LOGINED,
	NOT_SUPPORTED,
	ALREADY_REPORTED
}
