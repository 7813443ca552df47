/// <summary>
/// Holds version fields; no members read by the shown code.
/// </summary>
public class ObmevelConfig
{
	public int VERSION_CODE;

	public string VERSION_STR;

	public System.Collections.Generic.Dictionary<string, string> VERSION_CONTENT;
}
