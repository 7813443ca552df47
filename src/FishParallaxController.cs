/*
 * On each onUpdate call it forwards the player's position and vertical speed to every parallax
 * fish, and does nothing while the game is paused.
 */
using UnityEngine;

public class FishParallaxController : MonoBehaviour 
{
	public FishParallaxScrolling[] m_fishParallaxs;
	
	private int i = 0;
	
	// Use this for initialization
	void Start () 
	{
		useGUILayout = false;
	}
	
	// Update is called by background controller
	public void onUpdate() 
	{
		if (GameSystem.IsPaused) {
			return;
		}
		
		for (i = 0; i < m_fishParallaxs.Length; i++) {
			m_fishParallaxs[i].updateFunc(MonoSingleton<PlayerControlSystem>.Instance.m_transform.position, MonoSingleton<PlayerControlSystem>.Instance.YSpeed);
		}
	}
}
