/*
 * Drives a team offer selection screen that has two modes, chosen by the Standalone flag.
 * Standalone mode presents the offers pending in the player's league. Creator mode fetches initial
 * offers for the league picked on the league screen. Every selection goes through the
 * OfertaSeleccionada property, then dresses the player character in that team's kit and refreshes
 * the buttons. Premium offers change colours and textures through MutablesOfertaPremium, which
 * keeps the originals so they can be put back. Accepting or refusing sends the choice to the
 * server; on success the league data is processed and the Retos scene is loaded with GUILigas as
 * its first state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Groups the widgets whose look changes while a premium offer is shown. The nullable backup fields
/// hold the original colours and texture, captured the first time the premium look is applied, so
/// DesaplicarOfertaPremium can restore them.
/// </summary>
[Serializable]
public class MutablesOfertaPremium
{
	public UITexture 	txBarraMain;
	public Color 		clBarraMain;
	public UILabel 		lbTemporadas;
	public Color 		clLabelTemporadas;
	public UITexture 	txCuadroBonuses;
	public UITexture 	txCuadroBonusesActual;
	public Texture2D 	txCuadroBonusesPremium;
	public GameObject 	goEfectoFlashes;
	public GameObject 	btnAceptar;
	public GameObject 	btnAceptarEscudos;
	public UILabel lbCosteOfertaPremium;

	/// <summary>
	/// Null means the original colour has not been captured yet. It is never cleared once set, so
	/// the first captured colour is the one that gets restored.
	/// </summary>
	private Color? 		clBarraMainBack;
	private Color? 		clLabelTemporadasBack;
	/// <summary>
	/// One backup shared by both bonus panels: whichever panel is swapped first supplies the
	/// texture, and both panels are restored to it.
	/// </summary>
	public Texture 	txCuadroBonusesPremiumBack;

	/// <summary>
	/// Each backup is taken only while it is still empty. Calling this again on a screen that
	/// already looks premium therefore does not overwrite the originals with premium values.
	/// </summary>
	public void AplicarOfertaPremium(Liga.OfertaEquipo OfertaSeleccionada)
	{
		if (clBarraMainBack == null)
			clBarraMainBack = txBarraMain.color;
		txBarraMain.color = clBarraMain;
		if (clLabelTemporadasBack == null)
			clLabelTemporadasBack = lbTemporadas.color;
		lbTemporadas.color = clLabelTemporadas;
		// The texture is swapped only when both the panel and the premium texture are assigned.
		// Otherwise the panel is left as it is and no backup is taken from it.
		if (txCuadroBonuses != null && txCuadroBonusesPremium != null)
		{
			if (txCuadroBonusesPremiumBack == null)
				txCuadroBonusesPremiumBack = txCuadroBonuses.mainTexture;
			txCuadroBonuses.mainTexture = txCuadroBonusesPremium;
		}
		if (txCuadroBonusesActual != null && txCuadroBonusesPremium != null)
		{
			if (txCuadroBonusesPremiumBack == null)
				txCuadroBonusesPremiumBack = txCuadroBonusesActual.mainTexture;
			txCuadroBonusesActual.mainTexture = txCuadroBonusesPremium;
		}
		if (goEfectoFlashes != null)
			NGUITools.SetActive(goEfectoFlashes, true);

		// N0 adds group separators in the current culture, for example 12500 shows as 12,500 under
		// an English culture.
		lbCosteOfertaPremium.text = OfertaSeleccionada.costeescudos.ToString("N0");
	}

	/// <summary>
	/// Restores only the backups that were captured; any backup still null is skipped. The flashes
	/// effect is hidden whenever it is assigned.
	/// </summary>
	public void DesaplicarOfertaPremium()
	{
		if (clBarraMainBack != null)
			txBarraMain.color = (Color)clBarraMainBack;
		if (clLabelTemporadasBack != null)
			lbTemporadas.color = (Color)clLabelTemporadasBack;
		if (txCuadroBonuses != null && txCuadroBonusesPremiumBack != null)
			txCuadroBonuses.mainTexture = txCuadroBonusesPremiumBack;
		if (txCuadroBonusesActual != null && txCuadroBonusesPremiumBack != null)
			txCuadroBonusesActual.mainTexture = txCuadroBonusesPremiumBack;
		if (goEfectoFlashes != null)
			NGUITools.SetActive(goEfectoFlashes, false);

	}
}


/// <summary>
/// State screen for choosing a team offer. StateManager enters and leaves it through BeginState and
/// EndState.
/// </summary>
public class GUISeleccionarEquipo : GUIEstadoBase
{
 
	/// <summary>
	/// Widgets of the single-offer panel, filled by SetupStandalone.
	/// </summary>
	[Serializable]
	public class InfoOfertaSimple
	{
		public GameObject Panel;
		public UILabel LabelNombre;
		public UILabel LabelDivision;
		public UILabel LabelEscudos;
		public UILabel LabelDinero;
		public UILabel LabelTemporadas;
		public UILabel LabelPosicion;
		public UIEscudoConfigurable Escudo;
		public UIRemoteTexture TexturaPais;
		public UIIncrementos bonusEquipo;
	}

	/// <summary>
	/// Widgets showing the player's current team next to a single offer, for comparison.
	/// </summary>
	[Serializable]
	public class DatosEquipoActualEnOfertas
	{
		public GameObject Panel;
		public UILabel LabelNombre;
		public UILabel LabelDivision;
		public UILabel LabelPosicion;
		public UIEscudoConfigurable Escudo;
		public UIRemoteTexture TexturaPais;
		public UIIncrementos bonusEquipo;
	}

	public Camera CamaraEscena;
	public Camera CamaraJugador;
	public Character PersonajeJugador;
	public ControlesJugador ControlJugador;
	/// <summary>
	/// Offers are written into indexes 0 to 2, so this needs as many entries as offers shown, up to
	/// three.
	/// </summary>
	public SelectorEquipo[] SelectoresEquipo;
	public GameObject BotonAceptar;
	public GameObject BotonCancelar;
	public GameObject BotonAtras;
	public GameObject Spinner;
	public GameObject PanelOfertaMultiple;

	public MutablesOfertaPremium 	ElementosMutablesOfertaPremium = null;
	/// <summary>
	/// Ensures the premium notice is queued at most once for this screen instance.
	/// </summary>
	private bool 			mensajePremiumMostrado = false;

	/// <summary>
	/// El panel con los datos de oferta cuando solo hay que mostrar una oferta. Aún así el panel principal incluye lo de multiple.
	/// </summary>
	public InfoOfertaSimple PanelOfertaSimple;

	public DatosEquipoActualEnOfertas PanelEquipoActual;

	/// <summary>
	/// True shows the offers pending in the current league and contacts the server on accept or
	/// refuse. False is the creator flow, which picks from the initial offers and moves on to
	/// GUIFirmaContrato.
	/// </summary>
	public bool Standalone;

	/// <summary>
	/// The first premium offer ever selected. If a non-premium offer is later accepted, or the
	/// offers are refused, it is reported as rejected.
	/// </summary>
	private Liga.OfertaEquipo _ofertaPremiumMostrada = null;
	/// <summary>
	/// Every assignment passes through this setter, so the first premium offer shown is recorded
	/// and reported once, whichever path selected it.
	/// </summary>
	public Liga.OfertaEquipo OfertaSeleccionada
	{
		get
		{
			return _ofertaSeleccionada;
		}

		set
		{
			_ofertaSeleccionada = value;
			// si no se había mostrado ninguna oferta premium, guardarla y notificarla en analytics
			if (_ofertaPremiumMostrada == null && _ofertaSeleccionada != null && _ofertaSeleccionada.isPremium)
			{
				_ofertaPremiumMostrada = _ofertaSeleccionada;
				GA.API.Design.NewEvent("OfertaPremium:Mostrada:" + _ofertaSeleccionada.costeescudos, _ofertaSeleccionada.costeescudos);
			}
		}
	}
	private Liga.OfertaEquipo _ofertaSeleccionada;
	private bool _ofertaSimple;
	/// <summary>
	/// Additive load of the Prensa_1 scene, started in Awake. SetImagenFotocol waits for it to
	/// finish before looking for the press panel logo.
	/// </summary>
	private AsyncOperation _loadOp;
	/// <summary>
	/// Offers for the multi-offer panel. Null means they are not loaded yet, which
	/// RutinaSetupCreador takes as the signal to fetch them.
	/// </summary>
	private Liga.OfertaEquipo[] _ofertasEquipos;
	
	public override void Awake ()
	{
		base.Awake ();
	
		if (_loadOp == null)
		{
			_loadOp = Application.LoadLevelAdditiveAsync ("Prensa_1");

		}
	
		// rellenar los datos de los equipos
		foreach (var sel in SelectoresEquipo)
			sel.Controlador = this;
	}
	
	/// <summary>
	/// Clears the cached offers so the next creator setup fetches fresh ones. The league screen
	/// calls this before switching here.
	/// </summary>
	public void LimpiarOfertas()
	{
		_ofertasEquipos = null;
		OfertaSeleccionada = null;
	}

	/// <summary>
	/// numOfertas defaults to 1 when no offer array is cached, which is the single-offer case. With
	/// 3 offers, the back button appears once one is selected and the cancel button stays hidden.
	/// </summary>
	private void ActualizarBotones()
	{
		int numOfertas = 1;
	
		if (_ofertasEquipos != null)
			numOfertas = _ofertasEquipos.Length;
	
		NGUITools.SetActive (BotonAceptar, OfertaSeleccionada != null);
	
		if (Standalone)
		{
			NGUITools.SetActive (BotonAtras, numOfertas > 1 && OfertaSeleccionada != null);
			NGUITools.SetActive (BotonCancelar, numOfertas == 1 && OfertaSeleccionada.rechazable == 1);
			
			if (OfertaSeleccionada != null && OfertaSeleccionada.isPremium)
				NGUITools.SetActive (ElementosMutablesOfertaPremium.btnAceptar, OfertaSeleccionada != null && !OfertaSeleccionada.isPremium);
			// The accept-with-shields button is shown only for a premium offer.
			NGUITools.SetActive (ElementosMutablesOfertaPremium.btnAceptarEscudos, OfertaSeleccionada != null && OfertaSeleccionada.isPremium);
		}
	}
	
	/// <summary>
	/// Builds the standalone screen from the league's pending offers. It runs again after every
	/// selection change so the panels follow OfertaSeleccionada.
	/// </summary>
	private void SetupStandalone ()
	{
		int numOfertas = DatosJugador.Jugador.liga.ofertaspendientes.Count;

		if (numOfertas <= 0)
		{
			Debug.LogWarning ("GUIEquipoInicial: No hay ofertas iniciales");
		}
		
		// A single pending offer is selected automatically. With several, any earlier selection
		// decides which panel is shown.
		if (numOfertas == 1)
			OfertaSeleccionada = DatosJugador.Jugador.liga.ofertaspendientes [0];
	
		// Any selected offer leads to the single-offer panel, even when several are pending, so
		// picking one of many switches the view to its detail.
		_ofertaSimple = OfertaSeleccionada != null;

		if (_ofertaSimple)
		{
			NGUITools.SetActive(PanelOfertaSimple.Panel, true);
			NGUITools.SetActive(PanelOfertaMultiple, false);

			var infoSimple = PanelOfertaSimple;

			infoSimple.LabelDinero.text = "+" + OfertaSeleccionada.creditos.ToString("N0");
			if (infoSimple.LabelEscudos != null)
				infoSimple.LabelEscudos.text = "+" + OfertaSeleccionada.escudos.ToString("N0");
			infoSimple.LabelPosicion.text = string.Format(I18N.GetString("oferta_formato_posicion"), OfertaSeleccionada.puesto.ToString());
			infoSimple.LabelDivision.text = string.Format(I18N.GetString("oferta_formato_division"), OfertaSeleccionada.nombredivision.ToString());
			infoSimple.LabelNombre.text = OfertaSeleccionada.datosequipo.nombreequipo.ToString();
		    // Picks one of four text keys. The keys containing "repor" are used when the offer's
		    // team is the account's current team, and plural or singular depends on the season
		    // count. For example, 1 season for another team uses oferta_formato_portemporada.
		    infoSimple.LabelTemporadas.text = string.Format(I18N.GetString((Config.Cuenta != null) && (OfertaSeleccionada.datosequipo.idequipo == Config.Cuenta.equipoactual.idequipo) ?
				(OfertaSeleccionada.temporadas > 1 ? "oferta_formato_reportemporadas" : "oferta_formato_reportemporada") :
				(OfertaSeleccionada.temporadas > 1 ? "oferta_formato_portemporadas" : "oferta_formato_portemporada")), OfertaSeleccionada.temporadas.ToString()).ToUpper();
		    infoSimple.TexturaPais.LoadTexture(Config.CDN, OfertaSeleccionada.imagenpais);

			// Uses the crest image first and falls back to the crest JSON.
			if (OfertaSeleccionada.datosequipo.imagenescudo != null)
			    infoSimple.Escudo.Configurar (OfertaSeleccionada.datosequipo.imagenescudo);
            else if (OfertaSeleccionada.datosequipo.jsonescudo != null)
                infoSimple.Escudo.Configurar (OfertaSeleccionada.datosequipo.jsonescudo);
			else
				Debug.LogWarning ("GUIEquipoInicial:SetupStandalone: No pude configurar el escudo del equipo sencilo!");

			Incremento bonus = OfertaSeleccionada.datosequipo.bonusequipo;
			if (bonus != null && infoSimple.bonusEquipo != null)
			{
				infoSimple.bonusEquipo.Configurar(bonus);
			}

			// mostrar el equipo actual para comparar y configurar el panel
			EquipoLiga equipoMio = DatosJugador.Jugador.liga.GetMio ();
			// The comparison panel appears only when the offer is for a team other than the
			// player's own.
			if(equipoMio.id != OfertaSeleccionada.datosequipo.idequipo && DatosJugador.Jugador != null && DatosJugador.Jugador.liga != null)
			{
				NGUITools.SetActive(PanelEquipoActual.Panel, true);
				PanelEquipoActual.LabelNombre.text = equipoMio.rival.nombreequipo;
				PanelEquipoActual.LabelPosicion.text = string.Format(I18N.GetString("oferta_formato_posicion"), equipoMio.posicion.ToString());
				PanelEquipoActual.LabelDivision.text = string.Format(I18N.GetString("oferta_formato_division"),DatosJugador.Jugador.liga.divisionActual.nombredivision);
				if(DatosJugador.Jugador.liga.imagenpais != null)
				{
					PanelEquipoActual.TexturaPais.LoadTexture(Config.CDN, DatosJugador.Jugador.liga.imagenpais);
				}
				PanelEquipoActual.Escudo.ConfigurarMiEscudo();

				Incremento bonusActual = Config.Cuenta.equipoactual.bonusequipo;
				if (bonusActual != null && PanelEquipoActual.bonusEquipo != null)
				{
					PanelEquipoActual.bonusEquipo.Configurar(bonusActual);
				}
			}
			else
			{
				NGUITools.SetActive(PanelEquipoActual.Panel, false);
			}

			// Dresses the character in the offered team's kit.
			ActualizarJugador ();
			// aplicar la oferta premium
			if (OfertaSeleccionada.isPremium)
			{
				ElementosMutablesOfertaPremium.AplicarOfertaPremium(OfertaSeleccionada);
				if (!mensajePremiumMostrado)
				{
					var msg = Config.Localizacion.GetMensaje("oferta_mensaje_oferta_premium");
					if (msg != null)
					{
						// Fills the template with the team name and the formatted shield cost.
						msg.mensaje = string.Format(msg.mensaje, OfertaSeleccionada.datosequipo.nombreequipo, OfertaSeleccionada.costeescudos.ToString("N0"));
						// mostrar oferta premium
						ColaMensajes.EncolarMensajeBasicoServer(msg);
						mensajePremiumMostrado = true;
					}
				}
				// The press logo is replaced only when a crest image exists, because
				// SetImagenFotocol reads its path and version.
				if (OfertaSeleccionada.datosequipo.imagenescudo != null)
				    StartCoroutine("SetImagenFotocol");
			}
		}
		else
		{
			NGUITools.SetActive(PanelOfertaSimple.Panel, false);
			NGUITools.SetActive(PanelOfertaMultiple, true);

			// Sorting by team id keeps the selectors in a stable order, whatever order the list
			// arrives in.
			_ofertasEquipos = DatosJugador.Jugador.liga.ofertaspendientes.ToArray();
			Array.Sort(_ofertasEquipos, delegate (Liga.OfertaEquipo a, Liga.OfertaEquipo b)
			{
				return a.datosequipo.idequipo.CompareTo(b.datosequipo.idequipo);
			});

			// Only the first three sorted offers get a selector. Further offers are not shown, and
			// selectors without an offer are left untouched.
			for (int i = 0; i < 3; ++i)
			{
				if (i < _ofertasEquipos.Length)
				{
					var oferta = _ofertasEquipos[i];

					SelectoresEquipo[i].Oferta = oferta;
				}
			}
			
			NGUITools.SetActive(PanelEquipoActual.Panel, false);
			// Undoes any press logo and premium look left over from a single premium offer shown
			// before.
			RestaurarImagenFotocol();
			ElementosMutablesOfertaPremium.DesaplicarOfertaPremium();
		}

		ActualizarBotones();
		MostrarManager();
	}

	/// <summary>
	/// Queues a one-time manager tip comparing division levels; it is skipped for the ixrivio
	/// franchise. A higher level number on the current team than on the offer selects the ascenso
	/// text, for example level 3 now and 2 offered. A PlayerPrefs flag per message key keeps each
	/// text from showing again on this device.
	/// </summary>
	private void MostrarManager()
	{
		if (IXRIVIO_Settings.Instance.Franquicia != "ixrivio" && OfertaSeleccionada != null)
		{
			string mensaje = string.Empty;
			int nivelMiDivision = Config.Cuenta.equipoactual.niveldivision;
			int nivelMiOferta = OfertaSeleccionada.datosequipo.niveldivision;
			if (nivelMiDivision > nivelMiOferta)
			{
				mensaje = "mensaje_manager_ascenso";
			}
			else if (nivelMiDivision < nivelMiOferta)
			{
				mensaje = "mensaje_manager_descenso";
			}
			else
			{
				mensaje = "mensaje_manager_permanencia";
			}

			// The flag is set only after the message is queued. A failure inside the try leaves it
			// unset, so the tip is tried again next time.
			if (PlayerPrefs.GetInt("IXRIVIO:MensajeManager:" + mensaje, 0) == 0)
			{
				var msg = Config.Localizacion.GetMensaje(mensaje);
				
				// string.Format throws on a template with bad placeholders. The exception is
				// logged and the message is skipped.
				try
				{
					string mensajeFormateado = string.Format(msg.mensaje, OfertaSeleccionada.datosequipo.nombreequipo);
					msg.mensaje = mensajeFormateado;
					ColaMensajes.EncolarMensajeBasicoServer(msg);
					PlayerPrefs.SetInt("IXRIVIO:MensajeManager:" + mensaje, 1);
				}
				catch (Exception e)
				{
					Debug.LogWarning ("GUISeleccionarEquipo:MostrarManager: Format exception " + e.Message);
				}
			}
		}
	}

	// Obtener ofertas iniciales
	private void GetOfertasIniciales (ErrorRedBase error, Liga.OfertaEquipo[] ofertas)
	{
		// Network callback. On success it stores the offers, which ends the wait loop in
		// RutinaSetupCreador; on error it queues the error message.
		pnFullScreen.MostrarLoading (false);

		if (error.isOK)
		{
			_ofertasEquipos = ofertas;
		}
		else
		{
			ColaMensajes.EncolarMensajeBasicoServer (error);
		}
	}

	/// <summary>
	/// Orders offers by ascending team id, matching the inline comparer in SetupStandalone.
	/// </summary>
	private int ComparaEquipos(Liga.OfertaEquipo a, Liga.OfertaEquipo b)
	{
		return a.datosequipo.idequipo.CompareTo(b.datosequipo.idequipo);
	}

	/// <summary>
	/// Reads the league chosen on the GUISeleccionarLiga screen under the StateManager. Returns -1
	/// when that screen or its selection is missing.
	/// </summary>
	private int GetIdLiga()
	{
		var estado = StateManager.Instance.GetComponentInChildren<GUISeleccionarLiga> ();

		if (estado != null)
		{
			Liga.LigaInicial liga = estado.LigaSeleccionada;
			if (liga != null)
				return liga.idliga;
			PRINOTRADebug.LogError ("GetIdLiga: No hay liga seleccionada");
			return -1;
		}
		PRINOTRADebug.LogError ("GetIdLiga: No existe GUISeleccionarLiga");
		return -1;
	}

	/// <summary>
	/// Creator-mode setup. It hides both panels, requests offers for the selected league when none
	/// are cached, and polls every frame until the callback stores them. It then sorts the offers
	/// into the selectors and resets each one. With cached offers it just shows the multi-offer
	/// panel again, keeping the earlier selector state.
	/// </summary>
	IEnumerator RutinaSetupCreador ()
	{
		if (PanelOfertaSimple.Panel != null)
			NGUITools.SetActive(PanelOfertaSimple.Panel, false);
		NGUITools.SetActive(PanelOfertaMultiple, false);

		if (_ofertasEquipos == null)
		{
			pnFullScreen.MostrarLoading (true);
			StartCoroutine (UtilidadesRedRegistro.GetOfertasIniciales (GetIdLiga (), GetOfertasIniciales));

			while (_ofertasEquipos == null)
			{
				yield return new WaitForEndOfFrame ();
			}

			NGUITools.SetActive(PanelOfertaMultiple, true);

			Array.Sort (_ofertasEquipos, ComparaEquipos);

			for (int i = 0; i < 3; ++i)
			{
				if (i < _ofertasEquipos.Length)
				{
					var oferta = _ofertasEquipos [i];
					SelectoresEquipo [i].Oferta = oferta;
					SelectoresEquipo [i].Reset ();
				}
			}
		}
		else
		{
			NGUITools.SetActive(PanelOfertaMultiple, true);
		}

		ActualizarBotones ();
	}

	/// <summary>
	/// Stopping first keeps a setup still waiting from an earlier entry from running alongside the
	/// new one.
	/// </summary>
	private void SetupCreador ()
	{
		StopCoroutine ("RutinaSetupCreador");
		StartCoroutine ("RutinaSetupCreador");
	}
	
	/// <summary>
	/// Clears _cargandoEquipamiento so a flag left set from a previous visit does not hold a new
	/// kit load waiting. It then enables both cameras and hides the ball before the mode-specific
	/// setup.
	/// </summary>
	public override void BeginState ()
	{
		base.BeginState ();
		_cargandoEquipamiento = false;

		CamaraEscena.enabled = true;
		CamaraJugador.enabled = true;
		
		ControlJugador.SetRotacion (0.0f);
		
		pnFullScreen.OcultarFondo ();
		
		NGUITools.SetActive (Spinner, false);

		PersonajeJugador.HidePartType ("balon");

		// si somos standalone queremos una presentación
		if (Standalone)
		{
			GA.API.Design.NewEvent("OfertaLiga:Mostrada");
			SetupStandalone ();
		}
		// si no estamos standalone no hace falta que mostremos lo que ya está mostrado
		else
			SetupCreador ();
	}
	
	/// <summary>
	/// Turns both cameras off when leaving this state.
	/// </summary>
	public override void EndState ()
	{
		base.EndState ();
		CamaraEscena.enabled = false;
		CamaraJugador.enabled = false;
	}
	
	/// <summary>
	/// In creator mode, accepting just moves to GUIFirmaContrato. In standalone mode, a lone offer
	/// that cannot be refused is accepted without asking. Otherwise a confirmation is queued, or
	/// acceptance goes ahead directly when the message text is missing.
	/// </summary>
	private void OnAceptar()
	{
		if (OfertaSeleccionada == null)
			return;
		
		if (!Standalone)
		{
			StateManager.Instance.currentState = "GUIFirmaContrato";
		}
		else
		{
			if ((_ofertasEquipos == null || _ofertasEquipos.Length == 1) && OfertaSeleccionada.rechazable != 1)
			{
				OnAceptarRealmente(true);
				return;
			}
		
			var msg = Config.Localizacion.GetMensaje("ligas_confirmaroferta");
			if (msg != null)
			{
				msg.mensaje = string.Format(msg.mensaje, OfertaSeleccionada.datosequipo.nombreequipo);
				msg.titulo = msg.titulo.ToUpper ();
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(msg, OnAceptarRealmente);
			}
			else
			{
				Debug.Log("GUISeleccionarEquipo: No tengo mensaje de confirmación adecuado");
				OnAceptarRealmente(true);
			}
		}

	}
	
	/// <summary>
	/// Confirmation callback; false means the player declined. Only standalone mode contacts the
	/// server. When the offer costs more shields than the player holds, a shield purchase prompt is
	/// shown instead.
	/// </summary>
	private void OnAceptarRealmente (bool aceptada)
	{
		if (!aceptada)
				return;
		
		if (OfertaSeleccionada == null)
			return;
	
		if (Standalone)
		{
			if (OfertaSeleccionada.costeescudos > DatosJugador.Jugador.recursos.escudos)
			{
				// la oferta seleccionada es premium pero el jugador no tiene escudos para aceptarla. mostrar oferta de compra de escudos.
				ColaMensajes.EncolarMensajeCompraEscudos();
			}
			else
			{
				StartCoroutine (UtilidadesRedLigas.SeleccionarOferta (OfertaSeleccionada.datosequipo.idequipo, true, OnAceptadaOferta));
				pnFullScreen.MostrarLoading (true);
				// puedo aceptar la oferta premium normalmente
			}
		}
	}
	
	/// <summary>
	/// Server reply to an accept. Account data and analytics change only when the team actually
	/// changes. Premium shields are deducted locally, for example 500 held and a cost of 200 leaves
	/// 300. In both cases the league is processed and Retos is loaded.
	/// </summary>
	private void OnAceptadaOferta (ErrorRedBase err, Liga liga)
	{
		pnFullScreen.MostrarLoading (false);
		
		if (!err.isOK)
		{
			ColaMensajes.EncolarMensajeBasicoServer (err);
			return;
		}
		
		if (Config.Cuenta.equipoactual.idequipo != OfertaSeleccionada.datosequipo.idequipo)
		{
			Config.Cuenta.equipoactual = OfertaSeleccionada.datosequipo;
			
			// si se ha aceptado la oferta premium, cobrar los EScudos y enviar evento a analytics.
			if (OfertaSeleccionada.isPremium)
			{
				int costeescudos = OfertaSeleccionada.costeescudos;
				DatosJugador.Jugador.recursos.escudos -= costeescudos;
				GA.API.Design.NewEvent("EscudosGastados:OfertaEquipoPremium", costeescudos);
				GA.API.Design.NewEvent("OfertaPremium:Aceptada:" + costeescudos);
			}
			else if (_ofertaPremiumMostrada != null)
			{
				GA.API.Design.NewEvent("OfertaPremium:Rechazada:" + _ofertaPremiumMostrada.costeescudos);
			}
			
			if (OfertaSeleccionada.creditos > 0)
				GA.API.Design.NewEvent("DineroGanado:OfertaEquipo", OfertaSeleccionada.creditos);
			
			if (OfertaSeleccionada.escudos > 0)
				GA.API.Design.NewEvent("EscudosGanados:OfertaEquipo", OfertaSeleccionada.escudos);

			if (Standalone)
			{
				GA.API.Design.NewEvent("OfertaLiga:Aceptada");
			}
		}
		
		Liga.ProcesarOfertas (liga);

		// hemos recibido el mismo liga, asi que puedo cambiar a la escena que toca
		PlayerPrefs.SetString("StateManager_InitialState", "GUILigas");
		StateManager.Instance.LoadLevel ("Retos");
		return;
	}
	
	/// <summary>
	/// Server reply to a refusal. It reports the shown premium offer as rejected, if there was one,
	/// then processes the league and reloads as an accept does.
	/// </summary>
	private void OnRechazarOferta (ErrorRedBase err, Liga liga)
	{
		pnFullScreen.MostrarLoading (false);
		
		if (!err.isOK)
		{
			ColaMensajes.EncolarMensajeBasicoServer (err);
			return;
		}

		if (_ofertaPremiumMostrada != null)
		{
			GA.API.Design.NewEvent("OfertaPremium:Rechazada:" + _ofertaPremiumMostrada.costeescudos);
		}
		if (Standalone)
		{
			GA.API.Design.NewEvent("OfertaLiga:Rechazada");
		}
		Liga.ProcesarOfertas (liga);

		// hemos recibido el mismo liga, asi que puedo cambiar a la escena que toca
		PlayerPrefs.SetString("StateManager_InitialState", "GUILigas");
		StateManager.Instance.LoadLevel ("Retos");
	}
	
	/// <summary>
	/// In creator mode this restores the saved character look and returns to league selection. In
	/// standalone mode it asks to confirm refusing, naming the current team.
	/// </summary>
	void OnAtras ()
	{
		if (!Standalone)
		{
			PersonajeJugador.LoadConfig ();
			PersonajeJugador.HidePartType ("balon");
			StateManager.Instance.currentState = "GUISeleccionarLiga";
		}
		else
		{
			var msg = Config.Localizacion.GetMensaje("ligas_rechazaroferta");
			if (msg != null)
			{
				msg.mensaje = string.Format(msg.mensaje, Config.Cuenta.equipoactual.nombreequipo);
				msg.titulo = msg.titulo.ToUpper ();
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(msg, OnAtrasRealmente);
			}
			else
			{
				Debug.Log("GUISeleccionarEquipo: No tengo mensaje de confirmación adecuado");
				OnAtrasRealmente(true);
			}
		}
	}
	
	/// <summary>
	/// The refusal is sent as SeleccionarOferta for the current team with false, and
	/// OnRechazarOferta handles the reply.
	/// </summary>
	private void OnAtrasRealmente (bool aceptada)
	{
		if (!aceptada)
				return;
		
		PersonajeJugador.LoadConfig ();
		PersonajeJugador.HidePartType ("balon");
		if (Standalone)
		{
			StartCoroutine (UtilidadesRedLigas.SeleccionarOferta (Config.Cuenta.equipoactual.idequipo, false, OnRechazarOferta));
			pnFullScreen.MostrarLoading (true);
		}
	}

	/// <summary>
	/// Nothing is loaded when there is no selected offer or it has no official kit.
	/// </summary>
	private void ActualizarJugador()
	{
		if (OfertaSeleccionada != null && OfertaSeleccionada.datosequipo.equipacionoficial != null)
			StartCoroutine (EquiparJugador (OfertaSeleccionada.datosequipo.equipacionoficial));
		else
		    Debug.LogWarning("GUIEquipoInicial:ActualizarJugador. Equipamiento es null o no hay oferta!");
	}


	/// <summary>
	/// Called by a selector when it is clicked. In creator mode the other selectors are deactivated
	/// and the chosen one is activated; in standalone mode SetupStandalone rebuilds the whole
	/// screen. Clicking the offer already selected only deactivates the others.
	/// </summary>
	public void SeleccionarEquipo(SelectorEquipo sel)
	{
		// sólo en el state de GUIEquipoInicial se desactivan los demás
		if (!Standalone)
		{
			foreach (var selEquipo in SelectoresEquipo)
			{
				if (selEquipo != sel)
				{
					selEquipo.Desactivar();
				}
			}
		}

		if (sel.Oferta != OfertaSeleccionada)
		{
			OfertaSeleccionada = sel.Oferta;
			ActualizarJugador();
			
			if (Standalone)
			{
				SetupStandalone();
				// no tiene sentido activarse si no se le muestran opciones diferentes a la de desactivarse (que aqui se hace con la selección de otro)
			}
			else
			{
				sel.Activar();
				ActualizarBotones();
			}
		}
	}

	/// <summary>
	/// Clears the selection. In standalone mode SetupStandalone then falls back to the multi-offer
	/// panel, unless exactly one offer is pending, which it selects again.
	/// </summary>
	public void Deseleccionar()
	{
		OfertaSeleccionada = null;
		if (!Standalone)
		{
			foreach (var sel in SelectoresEquipo)
				sel.Desactivar();
		}

		ActualizarJugador();

		if (Standalone)
		{
			SetupStandalone ();
		}
		else
		{
			ActualizarBotones();
		}
	}

	
	/// <summary>
	/// Kit loads are serialised through _cargandoEquipamiento, so a second call waits for the first
	/// to finish. The spinner shows and the player camera is off while the character gets ready,
	/// before and after the kit is applied, and the ball is hidden again at the end.
	/// </summary>
	private IEnumerator EquiparJugador (Equipo equipo)
	{
		while (_cargandoEquipamiento)
			yield return new WaitForEndOfFrame();
		
		_cargandoEquipamiento = true;
		
		NGUITools.SetActive (Spinner, true);
		CamaraJugador.enabled = false;
		
		while (!PersonajeJugador.IsCharacterReady)
		    yield return new WaitForEndOfFrame ();
		
		PersonajeJugador.ShowFromEquipo (equipo);

		
		while (!PersonajeJugador.IsCharacterReady)
		    yield return new WaitForEndOfFrame ();

		PersonajeJugador.HidePartType ("balon");

		NGUITools.SetActive (Spinner, false);
		CamaraJugador.enabled = true;
		
		_cargandoEquipamiento = false;
	}
	
	public override void Update ()
	{
		base.Update ();
	}
	
	private bool _cargandoEquipamiento;
	
	
	/// <summary>
	/// Original texture of the press panel logo. It is captured on the first replacement and put
	/// back by RestaurarImagenFotocol.
	/// </summary>
	Texture textFotocolbase = null;
	
	/// <summary>
	/// Waits for the Prensa_1 load, then requests the offered crest from the CDN and sets it on the
	/// prensa_panel_logo material when the callback fires. Does nothing when that object is not
	/// found.
	/// </summary>
	IEnumerator SetImagenFotocol()
	{
		while (!_loadOp.isDone)
			yield return new WaitForEndOfFrame ();
		
		GameObject panellogo = GameObject.Find ("prensa_panel_logo");
		
		if (panellogo != null)
		{
			if (textFotocolbase == null)
			{
				textFotocolbase = panellogo.renderer.material.mainTexture;
			}
			ImageManager.Instance.RequestImage (Config.CDN,
			                                    OfertaSeleccionada.datosequipo.imagenescudo.ruta,
			                                    OfertaSeleccionada.datosequipo.imagenescudo.version,
			                                    true,
			                                    (ImageManager.RequestStatus status, Texture2D texture) =>
			                                    {
			panellogo.renderer.material.mainTexture = texture;
		}
		);
		}
		yield return null;
	}
	
	/// <summary>
	/// Stops any pending crest swap and restores the logo's original texture. If no texture was
	/// captured, there is nothing to restore.
	/// </summary>
	void RestaurarImagenFotocol()
	{
		StopCoroutine ("SetImagenFotocol");
		
		if (textFotocolbase == null)
			return;
		
		GameObject panellogo = GameObject.Find ("prensa_panel_logo");
		
		if (panellogo != null)
		{
			panellogo.renderer.material.mainTexture = textFotocolbase;
		}
	}
}
