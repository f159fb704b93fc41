/*
 * Runs the league/cup screen state. On entry it reuses the player's cached Liga, or fetches one
 * from the server when none is cached, a fix flag is set, or a saved league match is found in
 * PlayerPrefs, which is decrypted and passed along. ConfigurarElementos then picks league or cup
 * panels, the title, the play button and the scene backdrop, or switches to the offers level.
 * OnCambiarPanel sets _panelActual, which OnJugar forwards to. Prize collection stores the
 * expected prize before the server call so RecompensaRecogida can credit it. The social-posting
 * coroutines use busy flags that the Facebook callbacks below clear.
 */
using static ComunRed;
using PRINOTRA;
using JsonFx.Json;
using static Retos;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Config;

/// <summary>
/// Label and object of the shared play button, passed to whichever panel is current so it can set
/// the text and visibility.
/// </summary>
[Serializable]
	public class BotonJugarLiga
	{
		public UILabel lbBotonJugar;
		public GameObject goBotonJugar;
	}
	
public class GUILigas : GUIEstadoBase
{
	public GameObject bloquePanelesLiga;
	/// <summary>
	/// League-phase panels, indexed by the page number that OnCambiarPanel receives.
	/// </summary>
	public PanelLiga[] panelesLiga;

	public GameObject bloquePanelesCopa;
	/// <summary>
	/// Cup-phase panels, used instead of panelesLiga whenever liga.tocacopa is true.
	/// </summary>
	public PanelLiga[] panelesCopa;
	

	public GUIPremiosLiga pnPremios;
	public GUIRecogerRecompensas pnRecogerRecompensas;

	public GameObject CartelJugando;

	public BotonJugarLiga btnJugar;

	public UILabel lbNombreLiga;

	public AudioClip sndScroll;

	public WidgetsPersonalizacionCompeticiones personalizacionCompeticiones;

	/// <summary>
	/// Set only by OnCambiarPanel. Until then, ConfigurarElementos skips configuring the play
	/// button.
	/// </summary>
	private PanelLiga _panelActual;

	/// <summary>
	/// Busy flags that make a second post request a no-op while one is running. _facebookFailed is
	/// the abort signal the Facebook callbacks raise.
	/// </summary>
	private bool _postingTwitter;
	private bool _postingFacebook;
	private bool _facebookFailed;

	/// <summary>
	/// Prize chosen in OnRecoger and credited locally once the server confirms the collection.
	/// </summary>
	private PremioLiga premioRecogido;

	public override void BeginState()
	{
		base.BeginState();
		NGUITools.SetActive(bloquePanelesLiga.gameObject, false);
		NGUITools.SetActive(bloquePanelesCopa.gameObject, false);
		NGUITools.SetActive(btnJugar.goBotonJugar, false);
		NGUITools.SetActive(pnPremios.gameObject, false);
		NGUITools.SetActive(pnRecogerRecompensas.gameObject, false);
		
		NGUITools.SetActive(CartelJugando, false);


		// A nonzero BALF:FixLigas pref or a stored league match forces a server fetch even when a
		// Liga is cached. The fix flag is deleted right away, so it triggers only once.
		bool forzarFixLigas = PlayerPrefs.GetInt("BALF:FixLigas", 0) != 0;
		bool guardadoPartidoLiga = PlayerPrefs.HasKey("PartidoLigaActual");

		if (DatosJugador.Jugador.liga == null || forzarFixLigas || guardadoPartidoLiga) 
		{
			PlayerPrefs.DeleteKey("BALF:FixLigas");

			DatosFinPartido dfp = null;
			if (guardadoPartidoLiga)
			{
				// The stored match is JSON encrypted with the global key. Any decrypt or parse
				// failure is logged and leaves dfp null, so the plain fetch runs. The finally
				// block removes the key in every case, so a corrupt save is not retried on the
				// next entry.
				try
				{
					string datoscifrados = PlayerPrefs.GetString("PartidoLigaActual", string.Empty);
					datoscifrados = CryptoManager.Decrypt(datoscifrados, CryptoManager.GlobalKey);

					var res = JsonReader.Deserialize<DatosFinPartido>(datoscifrados);
					dfp = res;
				}
				catch(System.Exception ex)
				{
					Debug.LogWarning("Error recuperando partido liga " + ex.Message);
				}
				finally
				{
					PlayerPrefs.DeleteKey("PartidoLigaActual");
					PlayerPrefs.Save();
				}
			}

			if (dfp == null)
				StartCoroutine(UtilidadesRedLigas.GetLiga(GetDatosLiga));
			else
				StartCoroutine(UtilidadesRedLigas.GetLigaConPartidoPerdido(dfp, GetDatosLiga));

			// The loading overlay stays up until GetDatosLiga hides it.
			pnFullScreen.MostrarLoading(true);
		}
		else
		{
			ConfigurarElementos();
		}

		pnFullScreen.OcultarFondo();
	}

