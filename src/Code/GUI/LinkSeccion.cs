/*
 * Opens a section and an optional subsection. Within the loaded scene it only switches state.
 * Otherwise it stores the subsection under StateManager_InitialState and loads the scene. An empty
 * section does nothing.
 */
using UnityEngine;

public class LinkSeccion : MonoBehaviour
{
	public string seccion;
	public string subseccion;
	
	public void OnLink()
	{
        OnLink(seccion, subseccion);
    }
    
    public static void OnLink(string sec, string subsec)
    {
		if(!string.IsNullOrEmpty(sec))
		{
			if(StateManager.loadedLevelName == sec)
			{
				if(!string.IsNullOrEmpty(subsec))
				{
                    StateManager.Instance.currentState = subsec;
				}
			}
			else
			{
				if(!string.IsNullOrEmpty(subsec))
				{
					PlayerPrefs.SetString("StateManager_InitialState", subsec);
				}
				
				StateManager.Instance.LoadLevel(sec);
			}
		}
    }
}
