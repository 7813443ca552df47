using UnityEngine;

/// <summary>
/// A scene system that keeps one instance: Instance finds the one in the scene, and a later copy
/// destroys its GameObject. Unlike MonoSingleton it has no init hook; subclasses set up in Start.
/// </summary>
public abstract class Singleton<T>: MonoBehaviour where T: Singleton<T>
{
	protected static T m_Instance = null;

	public static T Instance
	{
		get 
		{
			if(m_Instance == null)
			{
				m_Instance = (T)FindObjectOfType(typeof(T));
				if(m_Instance == null) 
				{
					Debug.LogError("Missing Singleton: " + typeof(T).ToString());
				}
			}

			return m_Instance;
		}
	}

	void Awake()
	{
		if(m_Instance == null)
		{
			m_Instance = this as T;
		} else if(m_Instance != this)
		{
			Destroy(this.gameObject);
		}
	}

	void OnApplicationQuit(){
		m_Instance = null;
	}
}