	public void OnVolver()
	{
		StateManager.Instance.currentState = "GUIRetos";
		ResetFondoEscena();
	}

	public override void EndState()
	{
		base.EndState();

		ResetFondoEscena();
	}

	/// <summary>
	/// Callback for both fetching and leaving a league. On error it queues the server message and
	/// returns to GUIRetos. A null liga leaves DatosJugador unchanged; after OnAbandonar has
	/// cleared it, ConfigurarElementos then just logs and stops. Jornadas and positions are
	/// prepared only when idliga is not 0.
	/// </summary>
	private void GetDatosLiga(ErrorRedBase error, Liga liga)
	{
		pnFullScreen.MostrarLoading(false);

		if (!error.isOK)
		{
			ColaMensajes.EncolarMensajeBasicoServer(error);
			OnVolver();
			return;
		}

		if (liga != null)
		{
			DatosJugador.Jugador.liga = liga;

			if (liga.idliga != 0)
			{
				DatosJugador.Jugador.liga.PreprocesarJornadas();
				DatosJugador.Jugador.liga.CalcularPosiciones();
			}
		}

		ConfigurarElementos();
	}

	private void RecompensaRecogida(ErrorRedBase error, RecogidoPremioLiga resultado)
	{
		Liga lig = DatosJugador.Jugador.liga;
		// Read before tocacopa is cleared below, so the analytics events and the cup result event
		// reflect the phase the prize came from.
		bool fueCopa = lig.tocacopa;
		if (!error.isOK)
		{
			ColaMensajes.EncolarMensajeBasicoServer(error);
			OnVolver();
			return;
		}
		lig.premiospendientes = false;
		lig.tocacopa = false;
		
		
		pnFullScreen.MostrarLoading(false);

		if (premioRecogido != null)
		{
			// The prize amounts are added locally, and each nonzero amount is reported to
			// analytics. The server's recursos and habilidades then replace the local objects when
			// present. levelAntiguo is taken before that replacement, so the level comparison uses
			// the old level.
			DatosJugador.Jugador.recursos.dinero += premioRecogido.creditos;
			if (premioRecogido.creditos > 0)
			{
				GA.API.Design.NewEvent((fueCopa?"DineroGanado:RecompensaCopa":"DineroGanado:RecompensaLiga"), premioRecogido.creditos);
			}
			DatosJugador.Jugador.recursos.escudos += premioRecogido.escudos;
			if (premioRecogido.escudos > 0)
			{
				GA.API.Design.NewEvent((fueCopa?"EscudosGanados:RecompensaCopa":"EscudosGanados:RecompensaLiga"), premioRecogido.escudos);
			}
			DatosJugador.Jugador.recursos.fama += premioRecogido.fama;
			if (premioRecogido.fama > 0)
			{
				GA.API.Design.NewEvent((fueCopa?"FamaGanada:RecompensaCopa":"FamaGanada:RecompensaLiga"), premioRecogido.fama);
			}
			DatosJugador.Jugador.habilidades.hpuntos += premioRecogido.puntoshabilidad;

			int levelAntiguo = DatosJugador.Jugador.recursos.nivel;
			if (resultado.recursos != null) DatosJugador.Jugador.recursos = resultado.recursos;
			if (resultado.habilidades != null) DatosJugador.Jugador.habilidades = resultado.habilidades;


			if (fueCopa)
			{
				GA.API.Design.NewEvent((lig.copa.posicion==1?"CopaGanada":"CopaSubcampeon"), premioRecogido.creditos);
			}

			// Goes to the level-up screen if skill points were won or the server reports a higher
			// level, with EstadoReturn pointing back here. Otherwise the screen is rebuilt in
			// place.
			if (premioRecogido.puntoshabilidad > 0 || levelAntiguo < resultado.nivelsubido)
			{
				GUISubidaNivel subida = (GUISubidaNivel)StateManager.Instance.GetStateObject("GUISubidaNivel");
				subida.NuevoNivel = resultado.nivelsubido;
				subida.ViejoNivel = levelAntiguo;
				subida.EstadoReturn = "GUILigas";

				StateManager.Instance.currentState = "GUISubidaNivel";
			}
			else
			{
				ConfigurarElementos();
			}
		}
		else
		{
			// With no stored prize, nothing is credited and the screen is just rebuilt.
			ConfigurarElementos();
		}
	}

