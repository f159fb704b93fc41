using System.Collections;
using UnityEngine;
using P31.ExtensionMethods;


public class GUICraft : GUIEstadoBase
{
    /// <summary>
    /// Object of the button that gives access to the objects.
    /// </summary>
    public GameObject btnObjetos;

    /// <summary>
    /// Object of the button that gives access to the materials.
    /// </summary>
    public GameObject btnMateriales;

    /// <summary>
    /// Object of the button that gives access to the client provider (Material store)
    /// </summary>
    public GameObject btnSobres;

    /// <summary>
    /// Camera in game's scene.
    /// </summary>
    public UnityEngine.Camera CamaraJugador;

	public override void BeginState()
	{
		base.BeginState();
		pnFullScreen.MostrarFondo("fondocrafting");
		StartCoroutine(OcultarBotonesBloqueados());
        // The player camera is enabled only while this state is active. EndState disables it
        // again.
        CamaraJugador.enabled = true;
	}

	public override void EndState()
	{
		base.EndState();
        CamaraJugador.enabled = false;
	}
	
	/// <summary>
	/// Polls once a second until the player's level is nonzero. Until then the three buttons keep
	/// whatever active state they had. After that, each button is shown only if its section is
	/// permitted.
	/// </summary>
	IEnumerator OcultarBotonesBloqueados()
	{
		while (DatosJugador.Jugador.recursos.nivel == 0)
        {
            yield return new WaitForSeconds(1);
        }
		NGUITools.SetActive(btnObjetos, BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.crafting));
        NGUITools.SetActive(btnMateriales, BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.crafting_materiales));
        NGUITools.SetActive(btnSobres, BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.tienda_materiales));
	}
	
	/// <summary>
    /// Changes the current state to the state that contains all the materials.
    /// </summary>
    public void OnMateriales()
    {
        StateManager.Instance.currentState="GUIMateriales";
    }

    /// <summary>
    /// Changes the current state to the state that contains all the objects.
    /// </summary>
    public void OnObjetos()
    {
        StateManager.Instance.currentState = "GUIObjetos";
    }

    /// <summary>
    /// Changes the current state to the state that contains all the items in the store.
    /// </summary>
    public void OnComprarMateriales()
    {
        StateManager.Instance.currentState = "GUITiendaItems";
    }
}
