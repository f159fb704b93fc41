/*
 * Saves and loads any object in PlayerPrefs as a JSON string through JsonFx.
 */
using UnityEngine;
using JsonFx.Json;

public class PRINOTRAExtensions
{
	 public static T GetObjectPrefs<T>(string key){
		// A missing key, an empty string or a failed parse all return default(T), which is null
		// for reference types; failures are only logged.
		T obj = default(T);
		string prefString = PlayerPrefs.GetString(key, string.Empty);
		if	(!string.IsNullOrEmpty(prefString)){
			try{
				obj = JsonReader.Deserialize<T>(prefString);
			}catch(System.Exception e){
				Debug.LogWarning("GetObjectPrefs:Deserialize error: "+e.Message);
			}
		}
		
		return obj;
	}
	
	public static void SetObjectPrefs(string key, object obj){
		try{
			PlayerPrefs.SetString(key, JsonWriter.Serialize(obj));
		}catch(System.Exception e){
			Debug.LogWarning("SetObjectPrefs: Serialize error "+e.Message);
		}
	}
    
}