	/// <summary>
	/// Builds the screen from DatosJugador.Jugador.liga. It stops early when there is no league,
	/// when there are no panels for the phase, or when pending offers send the player to the Oferta
	/// level. Every panel in the chosen set is activated and given the league, not only the current
	/// page.
	/// </summary>
	private void ConfigurarElementos()
	{
		Liga l = DatosJugador.Jugador.liga;
		if (l == null)
		{
			Debug.Log("No puedo hacer nada sin liga");
			return;
		}

		if (l.ofertaspendientes != null && l.ofertaspendientes.Count > 0)
		{
			// No hay que sacarlo a ofertas si ya han acabado la liga y tienen que recoger premio.
			// Sino los sacaremos a ofertas pero luego no podrán recoger recompensas.
			if (!l.LigaAcabada || !l.premiospendientes) 
			{
				StartCoroutine(CambiarAOfertas());
				return;
			}
		}

		NGUITools.SetActive(bloquePanelesLiga.gameObject, !l.tocacopa);
		NGUITools.SetActive(bloquePanelesCopa.gameObject, l.tocacopa);

		PanelLiga[] paneles = null;
		if (l.tocacopa == true) { paneles = panelesCopa; } else { paneles = panelesLiga; }

		if (paneles.Length == 0)
		{
			Debug.Log("No tengo paneles");
			return;
		}

		foreach (PanelLiga panel in paneles)
		{
			NGUITools.SetActive(panel.gameObject, true);
			panel.Asignar(DatosJugador.Jugador.liga, this);
		}

		// The cup title is used only in the cup phase and only if it is non-empty. Otherwise the
		// league title is shown.
		if (l.tocacopa == true && !string.IsNullOrEmpty(DatosJugador.Jugador.liga.titulocopa))
		{
			lbNombreLiga.text = DatosJugador.Jugador.liga.titulocopa;
		}
		else
		{
			lbNombreLiga.text = DatosJugador.Jugador.liga.titulo;
		}

		if (_panelActual != null)
		{
			_panelActual.ConfigurarBotonJugar(btnJugar);
		}

		if (l.tocacopa == true)
		{
			ConfigFondoCopa();
		}
		else
		{
			ResetFondoEscena();
		}

		pnFullScreen.MostrarLoading(false);

     	// The cup welcome message is queued once, and the flag is cleared on the copa object so
     	// later rebuilds skip it.
     	if (l.tocacopa && l.copa.MostrarMensajeBienvenida)
     	{
     		ErrorRedBase mensajeBienvenida = Config.Localizacion.GetMensaje("ligas_copa_bienvenida");
     		ColaMensajes.EncolarMensajeObtencionesMisiones(new Mision() { titulo = mensajeBienvenida.titulo, texto = mensajeBienvenida.mensaje, novolverhome = true });
     		l.copa.MostrarMensajeBienvenida = false;
     	}
	}

