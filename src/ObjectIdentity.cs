/// <summary>
/// What a game object is, for collision checks: each identity is one shared instance, compared by
/// reference.
/// </summary>
public class ObjectIdentity
{
	/// <summary>
	/// The player's mine, which hooks the fish.
	/// </summary>
	public static readonly ObjectIdentity FISHING_HOOK = new ObjectIdentity();

	private ObjectIdentity()
	{
	}
}
