/*
 * Gives each subclass T one shared component, taken from the scene, created on demand, or claimed
 * by the first Awake, with Init running once per claimed instance.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T m_Instance;
	
	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if (m_Instance == null)
				{
					Debug.LogWarning("No instance of " + typeof(T).ToString() + ", a temporary one is created.");
					
					// Adding T here runs its Awake at once, which claims the field and calls Init
					// before this assignment stores the same component.
					m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
					m_Instance.tag = "singleton";
					
					if (m_Instance == null)
					{
						Debug.LogError("Problem during the creation of " + typeof(T).ToString());
					}
					else
					{
						DontDestroyOnLoad(m_Instance.gameObject);
					}
				}
				
				else
				{
					// A found instance whose Awake has not run is initialised here; its later
					// Awake sees the field set and skips Init.
					m_Instance.Init();
				}
			}
			
			return m_Instance;
		}
	}
	
	void Awake()
	{
		if (m_Instance == null)
		{
			//If I am the first instance, make me the Singleton
			m_Instance = this as T;
			m_Instance.Init();
		}
	}
	
	
	public virtual void Init()
	{
	}
	
	private void OnApplicationQuit()
	{
		m_Instance = null;
	}
}
