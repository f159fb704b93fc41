/*
 * Runs the player's home (loft) screen. Entering the state tags analytics with the account id,
 * reschedules recommendation notifications and restarts ProcesoCarga. That coroutine waits for
 * player data and the loft, redresses the character, binds the world-anchored buttons and photos,
 * and may switch to the daily bonus or news state. It then fills the missions, mail, offer and
 * gifts from cached data. Except on the first access of the run, it later asks the server for a
 * home update, and PeticionesUpdate feeds the reply into the same mission, mail and gift handlers.
 * Shared flags such as _reequipandoJugador make the coroutines wait for each other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class GUIPrincipal : GUIEstadoBase , IScrollCasa
{

	public Camera CamaraJugador = null;
	public GameObject Jugador = null;
	public GameObject SpinnerJugador = null;

	public CargaCasaJugador procesoCarga = null;
	public LoftControl DatosLoft = null;
	public EfectosOfertaEspecial ControlOFertaEspecial = null;
	public UnitHUD btnInventario = null;

	public UnitHUD btnTelevision = null;
	public UnitHUD btnFotos = null;
	public UnitHUD btnFans = null;
	public EfectosMailPrincipal efMail = null;
	public GameObject btnMisiones = null;
	public GameObject btnMisionesNuevas = null;
	public GameObject PrefabRegalo = null;
	public GameObject RaizRegalos = null;
	public GameObject RaizUIRegalos = null;

	public AudioClip sndMovilMisiones = null;

	public Camera GUICamera;
	public Camera HomeCamera;

	public Texture2D TexturaVideo = null;
	public Texture2D TexturaFansXP = null;

	/// <summary>
	/// Last horizontal drag value from OnDrag. Update applies it every frame while the loft is
	/// ready, and it keeps its value until the next drag.
	/// </summary>
	private float deltaScroll = 0.0f;

	
	public override void BeginState ()
	{
		base.BeginState ();
		GA.SettingsGA.CustomUserID = true;
		GA.SettingsGA.SetCustomUserID(Config.Cuenta.idusuario);
		// The stored flag makes the install event fire only the first time this state begins after
		// installation.
		if (PlayerPrefs.GetInt("BALF:GameInstalledOK",0) == 0)
		{
			PlayerPrefs.SetInt("BALF:GameInstalledOK",1);
			GA.API.Design.NewEvent("JuegoInstaladoOK");
		}
		ControlesJugador script_ctrl = Jugador.GetComponent<ControlesJugador>();
		script_ctrl.CambiarZoomYFijar(EPosicionesCamaraJugador.General);
		NGUITools.SetActive(SpinnerJugador,false);

		ComprobarPushesRecomendacion();

		// Stopping by name before starting keeps a single ProcesoCarga running if the state is
		// entered again while an earlier load is still waiting. The string-based start is what
		// lets the name-based stops here and in EndState find it.
		StopCoroutine("ProcesoCarga");
		StartCoroutine("ProcesoCarga");
	}

	/// <summary>
	/// Notifications saved last time are compared with the account's current recommendations. Any
	/// saved key no longer present is cancelled, and the saved list is deleted. Each current
	/// recommendation with a localized message is then scheduled, and the list is stored again for
	/// the next comparison.
	/// </summary>
	private void ComprobarPushesRecomendacion()
	{
		Dictionary<string,Config.DatosCuenta.Recomendacion> recomendacionesAntiguas = PRINOTRAExtensions.GetObjectPrefs<Dictionary<string,Config.DatosCuenta.Recomendacion>>("BALF:Recomendaciones");
		Dictionary<string,Config.DatosCuenta.Recomendacion> recomendaciones = Config.Cuenta.recomendaciones;

		if (recomendacionesAntiguas != null)
		{
			foreach (KeyValuePair<string,Config.DatosCuenta.Recomendacion> key_value in recomendacionesAntiguas)
			{
				// A null current list cancels every previously saved notification.
				if (recomendaciones == null || !recomendaciones.ContainsKey(key_value.Key))
				{
					PRINOTRA.PushMsgManager.ClearLocalNotificationWithId("balf_recomendacion_" + key_value.Key.ToString());
				}
			}
			PlayerPrefs.DeleteKey("BALF:Recomendaciones");
		}

		if (recomendaciones != null)
		{
			foreach (KeyValuePair<string,Config.DatosCuenta.Recomendacion> key_value in recomendaciones)
			{
				string recomendacionId = key_value.Key;
				Config.DatosCuenta.Recomendacion recomendacion = key_value.Value;
				string mensaje = string.Empty;
				// A recommendation whose message id has no localized text is not scheduled, but it
				// is still part of the list saved below.
				if (Config.Localizacion.mensajesrecomendaciones.TryGetValue(recomendacion.idmensaje,out mensaje))
				{
					// fecha is read as seconds since the Unix epoch, and the delay passed is that
					// moment minus now. For example, a fecha one hour ahead of the present gives
					// 3600 seconds, and a past fecha gives a negative delay.
					DateTime oldDate = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
					oldDate += new TimeSpan(0,0,recomendacion.fecha);
					DateTime newDate = DateTime.UtcNow;
					PRINOTRA.PushMsgManager.PushLocalNotification((oldDate - newDate).TotalSeconds,"balf_recomendacion_" + recomendacionId.ToString(),mensaje,I18N.GetString("mensaje_push_jugar"));
				}
			}
			PRINOTRAExtensions.SetObjectPrefs("BALF:Recomendaciones",recomendaciones);
		}

		// Writes both the deleted key and the new list to disk in one save.
		PlayerPrefs.Save();
	}
	
	IEnumerator ProcesoCarga()
	{
		pnFullScreen.MostrarLoading(true);

		// Each missing part of the player data is requested. The loop below then waits until no
		// request is pending and the properties exist, because later steps read them.
		if (DatosJugador.Jugador.equipo == null)
		{
			DatosJugador.ActualizarEquipo();
		}
		if (DatosJugador.Jugador.fisico == null)
		{
			DatosJugador.ActualizarFisico();
		}
		if (DatosJugador.Jugador.propiedades == null)
		{
			DatosJugador.ActualizarPropiedades();
		}
		if (DatosJugador.Jugador.habilidades == null || !DatosJugador.Jugador.habilidades.Validas)
		{
			DatosJugador.ActualizarHabilidades();
		}

		// Esperamos a que se cargue bien
		while (DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones || DatosJugador.Jugador.propiedades == null)
		{
			yield return new WaitForEndOfFrame();
		}
		pnFullScreen.MostrarLoading(true);

		// Reequipamos el pj por si ha cambiado el equipo
		_reequipandoJugador = false;
		ReequiparJugador();

		// Ajustamos el loft si hace falta
		if (DatosLoft == null)
		{
			// Esperamos a que se cargue el loft
			while (!procesoCarga.CasaCargada || _reequipandoJugador)
			{
				yield return new WaitForEndOfFrame();
			}

			// Encontramos el script que rige el loft
			DatosLoft = GameObject.FindGameObjectWithTag("Loft").GetComponent<LoftControl>();
			AsignarBotones();
		}
		// Runs on every entry, so photos taken since the last visit show on the loft frames.
		AsignarFotos();

		// Primero, sólo la primera vez que entra, mostramos la pantalla de acceso insdiario
		if (DatosJugador.Jugador.PrimerDailyBonus != null ||
		    DateTime.Now > DatosJugador.Jugador.SiguienteDailybonus)
		{
			StateManager.Instance.currentState = "GUIDailyBonus";
			yield return null;
		}
		
		// Mostramos las noticias si es la primera vez que entra
		if (!DatosJugador.Jugador.NoticiasPrimero)
		{
			while (_reequipandoJugador)
			{
				yield return new WaitForEndOfFrame();
			}
			if (PlayerPrefs.HasKey("AcabamosDeCrearPJ"))
			{
				PlayerPrefs.DeleteKey("AcabamosDeCrearPJ");
			}
			else // No mostramos noticias la primera vez que entras
			{
				StateManager.Instance.currentState = "GUINews";
			}
			DatosJugador.Jugador.NoticiasPrimero = true;
			yield return null;
		}

		// Procesamos los datos iniciales
		PreprocesarMisiones();
		PreprocesarMensajes();
		ProcesarOferta();
        PreprocesarRegalos();

		pnFullScreen.MostrarLoading(false);

		// Pedimos la información base actualizada, pero no si es el primer acceso
		if (!DatosJugador.Jugador.PrimerAccesoEjecucion)
		{
			yield return new WaitForSeconds(2.5f);
			StartCoroutine(GetPeticionesUpdate(PeticionesUpdate));
		}
		DatosJugador.Jugador.PrimerAccesoEjecucion = false;

		// _adsChecked lives on this component, so the home ad check runs once for the component's
		// lifetime, not once per entry.
		if (!_adsChecked)
		{
			_adsChecked = true;
			AdManager.Instance.CheckAndShow("home");
		}

		AdManager.Instance.SetUserId(BALF_Settings.Instance.Franquicia + ":" + Config.ConfigActual.cuenta.idpersonaje);
		
		// A review prompt needs the RequestReview key and a configured review URL. The key is
		// deleted before showing, so each request prompts at most once. The prompt is skipped
		// entirely once ReviewDone is stored, and the native side receives this object's name.
		if (PlayerPrefs.HasKey("RequestReview"))
		{
			if (!string.IsNullOrEmpty(Config.ConfigActual.config.URL_REVIEW))
			{
				PlayerPrefs.DeleteKey("RequestReview");

				if (!PlayerPrefs.HasKey("ReviewDone"))
				{
                    AndroidJavaClass jc = new AndroidJavaClass("com.elmerel.BeALegendFootball.AndroidLibrary");
                    AndroidJavaObject _puntoEntradaAndroid = null;

                    if (jc != null)
                    {
                        _puntoEntradaAndroid = jc.GetStatic<AndroidJavaObject>("instance");
                    }

                    if (_puntoEntradaAndroid != null)
                    {
                       _puntoEntradaAndroid.Call("ShowReviewMessage",
                                            I18N.GetString("review_titulo"),
                                            I18N.GetString("review_texto"),
                                            I18N.GetString("review_ok"),
                                            I18N.GetString("review_cancelar"),
                                            this.name);
                    }
				}
			}
		}

		// The BALF:Level4 key makes the level-4 event fire a single time once the level reaches 4
		// or more.
		if (DatosJugador.Jugador.recursos.nivel >= 4 && !PlayerPrefs.HasKey("BALF:Level4"))
		{
			PlayerPrefs.SetInt("BALF:Level4",1);
			ApsFlyerWrapper.LogEvent("level4",string.Empty);
		}
	}

	/// <summary>
	/// Accepting opens the support section and clears the refusal counter. Declining increments
	/// CrashRejected, which starts at 0 when absent.
	/// </summary>
	private void OnJuegoCrashed(bool acc)
	{
		if (acc)
		{
			Tip.GotoSeccion("Opciones","GUISoporte",string.Empty);
			PlayerPrefs.DeleteKey("CrashRejected");
		}
		else
		{
			int count = PlayerPrefs.GetInt("CrashRejected",0) + 1;
			PlayerPrefs.SetInt("CrashRejected",count);
		}
	}

	/// <summary>
	/// Storing ReviewDone stops all later review prompts in ProcesoCarga. The URL is checked again
	/// before opening.
	/// </summary>
	private void DialogOK()
	{
		PlayerPrefs.SetInt("ReviewDone",1);
		if (!string.IsNullOrEmpty(Config.ConfigActual.config.URL_REVIEW))
		{
			Application.OpenURL(Config.ConfigActual.config.URL_REVIEW);
		}
	}

	/// <summary>
	/// Only counts refusals; RequestReview has already been deleted, so there is no prompt again
	/// until that key is set anew.
	/// </summary>
	private void DialogCancel()
	{
		int count = PlayerPrefs.GetInt("RejectedReviews",0);
		PlayerPrefs.SetInt("RejectedReviews",count + 1);
	}

	/// <summary>
	/// Only ProcesoCarga is stopped by name here. EquiparJugador, OcultarBotonesBloqueados and the
	/// gift and mission coroutines were started without names and are not stopped.
	/// </summary>
	public override void EndState ()
	{
		base.EndState();

		CamaraJugador.enabled = false;
		efMail.PararParpadeo();
		StopCoroutine("ProcesoCarga");
	}
	
	/// <summary>
	/// Pans only after the house has loaded and the loft has been found. The step is deltaScroll
	/// times 0.04, clamped so the camera stays inside the loft's pan limits. For example, a drag of
	/// 50 gives 2 units; with the camera at x 9 and a right limit of 10, the target 11 clamps to
	/// 10, so both cameras move 1. The GUI camera gets the same step so the anchored HUD stays
	/// aligned.
	/// </summary>
	public override void Update ()
	{
		base.Update();
		if(procesoCarga.CasaCargada && DatosLoft != null)
		{
			Vector3 posICO_pj = new Vector3(deltaScroll*0.04f,0f,0f);
			float posICO_nx = CamaraJugador.transform.position.x + posICO_pj.x;
			
			posICO_nx = (posICO_nx > DatosLoft.limitePanCamaraDrcha ? DatosLoft.limitePanCamaraDrcha : (posICO_nx < DatosLoft.limitePanCamaraIzda ? DatosLoft.limitePanCamaraIzda: posICO_nx));
			
			posICO_pj.x = posICO_nx - CamaraJugador.transform.position.x;
			
			CamaraJugador.transform.position += posICO_pj;
			GUICamera.transform.position += posICO_pj;
		}
	}

	public void OnDrag(float drag)
	{
		deltaScroll = drag;
	}

	public void OnJugador()
	{
		StateManager.Instance.currentState = "GUIJugador";
	}

	public void OnNews()
	{
		StateManager.Instance.currentState = "GUINews";
	}

	public void OnFans()
	{
		StateManager.Instance.currentState = "GUIFans";
	}

	public void OnMail()
	{
		StateManager.Instance.currentState = "GUIMail";
	}

	public void OnPhotos()
	{
		StateManager.Instance.currentState = "GUIPhotos";
	}

	public void OnInventario()
	{
		StateManager.Instance.currentState = "GUIInventario";
	}


	/// <summary>
	/// _fansXP, set in AsignarBotones, chooses the content. Both paths hide the TV button and stop
	/// its animation, and only the video path opens the trailer window.
	/// </summary>
	public void OnTelevision()
	{
		if (_fansXP)
		{
			FansXPWrapper.Request();

			DesactivarTelevision();
		}
		else
		{
			DesactivarTelevision();
			StateManager.Instance.currentState = "GUIVerTrailer";
		}
	}
	
	public void OnMisiones()
	{
		StateManager.Instance.currentState = "GUIMisiones";
	}

	public void OnFotos()
	{
		StateManager.Instance.currentState = "GUIPhotos";
	}
	
	/// <summary>
	/// The first call records each frame's original texture. Every call resets all frames to those
	/// originals, then asks GUIPhotos for the newest ids, one per frame. Frames beyond the number
	/// of ids, and frames whose image request fails, keep the original texture.
	/// </summary>
	private void AsignarFotos()
	{
		// Guardamos los originales
		if (_fotosOriginales == null)
		{
			_fotosOriginales = new List<Texture>(DatosLoft.Fotos.Count);
			for (int i = 0; i < DatosLoft.Fotos.Count; i++)
			{
				_fotosOriginales.Add(DatosLoft.Fotos[i].renderer.material.mainTexture);
			}
		}
		
		// Miramos si el state está cargado, si está lo asignamos
		GUIPhotos states = StateManager.Instance.GetComponentInChildren<GUIPhotos>();
		if (states != null)
		{
			states.CargarListadoFotos();
			string[] ids = states.ObtenerUltimas(DatosLoft.Fotos.Count, true);
			for (int i = 0; i < DatosLoft.Fotos.Count; i++)
			{
				DatosLoft.Fotos[i].renderer.material.mainTexture = _fotosOriginales[i];
				if (i < ids.Length)
				{
					// A for-loop variable is shared across iterations, so a callback capturing i
					// would see its value after the loop. The copy gives each callback its own
					// frame.
					int indice = i;
					ImageManager.Instance.RequestImage("FOO",ids[i],0,true,delegate(ImageManager.RequestStatus status, Texture2D texture)
					                                             {
						if (status == ImageManager.RequestStatus.DONE ||
						    status == ImageManager.RequestStatus.DONE_CACHED)
						{
							DatosLoft.Fotos[indice].renderer.material.mainTexture = texture;
						}
						else
						{
							Debug.LogWarning("Error pidiendo imagen de loft, quizÃ¡ se haya borrado de cachÃ©");
						}
					});
				}
			}
		}
		else
		{
			Debug.LogError("No pude encontrar GUIPhotos!");
		}
	}

	/// <summary>
	/// Shows the TV button and plays the given texture on the loft's TV panel, if the panel has an
	/// animation component.
	/// </summary>
	private void ActivarTelevision(Texture2D textura)
	{
		// Activamos los botones
		NGUITools.SetActive(btnTelevision.gameObject,true);
		AnimateTileTexture video_component = DatosLoft.PanelTele.GetComponentInChildren<AnimateTileTexture>();
		if (video_component != null)
		{
			video_component.PlayTexture = textura;
			video_component.Play();
		}
	}

	private void DesactivarTelevision()
	{
		// Desactivamos los botones
		NGUITools.SetActive(btnTelevision.gameObject,false);
		AnimateTileTexture video_component = DatosLoft.PanelTele.GetComponentInChildren<AnimateTileTexture>();
		if (video_component != null)
		{
			video_component.Stop();
		}
	}

	/// <summary>
	/// Anchors each HUD button to its loft object. For the TV, a ready video ad takes priority.
	/// Otherwise FansXP is shown when both the roll and the readiness check pass. Range(0,100) on
	/// ints yields 0–99, so a probability of 30 gives a 30% chance, 0 or missing config never shows
	/// it, and 100 always rolls true.
	/// </summary>
	private void AsignarBotones()
	{
		btnFans.target = DatosLoft.Anclas.AnclaFans;
		btnFotos.target = DatosLoft.Anclas.AnclaFotos;
		btnInventario.target = DatosLoft.Anclas.AnclaInventario;
		btnTelevision.target = DatosLoft.Anclas.AnclaTelevision;

		int probabilidadFansXP = 0;
		if (Config.Configuracion != null && Config.Configuracion.publicidad != null)
		{
			probabilidadFansXP = Config.Configuracion.publicidad.probabilidadfansxp;
		}
		bool mostrarAdFansXP = (UnityEngine.Random.Range(0,100) < probabilidadFansXP);

		if (AdManager.Instance.IsReady("video"))
		{
			ActivarTelevision(TexturaVideo);
		}
		else if (mostrarAdFansXP && FansXPWrapper.IsReady())
		{
			_fansXP = true;
			ActivarTelevision(TexturaFansXP);
		}
		else
		{
			DesactivarTelevision();
		}
		StartCoroutine(OcultarBotonesBloqueados());
	}
	
	/// <summary>
	/// Polls every second while the level is still 0. The fans button is then shown only if that
	/// section is unlocked, while the inventory and mail buttons are always shown.
	/// </summary>
	private IEnumerator OcultarBotonesBloqueados()
	{
		// Cuando venimos de una partida si el nivel anterior era 0 hasta el siguiente 
		// updatedatainicial no estaran actualizados asi que esperamos un tiempo a q se actualice
		while(DatosJugador.Jugador.recursos.nivel == 0)
		{
			yield return new WaitForSeconds(1.0f);
		}
		
		NGUITools.SetActive(btnFans.gameObject,BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.fans));
		NGUITools.SetActive(btnInventario.gameObject,true);
		NGUITools.SetActive(efMail.gameObject,true);
	}
	
	
	
	/// <summary>
	/// Set once the first dressing finishes, after which later redressings skip reapplying
	/// equipment and skin.
	/// </summary>
	private bool _equipamientoCargado = false;
	/// <summary>
	/// True while EquiparJugador runs. ProcesoCarga waits on it before finding the loft and before
	/// showing news.
	/// </summary>
	private bool _reequipandoJugador = false;
	private bool _adsChecked = false;
	/// <summary>
	/// True when the TV shows FansXP rather than a video ad. It is only ever set to true.
	/// </summary>
	private bool _fansXP = false;
	/// <summary>
	/// Textures each loft photo frame had before any player photo was applied, indexed like
	/// DatosLoft.Fotos.
	/// </summary>
	private List<Texture> _fotosOriginales = null;

	private void ReequiparJugador()
	{
		if (!_reequipandoJugador)
		{
			StartCoroutine(EquiparJugador());
		}
	}
	
	/// <summary>
	/// Hides the player camera and shows the spinner, then waits for pending requests and for the
	/// character to be ready. It turns the character 180 degrees. On the first pass it applies
	/// equipment and skin, with each skin value passed minus one. SaveConfig and hiding the ball
	/// run on every pass. If no Character is found, dressing is skipped but the camera, spinner and
	/// flag are still restored.
	/// </summary>
	private IEnumerator EquiparJugador()
	{
		_reequipandoJugador = true;
		CamaraJugador.enabled = false;
		NGUITools.SetActive(SpinnerJugador, true);
		// Reequipamos si se ha cambiado el equipo
		
		// Esperamos a que se actualicen los datos de la peticiÃ³n inicial
		while(DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
		{
			yield return new WaitForEndOfFrame();
		}
		
		Character char_jugador = Jugador.GetComponentInChildren<Character>();
		ControlesJugador control_jugador = Jugador.GetComponentInChildren<ControlesJugador>();

		if(char_jugador != null)
		{
			while(!char_jugador.IsCharacterReady)
			{
				yield return new WaitForEndOfFrame();
			}

			control_jugador.SetRotacion(180.0f);
			
			if (!_equipamientoCargado)
			{
				if (DatosJugador.Jugador.equipo != null)
				{
					char_jugador.ShowFromEquipo(DatosJugador.Jugador.equipo);
				}
				else
				{
					PRINOTRADebug.LogError("EquiparJugador: Equipo == null!");
				}
				
				if (DatosJugador.Jugador.fisico != null)
				{
					char_jugador.SetSkinOptions(DatosJugador.Jugador.fisico.cabeza - 1, DatosJugador.Jugador.fisico.pelo - 1, DatosJugador.Jugador.fisico.piel -1, DatosJugador.Jugador.fisico.colorpelo - 1,
					                            0, 0, DatosJugador.Jugador.fisico.chinegro);
					_equipamientoCargado = false;
					
					// Esperamos a q se cargue todo bien
					while(!char_jugador.IsCharacterReady)
					{
						yield return new WaitForEndOfFrame();
					}
				}
				else
				{
					PRINOTRADebug.LogError("EquiparJugador: Fisico == null!");
				}
				
				_equipamientoCargado = true;
			}
			
			char_jugador.SaveConfig();
			char_jugador.HidePartType("balon");
		}
		
		CamaraJugador.enabled = true;
		NGUITools.SetActive(SpinnerJugador, false);
		_reequipandoJugador = false;
		yield return null;
	}

	private void PreprocesarMisiones()
	{
		ActualizarBtnMisionesNuevas();
	}
	
	/// <summary>
	/// Merges the server list into the existing missions, or creates them from it when none exist,
	/// then refreshes the button.
	/// </summary>
	private void ProcesarMisiones(List<Mision> misiones)
	{
		if (DatosJugador.Jugador.misiones != null)
		{
			DatosJugador.Jugador.misiones.ProcesarMisiones(misiones);
		}
		else
		{
			DatosJugador.Jugador.misiones = new Misiones() { listado = misiones };
		}
		
		ActualizarBtnMisionesNuevas();
	}

	/// <summary>
	/// Exactly one mission button is visible. With a count above 0, the new-missions button shows
	/// the count and plays the alert wobble.
	/// </summary>
	private void ActualizarBtnMisionesNuevas()
	{
		int cuenta = DatosJugador.Jugador.misiones != null ? DatosJugador.Jugador.misiones.GetNuevasCount() : 0;

		NGUITools.SetActive(btnMisionesNuevas,cuenta > 0);
		NGUITools.SetActive(btnMisiones,cuenta <= 0);
		if (cuenta > 0)
		{
			UILabel numero = btnMisionesNuevas.GetComponentInChildren<UILabel>();
			if (numero != null)
			{
				numero.text = cuenta.ToString();
			}
			TweenRotation avisador = btnMisionesNuevas.GetComponentInChildren<TweenRotation>();
			StartCoroutine(EncenderEsperarDetener(avisador));
		}
	}

	/// <summary>
	/// Waits 0.2 s and plays the sound. It then runs three cycles of a 0.2 s ping-pong tween and a
	/// 0.5 s rest, resetting the rotation each time. With the final 0.05 s wait, that is about 2.35
	/// s in total, after which the style and rotation are restored.
	/// </summary>
	private IEnumerator EncenderEsperarDetener (TweenRotation efecto)
	{
		int repeticiones = 3;

		yield return new WaitForSeconds(0.2f);
		NGUITools.PlaySound(sndMovilMisiones, 1f, 1f);

		efecto.style = UITweener.Style.PingPong;
		efecto.Reset();
		for (int i = 0; i < repeticiones; i++)
		{
			efecto.enabled = true;
			efecto.Reset();
			yield return new WaitForSeconds(0.2f);
			efecto.enabled = false;
			efecto.gameObject.transform.rotation = new Quaternion();
			yield return new WaitForSeconds(0.5f);
		}
		efecto.style = UITweener.Style.Once;

		yield return new WaitForSeconds(0.05f);
		efecto.gameObject.transform.rotation = new Quaternion();
		yield return null;
	}
	
	/// <summary>
	/// Each tap pops one new mission, queues its message with a callback that moves to the
	/// mission's section, and logs its id. The button is then refreshed, so the count drops by one.
	/// </summary>
	public void OnMisionesNuevas()
	{
		Mision siguiente = DatosJugador.Jugador.misiones.PopMisionNueva();
	
		ColaMensajes.EncolarMensajeObtencionesMisiones(siguiente,new MensajeGUI.CallBackMensajeConfirmacion(siguiente.OnCambiarSeccion),true);
		GA.API.Design.NewEvent("NuevaMision",(float)siguiente.id);
		ActualizarBtnMisionesNuevas();
	}
	
	/// <summary>
	/// Sets the mail indicator to the cached unread count without animation.
	/// </summary>
	private void PreprocesarMensajes()
	{
		int cantidadMsgSinLeer = DatosJugador.Jugador.mensajesMail != null ? DatosJugador.Jugador.mensajesMail.GetCuentaMensajesSinLeer() : 0;
		efMail.AjustarSinAnimar(cantidadMsgSinLeer);
	}
	
	/// <summary>
	/// Compares unread counts before and after the update. For example, 0 to 3 plays the entry
	/// animation, and 2 to 5 raises the indicator from 2 to 5. An equal or lower count, such as 4
	/// to 2, is set directly without animation. A reply with null messages becomes an empty list,
	/// so the count falls to 0.
	/// </summary>
	public void ProcesarMensajes(ListaMensajesMail msg)
	{
		int cantidadMsgSinLeerAntigua = DatosJugador.Jugador.mensajesMail != null ? DatosJugador.Jugador.mensajesMail.GetCuentaMensajesSinLeer() : 0;
		
		if (msg.mensajes != null)
		{
			DatosJugador.Jugador.mensajesMail = msg;

		}
		else
		{
			DatosJugador.Jugador.mensajesMail = new ListaMensajesMail();
		}
		
		int cantidadMsgSinLeerNueva = DatosJugador.Jugador.mensajesMail.GetCuentaMensajesSinLeer();
		
		// Si la cantidad de mensajes nuevos ha variado
		if (cantidadMsgSinLeerAntigua < cantidadMsgSinLeerNueva)
		{
			// Si es la primera vez que entramos le hacemos la animaciÃ³n de entrada
			if (cantidadMsgSinLeerAntigua ==  0)
			{
				efMail.StartEfectoMensajes(cantidadMsgSinLeerNueva);
			}
			// Si ya hemos entrado al menos una vez desde que recibimos nuevos mensajes, aumentamos el indicador pero sin animaciÃ³n
			else
			{
				efMail.StartEfectoMensajesNuevos(cantidadMsgSinLeerAntigua,cantidadMsgSinLeerNueva);
			}
		}
		// Si es igual que antes, si todo ha ido bien en los cÃ¡lculos estarÃ¡ ajustado, llamamos a ajustar
		// de modo "seguro" por si hubiera algÃºn error invisible que mantenga el indicador encendido
		else
		{
			efMail.AjustarSinAnimar(cantidadMsgSinLeerNueva);
		}
	}
	
	/// <summary>
	/// The special-offer effect is shown and restarted only when the shop offer type is not
	/// Inactiva.
	/// </summary>
	private void ProcesarOferta()
	{
		bool mostrarOFE = DatosJugador.Jugador.recursos.tipoofertatienda != TipoOfertaTienda.Inactiva;
		
		NGUITools.SetActive(ControlOFertaEspecial.gameObject,mostrarOFE);
		if (mostrarOFE)
		{
			ControlOFertaEspecial.Reset();
		}
	}

	public void OnDoubleClick()
	{
	}
	
	/// <summary>
	/// Children are collected first and destroyed afterwards, so the transforms are not changed
	/// while being iterated. Then one gift object is created per gift. Its x comes from the loft,
	/// height and depth are fixed, and its HUD is built under the UI root.
	/// </summary>
	private void PreprocesarRegalos()
	{
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in RaizRegalos.transform)
        {
            children.Add(child.gameObject);
        }
        foreach (Transform child in RaizUIRegalos.transform)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(child => UnityEngine.Object.Destroy(child));

		if (DatosJugador.Jugador.regalos != null && DatosJugador.Jugador.regalos.listado != null)
		{
			foreach (Regalo regalo in DatosJugador.Jugador.regalos.listado)
			{
				Vector3 pos = new Vector3(DatosLoft.GetLugarAdecuadoRegalo(regalo.x),PaqueteRegalo.alturaBase,PaqueteRegalo.profundidadBase);
				GameObject instancia = (GameObject)GameObject.Instantiate(PrefabRegalo);
				instancia.transform.position = pos;
				instancia.name = "Regalo " + regalo.id;
				instancia.transform.parent = RaizRegalos.transform;
				PaqueteRegalo control = instancia.GetComponent<PaqueteRegalo>();
				if (control != null)
				{
					control.CrearHud(RaizUIRegalos,GUICamera,HomeCamera,this,regalo);
				}
			}
		}
	}

	/// <summary>
	/// Only the gift counts are compared. A new list of the same length keeps the current objects,
	/// and any change in length rebuilds them all.
	/// </summary>
	private void ProcesarRegalos(InfoRegalos regalos)
	{
        int cuentaAntiguaRegalos = DatosJugador.Jugador.regalos != null && DatosJugador.Jugador.regalos.listado != null ? DatosJugador.Jugador.regalos.listado.Count : 0;

        DatosJugador.Jugador.regalos = regalos;

        int cuentaNuevaRegalos = DatosJugador.Jugador.regalos != null && DatosJugador.Jugador.regalos.listado != null ? DatosJugador.Jugador.regalos.listado.Count : 0;
        if (cuentaNuevaRegalos != cuentaAntiguaRegalos)
        {
            PreprocesarRegalos();
        }
	}
	
	public void OnAbrirRegalo(Regalo regalo)
	{
		pnFullScreen.MostrarLoading(true);
		StartCoroutine(ProcesarApertura(regalo));
	}
	
	/// <summary>
	/// Polls once per second until the pickup request is resolved. If items did not fit, it opens
	/// inventory management with this screen as the return state. The gift objects are rebuilt
	/// afterwards in every case.
	/// </summary>
	IEnumerator ProcesarApertura (Regalo regalo)
	{
		DatosJugador.RecogerRegalo(regalo);
		
		
		// Esperamos a q terminen las peticiones
		while(DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
		{
			yield return new WaitForSeconds(1.0f);
		}
		
		pnFullScreen.MostrarLoading(false);

		if ((DatosJugador.Jugador.ItemsNoCaben != null && DatosJugador.Jugador.ItemsNoCaben.Count > 0) ||
		    DatosJugador.Jugador.resultadoUltimaIncorporacion == ResultadosIncorporacionItemsEspera.NoCupoNinguno)
		{
			GestionInventarioController states = (GestionInventarioController)StateManager.Instance.GetStateObject("GUIGestionInventario");
			states.estadoRetorno = "GUIPrincipal";
			StateManager.Instance.currentState = "GUIGestionInventario";
		}

        PreprocesarRegalos();
	}
	
	
	public static IEnumerator GetPeticionesUpdate(ComunRed.CallbackGen<DatosJugador.UpdateBasicaHome> callback)
	{
		return ComunRed.GetDatos("home","peticionesIniciales",ComunRed.GetJSONCallback(callback));
	}
	
	/// <summary>
	/// Errors are ignored, leaving the cached views as they are. Null messages become an empty
	/// list, so the mail indicator resets.
	/// </summary>
	public void PeticionesUpdate(ErrorRedBase err,DatosJugador.UpdateBasicaHome datos)
	{
		if (err.isOK)
		{
			if (datos.mensajes != null)
			{
				ProcesarMensajes(new ListaMensajesMail() {mensajes = datos.mensajes});
			}
			else
			{
				ProcesarMensajes(new ListaMensajesMail());
			}
			ProcesarMisiones(datos.misiones);
			ProcesarRegalos(new InfoRegalos() { listado = datos.regalos });
		}
	}
}