	/// <summary>
	/// Waits one frame at a time while a level is still loading, then asks StateManager to load
	/// Oferta.
	/// </summary>
	private IEnumerator CambiarAOfertas()
	{
		while(Application.isLoadingLevel) { yield return new WaitForEndOfFrame(); }

		StateManager.Instance.LoadLevel("Oferta");
	}

	public void OnJugar()
	{
		_panelActual.OnJugar();
	}

	/// <summary>
	/// An out-of-range page leaves _panelActual unchanged, but the scroll sound still plays. With
	/// three cup panels, for example, pagina 3 is ignored.
	/// </summary>
	public void OnCambiarPanel(int pagina)
	{
		PanelLiga[] paneles = null;
		if (DatosJugador.Jugador.liga.tocacopa) { paneles = panelesCopa; } else { paneles = panelesLiga; }

		if (paneles.Length > 0 && pagina >= 0 && pagina < paneles.Length)
		{
			_panelActual = paneles[pagina];
			_panelActual.ConfigurarBotonJugar(btnJugar);
			_panelActual.Actualizar();
		}

		NGUITools.PlaySound(sndScroll, 1.0f, 1.0f);
	}

	public void OnPremios()
	{
		Liga l = DatosJugador.Jugador.liga;
		
		// Shows the cup prizes in the cup phase, otherwise the prizes of the current division.
		pnPremios.AsignarPremios(l.tocacopa==true?l.copa.premios : l.divisionActual.premios, l.tocacopa);
		NGUITools.SetActive(pnPremios.gameObject, true);
	}

	/// <summary>
	/// The league result is checked first, so if both LigaAcabada and CopaAcabada are true, the
	/// league prize and position are shown.
	/// </summary>
	public void OnRecogerMostrar()
	{
		Liga l = DatosJugador.Jugador.liga;
		if (l.LigaAcabada)
		{
			pnRecogerRecompensas.Asignar(l.PremioGanado, l.GetMio().posicion, false);
			NGUITools.SetActive(pnRecogerRecompensas.gameObject, true);
		}
		else if (l.CopaAcabada)
		{
			pnRecogerRecompensas.Asignar(l.PremioCopaGanado, l.copa.posicion, true);
			NGUITools.SetActive(pnRecogerRecompensas.gameObject, true);
		}
	}

	public void OnRecoger()
	{
		Liga l = DatosJugador.Jugador.liga;
		if (l.LigaAcabada)
		{
			premioRecogido = l.PremioGanado;
		}
		else if (l.CopaAcabada)
		{
			premioRecogido = l.PremioCopaGanado;
		}

		if (l.LigaAcabada || l.CopaAcabada)
		{
			// The second argument is true only when the cup branch chose the prize. The panel is
			// hidden before the server answers, and RecompensaRecogida continues from there.
			StartCoroutine(UtilidadesRedLigas.RecogerRecompensas(l.idliga, !l.LigaAcabada, RecompensaRecogida)); 
			pnFullScreen.MostrarLoading(true);

			pnRecogerRecompensas.Ocultar();
			NGUITools.SetActive(pnRecogerRecompensas.gameObject, false);
		}
	}

	public void OnAbandonar()
	{
		// The cached league is cleared at once. GetDatosLiga stores whatever league the server
		// sends back, or leaves it null.
		StartCoroutine(UtilidadesRedLigas.AbandonarLiga(DatosJugador.Jugador.liga.idliga, GetDatosLiga));
		DatosJugador.Jugador.liga = null;
		pnFullScreen.MostrarLoading(true);
	}

