/// <summary>
/// One Parse server that ParseSetting can pick by name: its app keys and its address.
/// </summary>
[System.Serializable]
public struct ParseServerSet
{
	public string name;
	public string appId;
	public string dotNetKey;
	public string server;
}
