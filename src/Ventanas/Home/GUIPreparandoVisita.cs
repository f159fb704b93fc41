/*
 * Loads the data for a fan visit before the visit screen opens. On entry it requests the visit
 * data for the fan id stored in preferences and shows the full-screen loader; Init then hands the
 * reply to the visit screen.
 */
using UnityEngine;

public class GUIPreparandoVisita : GUIEstadoBase {
    public GUIPrincipalVisitas Principal = null;

    public override void BeginState () {
        base.BeginState ();

	    if (DatosJugador.Jugador.inventario == null)
	    {
		    DatosJugador.ActualizarInventario();
	    }
	    
        int id = PlayerPrefs.GetInt("idpersonaje_fan_visitar");
        StartCoroutine(UtilidadesRedFans.GetDatosFanVisita(id,Init));
        pnFullScreen.MostrarLoading(true);

    }

    /// <summary>
    /// On success the data and any gift are given to the visit screen before switching to it. On
    /// failure the error is queued and the Options scene is loaded, with the fans screen stored as
    /// its initial state.
    /// </summary>
    public void Init(ErrorRedBase err,DatosFanVisita datos)
    {
        if (err.isOK)
        {
            Principal.datosVisita = datos;

            if (datos.regalo != null)
            {
                Principal.SituarRegalo(datos.regalo);
            }
            StateManager.Instance.currentState = "GUIPrincipalVisitas";
        }
        else
        {
            ColaMensajes.EncolarMensajeBasicoServer(err);
            PlayerPrefs.SetString("StateManager_InitialState","GUIFans");
            StateManager.Instance.LoadLevel("Opciones");
        }

        pnFullScreen.MostrarLoading(false);
    }
}