	public void OnReconfigurarForzado()
	{
		pnFullScreen.MostrarLoading(false);
		ConfigurarElementos();
	}

	public void OnMostrarLoading()
	{
		pnFullScreen.MostrarLoading(true);
	}

	/// <summary>
	/// Posts the finished league or cup result. The league template gets five arguments (member
	/// code, user name, position, season, title) and the cup template gets four, without position.
	/// If formatting throws, the warning is logged and the unformatted template text is posted.
	/// </summary>
	public void OnFacebook()
	{
		Liga l = DatosJugador.Jugador.liga;
		if (l.LigaAcabada)
		{
			string cuerpo = I18N.GetString("liga_facebook_cuerpo");
			try
			{
				cuerpo = string.Format(cuerpo, Cuenta.codigosocio, Cuenta.nombreusuario, l.GetMio().posicion, l.temporada, l.titulo);
				Debug.Log("Posteando a Facebook: " + cuerpo);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("OnFacebook(Liga):FormatException " + e.Message);
			}

			StartCoroutine(SendFacebook(cuerpo));
		}
		else if (l.CopaAcabada)
		{
			string cuerpo = "";
			cuerpo = (l.copa.posicion==1? I18N.GetString("copa_facebook_cuerpo_campeon") : I18N.GetString("copa_facebook_cuerpo_subcampeon") );
			try
			{
				cuerpo = string.Format(cuerpo, Cuenta.codigosocio, Cuenta.nombreusuario, l.temporada, l.titulo);
				Debug.Log("Posteando a Facebook: " + cuerpo);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("OnFacebook(copa):FormatException " + e.Message);
			}

			StartCoroutine(SendFacebook(cuerpo));
		}
	}

	/// <summary>
	/// Same flow as OnFacebook, but with the tweet templates and SendTweet.
	/// </summary>
	public void OnTwitter()
	{
		Liga l = DatosJugador.Jugador.liga;
		if (l.LigaAcabada)
		{
			string cuerpo = I18N.GetString("liga_tweet_cuerpo");
			try
			{
				cuerpo = string.Format(cuerpo, Cuenta.codigosocio, Cuenta.nombreusuario, l.GetMio().posicion, l.temporada, l.titulo);
				Debug.Log("Posteando a Twitter: " + cuerpo);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("OnTwitter(Liga):FormatException " + e.Message);
			}

			StartCoroutine(SendTweet(cuerpo));
		}
		else if (l.CopaAcabada)
		{
			string cuerpo = "";
			cuerpo = (l.copa.posicion==1? I18N.GetString("copa_tweet_cuerpo_campeon") : I18N.GetString("copa_tweet_cuerpo_subcampeon") );
			try
			{
				cuerpo = string.Format(cuerpo, Cuenta.codigosocio, Cuenta.nombreusuario, l.temporada, l.titulo);
				Debug.Log("Posteando a Twitter: " + cuerpo);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("OnTwitter(copa):FormatException " + e.Message);
			}

			StartCoroutine(SendTweet(cuerpo));
		}
	}

