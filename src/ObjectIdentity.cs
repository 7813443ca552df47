/// <summary>
/// What a game object is, for collision checks: each identity is one shared instance, compared by
/// reference.
/// </summary>
public class ObjectIdentity
{
	public static readonly ObjectIdentity FISH = new ObjectIdentity("FISH");
	public static readonly ObjectIdentity ITEM = new ObjectIdentity("ITEM");
	public static readonly ObjectIdentity OBSTACLE = new ObjectIdentity("OBSTACLE");
	/// <summary>
	/// The player's mine, which hooks the fish.
	/// </summary>
	public static readonly ObjectIdentity FISHING_HOOK = new ObjectIdentity("FISHING_HOOK");

	private readonly string m_name;

	private ObjectIdentity(string _name)
	{
		m_name = _name;
	}

	public override string ToString()
	{
		return m_name;
	}
}
