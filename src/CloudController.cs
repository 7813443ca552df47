using UnityEngine;

public class CloudController : MonoBehaviour 
{
	public CloudControl[] m_clouds;
	public GlobalDefination.onActionTime m_update;
	
	protected Transform m_transform;
	
	// Use this for initialization
	void Start () 
	{
		m_transform = transform;
	}
	
	public void startCloudAnimation()
	{
		m_update = onUpdateFunc;
	}
	
	public void stopCloudAnimation()
	{
		m_update = null;
	}
	
	void FixedUpdate()
	{
		// Skips all cloud movement while the controller sits more than one screen height above the
		// player.
		if (m_transform.position.y - MonoSingleton<PlayerControlSystem>.Instance.m_transform.position.y > MonoSingleton<ScreenManager>.Instance.Height) {
			return;
		}
		
		if (m_update != null) {
			// Time.fixedDeltaTime is passed in, so cloud speed is units per second regardless of
			// frame rate.
			m_update(Time.fixedDeltaTime);
		}
	}

	private void onUpdateFunc(float _time)
	{
		for (int i = 0; i < m_clouds.Length; i++) {
			m_clouds[i].updateAnimation(_time);
		}
	}
}
