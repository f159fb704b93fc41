/*
 * Player profile screen state. BeginState puts the player camera on the General anchor and
 * requests equipment if it is missing. It renders the player through a popup camera into a new
 * render texture shown in the UI and fills the name and position labels. EndState releases that
 * texture and hides the ball. Coroutines wait for pending requests or team data before showing the
 * equipped ball and the skills summary. Update watches a flagged inventory conflict and offers to
 * buy slots for items that did not fit.
 */
using UnityEngine;
using System.Collections;

public class GUIJugador : GUIEstadoBase
{

	public Camera CamaraJugadorPopup;
	public UITexture TexturaJugadorPopup;

	public GameObject Jugador;
	public GameObject SpinnerEquipando;
	public GameObject TexturaJugador;
	public UILabel lbNombre;
	public UILabel lbPosicionDorsal;

	public UITweener AnimacionVentana;
	private bool resolviendoConflictoInventario = false;

	public ResumenHabilidades resumenHabilidades;

	IEnumerator MostrarBalon()
	{
		// The spinner replaces the player image until pending requests resolve.
		NGUITools.SetActive(this.SpinnerEquipando, true);
		NGUITools.SetActive(this.TexturaJugador, false);
		while (DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
		{
			yield return new WaitForEndOfFrame();
		}

		if (this.Jugador != null)
		{
			Character perso_jugador = Jugador.GetComponentInChildren<Character>();
			if (perso_jugador != null)
			{
				Equipo equipo_jugador = DatosJugador.Jugador.equipo;
				perso_jugador.ShowItem(equipo_jugador.balon, "balon");
			}
		}
		NGUITools.SetActive(this.SpinnerEquipando, false);
		NGUITools.SetActive(this.TexturaJugador, true);
	}

	public override void BeginState()
	{
		base.BeginState();

		NGUITools.SetActive(this.SpinnerEquipando, false);
		NGUITools.SetActive(this.TexturaJugador, true);

		ControlesJugador codJugador = (ControlesJugador)this.Jugador.GetComponent (typeof(ControlesJugador));
		codJugador.CambiarZoom(EPosicionesCamaraJugador.General, true);

		if (DatosJugador.Jugador.equipamiento == null)
		{
			DatosJugador.ActualizarEquipamiento();
		}

		this.StartCoroutine(MostrarBalon());

		//Camara Popup
		this.CamaraJugadorPopup.enabled = true;
		// A new 1024x1024 texture with a 16-bit depth buffer is made each time the state begins;
		// EndState destroys it.
		RenderTexture rt = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
		rt.name = this.name;
		rt.Create();
		CamaraJugadorPopup.targetTexture = rt;
		// A full normalized rect makes the camera fill the whole render texture.
		CamaraJugadorPopup.rect = new Rect(0f, 0f, 1.0f, 1.0f);
		this.TexturaJugadorPopup.mainTexture = rt;

		// While the key exists, the tab control default is set to the equipment tab only for the
		// Reactivar broadcast, then deleted so later openings keep their usual tab.
		if (PlayerPrefs.HasKey("ultimo_item_manipulado"))
		{
			PlayerPrefs.SetString("NGUITabControl_Defaulttab", "tab_equipo");
		}
		PanelGUI.BroadcastMessage("Reactivar");
		PlayerPrefs.DeleteKey("NGUITabControl_Defaulttab");

		this.StartCoroutine(InicializarResumenHabilidades());
		
		//Nombre y dorsal
		lbNombre.text = Config.ConfigActual.cuenta.nombreusuario;
		Debug.Log ("El codigo de posicion es " + Config.Cuenta.codigoposicion);
		this.lbPosicionDorsal.text = I18N.GetString (Config.Cuenta.codigoposicion).ToUpper();
	}

	public override void EndState()
	{
		base.EndState();

		// Limpiamos la camara
		this.CamaraJugadorPopup.enabled = false;
		// The texture is detached from the camera before it is destroyed, so the camera is never
		// left targeting a destroyed texture.
		RenderTexture tempRT = CamaraJugadorPopup.targetTexture;
		CamaraJugadorPopup.targetTexture = null;
		DestroyImmediate(tempRT);

		if (this.Jugador != null)
		{
			Character perso_jugador = this.Jugador.GetComponentInChildren<Character>();
			if (perso_jugador)
			{
				perso_jugador.HidePartType("balon");
			}
		}
	}

	public override void Update()
	{
		// Esto solo hace sentido acutalemte en el GUIGestionInventario, pero así se actualiza la checkbox de la opción...
		base.Update();

		// Waiting on all four conditions keeps the inventory-full prompt from stacking over
		// pending requests or other queued messages.
		if(resolviendoConflictoInventario
			&& !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones
				&& !pnFullScreen.IsMostrandoMensaje()
				&& !ColaMensajes.TieneMensajesPendientes())
		{
			// Cleared first, so each OnPosibilidadConflictoInventario(true) yields at most one
			// check and prompt.
			resolviendoConflictoInventario = false;
			if(DatosJugador.Jugador.ItemsNoCaben != null && DatosJugador.Jugador.ItemsNoCaben.Count > 0)
			{
				ColaMensajes.EncolarMensajeInventario(DatosJugador.Jugador.inventario.escudosaumento, OnRespuestaMensajeInventarioLleno);
			}
		}
	}

	IEnumerator InicializarResumenHabilidades()
	{
		while(DatosJugador.Jugador.equipo == null)
		{
			yield return new WaitForEndOfFrame();
		}

		resumenHabilidades.Actualizar();
	}

	// Eventos de los botones

	public void OnCerrar()
	{
		StateManager.Instance.currentState = "GUIPrincipal";
		AnimacionVentana.Toggle();
		AnimacionVentana.eventReceiver = null;
	}

	public void OnRespuestaMensajeInventarioLleno (bool respuesta)
	{
		if(respuesta)
		{
			// Yes buys slots and stores the pending materials; no sends the player to the
			// inventory management state.
			DatosJugador.ComprarSlotsInventarioYGuardarMateriales();
		}
		else
		{
			StateManager.Instance.currentState = "GUIGestionInventario";
		}
	}

	public void OnPosibilidadConflictoInventario(bool sino)
	{
		this.resolviendoConflictoInventario = sino;
	}
	
}