	/// <summary>
	/// Does nothing while another tweet is in progress. It waits for the manager to initialize,
	/// resets it when its status is FAILED or LOGGED_OFF, and waits while the status is NONE. A
	/// FAILED status aborts with a message. After Tweet is called, the busy flag and the loading
	/// overlay are cleared only in the Tweet callback.
	/// </summary>
	private IEnumerator SendTweet(string cuerpo)
	{
		if (_postingTwitter == false)
		{
			_postingTwitter = true;
			pnFullScreen.MostrarLoading(true);
			while (MonoSingleton<PRINOTRATwitterManager>.Instance.IsInitilized == false)
			{
				yield return new WaitForEndOfFrame();
			}

			PRINOTRATwitterManager tw = MonoSingleton<PRINOTRATwitterManager>.Instance;
			if (tw.Status == PRINOTRATwitterManager.AuthStatus.FAILED || tw.Status == PRINOTRATwitterManager.AuthStatus.LOGGED_OFF)
			{
				tw.Reset();
			}

			while (tw.Status == PRINOTRATwitterManager.AuthStatus.NONE)
			{
				yield return new WaitForEndOfFrame();
			}

			if (tw.Status == PRINOTRATwitterManager.AuthStatus.FAILED)
			{
				ColaMensajes.EncolarMensajeBasico(I18N.GetString("tweet_fallido_titulo"), I18N.GetString("tweet_fallido_cuerpo"));
				_postingTwitter = false;
				pnFullScreen.MostrarLoading(false);
				yield break;
			}

			tw.Tweet(cuerpo, ((bool success) => {
				_postingTwitter = false;
				pnFullScreen.MostrarLoading(false);
				if (!success)
				{
					string t = "tweet_fallido_titulo";
					string c = "tweet_fallido_cuerpo";
	
					ColaMensajes.EncolarMensajeBasico(I18N.GetString(t).ToUpper(), I18N.GetString(c));
				}
			}));
		}
	}

	/// <summary>
	/// Runs only if Facebook is supported and no post is in progress. Registering this gameObject
	/// as the delegate is what routes the Facebook methods below to this object. Login and the
	/// write permission are each awaited frame by frame, and _facebookFailed, set by those
	/// callbacks, aborts either wait with a message.
	/// </summary>
	private IEnumerator SendFacebook(string cuerpo)
	{
		if (_postingFacebook == false && PRINOTRAFacebookManager.Supported)
		{
			_postingFacebook = true;
			_facebookFailed = false;
			pnFullScreen.MostrarLoading(true);

			PRINOTRAFacebookManager fb = MonoSingleton<PRINOTRAFacebookManager>.Instance;
			fb.SetDelegateGameObject(gameObject);
			if (!fb.IsSessionValid)
			{
				fb.Login();
			}

			while (fb.IsSessionValid == false)
			{
				if (_facebookFailed)
				{
					_postingFacebook = false;
					pnFullScreen.MostrarLoading(false);
					ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo"), I18N.GetString("facebook_fallido"));
					yield break;
				}

				yield return new WaitForEndOfFrame();
			}

			if (fb.CanWrite == false)
			{
				fb.RequestWritePermission();
			}

			while (fb.CanWrite == false)
			{
				if (_facebookFailed)
				{
					_postingFacebook = false;
					pnFullScreen.MostrarLoading(false);
					ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo").ToUpper(), I18N.GetString("facebook_fallido"));
					yield break;
				}

				yield return new WaitForEndOfFrame();
			}

			fb.PostMessage(cuerpo, FacebookStatusPosted);

			// _postingFacebook is cleared by FacebookStatusPosted and by the error callbacks
			// alike, so any of them ends this wait. _facebookFailed then decides which message is
			// shown.
			while (_postingFacebook)
			{
				yield return new WaitForEndOfFrame();
			}

			pnFullScreen.MostrarLoading(false);

			if (_facebookFailed)
			{
				ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo"), I18N.GetString("facebook_fallido"));
			}
			else
			{
				ColaMensajes.EncolarMensajeBasicoServer(Localizacion.GetMensaje("facebook_actualizado"));
			}
		}
	}

	/// <summary>
	/// Completion callback passed to PostMessage. It ends the wait in SendFacebook and records
	/// whether the post succeeded.
	/// </summary>
	public void FacebookStatusPosted(bool success, object obj)
	{
		_postingFacebook = false;
		_facebookFailed = !success;
	}

	public void FacebookDidNotLogin()
	{
		_postingFacebook = false;
		_facebookFailed = true;
	}

	public void FacebookSessionInvalidated()
	{
		_postingFacebook = false;
		_facebookFailed = true;
	}

