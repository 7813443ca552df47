using UnityEngine;

/// <summary>
/// The prefabs that the game makes at run time from more than one place; kept across scene loads.
/// </summary>
public class PrefabManager : MonoSingleton<PrefabManager>
{
	/// <summary>
	/// The "3, 2, 1" shown before play goes on after a pause or a revive.
	/// </summary>
	public GameObject m_readyCounter;

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
	}
}
