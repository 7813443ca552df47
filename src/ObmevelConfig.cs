/// <summary>
/// Holds version fields; nothing in the project reads them.
/// </summary>
public class ObmevelConfig
{
	public int VERSION_CODE;

	public string VERSION_STR;

	public System.Collections.Generic.Dictionary<string, string> VERSION_CONTENT;
}
