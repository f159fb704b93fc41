using UnityEngine;

public class URLManager : MonoBehaviour
{
	
	void Awake()
	{
		//Evita que se destruya al cambiar de escena
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Only logs the URL; nothing in this class calls it.
	/// </summary>
	private void HandleOpenURL(string url)
	{
		Debug.Log("Opened WWW "+ url);
	}
}