	/// <summary>
	/// Clears the failure flag but leaves _postingFacebook as it is, so a running wait continues.
	/// </summary>
	public void FacebookSessionDidExtendToken()
	{
		_facebookFailed = false;
	}

	public void FacebookError()
	{
		_postingFacebook = false;
		_facebookFailed = true;
	}

	/// <summary>
	/// Switches the backdrop to the cup look: trophies shown, orbit camera at zero distance, speed
	/// 10 and 0.6 up, fog in the cup colour, the cup skybox and the cup flag texture. The orbit
	/// camera and the flag object are found once and cached in personalizacionCompeticiones. If
	/// either is not found, that step is skipped.
	/// </summary>
	private void ConfigFondoCopa()
	{
		NGUITools.SetActive(personalizacionCompeticiones.goTrofeos, true);

		if (personalizacionCompeticiones.orbCamara == null)
		{
			personalizacionCompeticiones.orbCamara = personalizacionCompeticiones.camGeneral.GetComponent<CamaraAutoOrbit>();
		}
		
		if (personalizacionCompeticiones.orbCamara != null)
		{
			personalizacionCompeticiones.orbCamara.Distancia = 0f;
			personalizacionCompeticiones.orbCamara.Velocidad = 10f;
			personalizacionCompeticiones.orbCamara.Offset = new Vector3(0f, 0.6f, 0f);
		}
		
		RenderSettings.fog = true;
		RenderSettings.fogColor = personalizacionCompeticiones.colorNieblaCopa;
		RenderSettings.skybox = personalizacionCompeticiones.skyboxCopa;

		if (personalizacionCompeticiones.banderas == null) { personalizacionCompeticiones.banderas = GameObject.Find("Banderas personalizadas"); }
		if (personalizacionCompeticiones.banderas != null)
		{
			personalizacionCompeticiones.banderas.renderer.material.mainTexture = personalizacionCompeticiones.banderasCopa;
		}
	}

	/// <summary>
	/// Restores the default backdrop: trophies hidden, orbit distance 25, speed 2.5, zero offset,
	/// fog off, and the default skybox and flags. It runs on leaving the state, on OnVolver and in
	/// the league phase.
	/// </summary>
	private void ResetFondoEscena()
	{
		NGUITools.SetActive(personalizacionCompeticiones.goTrofeos, false);

		if (personalizacionCompeticiones.orbCamara == null)
		{
			personalizacionCompeticiones.orbCamara = personalizacionCompeticiones.camGeneral.GetComponent<CamaraAutoOrbit>();
		}
		
		if (personalizacionCompeticiones.orbCamara != null)
		{
			personalizacionCompeticiones.orbCamara.Distancia = 25f;
			personalizacionCompeticiones.orbCamara.Velocidad = 2.5f;
			personalizacionCompeticiones.orbCamara.Offset = Vector3.zero;
		}

		RenderSettings.fog = false;
		RenderSettings.skybox = personalizacionCompeticiones.skyboxDefault;

		if (personalizacionCompeticiones.banderas == null) { personalizacionCompeticiones.banderas = GameObject.Find("Banderas personalizadas"); }
		if (personalizacionCompeticiones.banderas != null)
		{
			personalizacionCompeticiones.banderas.renderer.material.mainTexture = personalizacionCompeticiones.banderasDefault;
		}
	}
}

/// <summary>
/// Scene references for the cup and default backdrops, set in the inspector. The two hidden fields
/// are caches filled in at runtime by ConfigFondoCopa and ResetFondoEscena.
/// </summary>
[Serializable]
public class WidgetsPersonalizacionCompeticiones
{
	public GameObject goTrofeos;
	public GameObject camGeneral;
	public Color colorNieblaCopa;
	public Texture2D banderasCopa;
	public Texture2D banderasDefault;
	public Material skyboxDefault;
	public Material skyboxCopa;

	[HideInInspector]
	public GameObject banderas;
	[HideInInspector]
	public CamaraAutoOrbit orbCamara;
}
