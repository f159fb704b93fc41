using UnityEngine;
using System;

/// <summary>
/// Clase que representa los tips (anuncios) a mostrar por pantalla en el juego.
/// </summary>
public class Tip
{
    /// <summary>
    /// Mensaje del tip.
    /// </summary>
    public string mensaje;
	
	/// <summary>
	/// Título del mensaje.
	/// </summary>
	public string titulo;

    /// <summary>
    /// Sección a la que redirige el tip. Misma referencia que en el menu portrait.xml.
    /// </summary>
    public string seccion;

    /// <summary>
    /// Sub-sección dentro de la sección a la que redirige el tip. Misma referencia que en el menu portrait.xml.
    /// </summary>
    public string subseccion;

    /// <summary>
    /// Extra opcional, para pasar alguna variable a la página.
    /// </summary>
    public string subseccionextra;

    /// <summary>
    /// En vez de una sección del menú, se puede especificar una URL de la web para que se abra.
    /// </summary>
    public string enlace;
	
	/// <summary>
	/// Método a llamar cuando el jugador acepta el diálogo para cambiar de sección del juego.
	/// </summary>
	/// <param name="aceptado">Si se ha aceptado.</param>
	public void OnCambiarSeccion(bool aceptado)
	{
		if (!aceptado)
			return; //Ha denegado el cambio de sección
		
		// A section takes priority over a link. When both are empty, nothing happens.
		if (!string.IsNullOrEmpty(seccion))
		{
			GotoSeccion(seccion, subseccion, subseccionextra);
		}
		else if (!string.IsNullOrEmpty(enlace))
		{
			Application.OpenURL(enlace);
		}
	}

    public static void GotoSeccion(string seccion, string subseccion, string extra)
    {
        // The extra value is stored in PlayerPrefs for the target page to read.
        if (!string.IsNullOrEmpty(extra))
            PlayerPrefs.SetString("redireccion_extra", extra);

        // Within the same level, the state switches directly. Otherwise the subsection is stored
        // for StateManager.Start to read once after the load.
        if (StateManager.loadedLevelName == seccion)
        {
            if (!String.IsNullOrEmpty(subseccion))
                StateManager.Instance.currentState = subseccion;
        }
        else
        {
            if (!String.IsNullOrEmpty(subseccion))
                PlayerPrefs.SetString("StateManager_InitialState", subseccion);
            StateManager.Instance.LoadLevel(seccion);
        }
    }
}
