/*
 * Click handler for a news entry or advertising banner. A banner with a link opens it in the
 * browser. A news entry instead navigates inside the game: it switches state directly if its level
 * is already loaded, or else stores the target state in PlayerPrefs and loads the level. With no
 * section, its link is opened.
 */
using UnityEngine;

public class AccionesNoticia : MonoBehaviour {
	
	public NoticiaNews NoticiaAsociada;
	
	public BannerPublicidadNoticias BannerAsociado;
	
	public void OnClick()
	{
		// A banner takes priority; if one is assigned, the news entry is not used at all.
		if (BannerAsociado != null)
		{
			if (!string.IsNullOrEmpty(BannerAsociado.enlace))
			{
				Application.OpenURL(BannerAsociado.enlace);	
			}	
			
		}
		else if (NoticiaAsociada != null)
		{
			if (!string.IsNullOrEmpty(NoticiaAsociada.seccion))
			{
				if(!string.IsNullOrEmpty(NoticiaAsociada.subseccionextra)){
					// Stored for the destination screen to read, in both the same-level and
					// other-level paths.
					PlayerPrefs.SetString("redireccion_extra", NoticiaAsociada.subseccionextra);
				}
				
				if (StateManager.loadedLevelName == NoticiaAsociada.seccion)
				{
					// subseccion
					if (!string.IsNullOrEmpty(NoticiaAsociada.subseccion))
					{
						StateManager.Instance.currentState = NoticiaAsociada.subseccion;	
					}
					
				}
				else
				{
					// subseccion
					if (!string.IsNullOrEmpty(NoticiaAsociada.subseccion))
					{
						// The level is about to reload, so the target state goes through
						// PlayerPrefs for StateManager to read as its initial state.
						PlayerPrefs.SetString("StateManager_InitialState", NoticiaAsociada.subseccion);
					}
					StateManager.Instance.LoadLevel(NoticiaAsociada.seccion);
				}
				
			}
			else if (!string.IsNullOrEmpty(NoticiaAsociada.enlace))
			{
				Application.OpenURL(NoticiaAsociada.enlace);
			}
		}
				
	}
}
