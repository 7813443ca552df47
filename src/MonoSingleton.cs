/*
 * Gives each subclass a single live component: Instance finds one in the scene on first access,
 * and Awake registers the first one and destroys later duplicates; init runs once when either path
 * sets the instance.
 */
using UnityEngine;

public abstract class MonoSingleton<T>: MonoBehaviour where T: MonoSingleton<T>
{
	protected static T m_Instance = null;

	protected MonoSingleton(){
	
	}
	
	public static T Instance
	{
		get 
		{
			if(m_Instance == null)
			{
				m_Instance = (T)FindObjectOfType(typeof(T));
				if(m_Instance == null) 
				{
					Debug.LogError("Missing MonoSingleton: " + typeof(T).ToString());
				} else 
				{
					m_Instance.init();
				}
			}

			return m_Instance;
		}
	}
	
	/// <summary>
	/// Unlike Instance, this never searches the scene.
	/// </summary>
	public static bool isInstanceReady{
		get{
			return m_Instance != null;
		}
	}
	
	public static void createInstance()
	{
		m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
	}

	void Awake()
	{
		if(m_Instance == null)
		{
			m_Instance = this as T;
			m_Instance.init();
		} else if(m_Instance != this)
		{
			Destroy(this.gameObject);
		}
	}
	
	protected virtual void init(){

	}
	
	/// <summary>
	/// Clearing here makes Instance look the component up again afterwards.
	/// </summary>
	void OnApplicationQuit(){
		m_Instance = null;
	}
}
