/*
 * Base for NGUI screen states. It shows its panel and the shared bars on BeginState and hides the
 * panel on Awake and EndState. Each frame, Update moves pending tips, special offers and finished
 * missions out of ComunRed's static fields into ColaMensajes. It then shows one queued message at
 * a time on the fullscreen panel, which BeginState finds by tag. It also mirrors pending requests
 * as a loading overlay and asks for confirmation before quitting on Escape. Game configuration is
 * fetched only when none is loaded yet.
 */
using UnityEngine;
using PRINOTRA;

public class GUIEstadoBase : GameState {
	
	
	
	
	public GameObject PanelGUI;
	
	public bool showBarraBotones = true;
	public bool showBarraRecursos = true;
	public bool showMensajesLogica=true;
	
	/// <summary>
	/// Last message handed to the panel. It is reset to null when both message flags are off.
	/// </summary>
	MensajeGUI mensajeActual = null;
	
	/// <summary>
	/// When set, the loading overlay follows DatosJugador's pending requests every frame.
	/// </summary>
	public bool bloquearEnPeticiones;
	
	public bool showMensajesMisiones;
	
	/// <summary>
	/// Enables the confirmation prompt that quits the application on Escape.
	/// </summary>
	public bool escapePosible;
	
	public PanelesFullscreen pnFullScreen;
	
	public virtual void Start()
	{
		
	}
	
	/// <summary>
	/// Sends the method name stored in PlayerPrefs to this GameObject's components, then deletes
	/// the key so it runs once. A missing key reads as an empty string and does nothing.
	/// </summary>
	public virtual void CheckForRedirection(){
		if(PlayerPrefs.GetString("redireccion_extra") != "") {
			this.SendMessage(PlayerPrefs.GetString("redireccion_extra"), SendMessageOptions.DontRequireReceiver);
			PlayerPrefs.DeleteKey("redireccion_extra");
		}
	}
	
	public virtual void Update () {
		if(showMensajesLogica || showMensajesMisiones){
			// A new message is taken only while the panel isn't already showing one, and logic
			// messages take priority over mission messages.
			if(pnFullScreen != null && !pnFullScreen.IsMostrandoMensaje()){
				if(showMensajesLogica && ColaMensajes.TieneMensajesPendientes()){
					mensajeActual = ColaMensajes.GetSiguienteError();
					pnFullScreen.MostrarMensaje(mensajeActual);
				}else if(showMensajesMisiones && ColaMensajes.TieneMensajesPendientesMisiones()){
					mensajeActual = ColaMensajes.GetSiguienteErrorMisiones();
					pnFullScreen.MostrarMensaje(mensajeActual);
				}
			}
			
			// Finished missions are collected only once no requests are pending.
			if(!DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones && ComunRed.flgMisionesCompletadas){
				DatosJugador.RecibirMisionesAcabadas();
			}
			
			// Each static value is enqueued and then cleared, so it is queued only once.
			if(ComunRed.consejo != null){
				ColaMensajes.EncolarMensajeObtencionesConsejos(ComunRed.consejo);
				ComunRed.consejo = null;
			}
			
			if(ComunRed.ofertaespecial != null){
				ColaMensajes.EncolarOfertaEspecial(ComunRed.ofertaespecial);
				ComunRed.ofertaespecial = null;
			}
			
		}else{
			mensajeActual = null;
		}
		
		if(bloquearEnPeticiones){
			if(DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones){
				if(pnFullScreen != null)
					pnFullScreen.MostrarLoading(true);
			}else{
				if(pnFullScreen != null)
					pnFullScreen.MostrarLoading(false);
			}
		}
		
		// Escape is ignored while a message is up. Otherwise it queues a confirmation whose answer
		// goes to SalirRealmente.
		if(escapePosible){
			if(pnFullScreen != null && !pnFullScreen.IsMostrandoMensaje()){
				if(Input.GetKeyDown(KeyCode.Escape)){
						ErrorRedBase mensaje = Config.Localizacion.GetMensaje("confirmacion_salir_aplicacion");
						ColaMensajes.EncolarMensajeBasicoServerConfirmacion(mensaje, SalirRealmente);		
				}
			}
		}
	}
	
	void SalirRealmente(bool aceptado){
		if(aceptado){
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Config callback: an error object with codigo 0 means success, and a null error changes
	/// nothing. The CDN path is decrypted before the config is published. Then UI texts are
	/// relocalised, and initial player data is applied if it was sent.
	/// </summary>
	void GetConfig(ErrorRedBase error, UtilidadesRedConfig.ConfigInicialCompleta conf){
		if(error != null){
			if(error.codigo != 0){
				Debug.LogWarning("Error obteniendo la configuración del juego "+error);
			}else{
				conf.status.config.config_cdn_ruta = CryptoManager.Decrypt(conf.status.config.config_cdn_ruta, CryptoManager.GlobalKey);
				
				Config.ConfigActual = conf.status;
				if(Config.Diccionario == null) Debug.LogWarning("GetConfig: Diccionario es null!");
				UII18N.LocalizeAll();
				
				if(conf.datosiniciales != null) DatosJugador.SetDatosIniciales(conf.datosiniciales);
			}
		}
	}

	public override void BeginState ()
	{
		base.BeginState ();
		
		GameObject objetorootfullscreen = GameObject.FindGameObjectWithTag("Root FullScreen");
		if(objetorootfullscreen != null){
			pnFullScreen = objetorootfullscreen.GetComponent<PanelesFullscreen>();
		}
		
		if(PanelGUI != null)
		{
			NGUITools.SetActive(PanelGUI.gameObject, true);	
		}
		
		if(showBarraRecursos){
		}
		
		if(BarraRecursosBehavior.barraActual != null){
			NGUITools.SetActive(BarraRecursosBehavior.barraActual.gameObject, showBarraRecursos);
		}
		
		if(BarraRecursosBehavior.barraActual == null && showBarraRecursos){
			Debug.LogWarning("No podemos activar barra de recursos porque no está presente en la escena");
		}
		
		if(BarraMenuBehavior.barraActual != null){
			NGUITools.SetActive(BarraMenuBehavior.barraActual.gameObject, showBarraBotones);
		}
		
		if(BarraMenuBehavior.barraActual==null && showBarraBotones){
			Debug.LogWarning("No podemos activar barra de menu porque no está presente en la escena");
		}
		
		
		// The coroutine is stopped by EndState if the state ends before the config arrives.
		if(Config.ConfigActual == null){
			StartCoroutine(UtilidadesRedConfig.GetConfig(GetConfig));
		}
		
		if(pnFullScreen != null)
			pnFullScreen.MostrarLoading(false);
		
		if(PanelGUI != null)
			UtilidadesNGUI.PlayAllTweens(PanelGUI, true, true);
		
		// Passes this GameObject's name to the ad manager.
		AdManager manager = AdManager.Instance;
		manager.CheckAndShow(this.name);
	}
	
	
	
	/// <summary>
	/// The panel starts hidden until BeginState shows it.
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();
		if(PanelGUI != null)
		{
			NGUITools.SetActive(PanelGUI.gameObject, false);	
		}
	}
	
	public override void EndState ()
	{
		// The base call stops this state's coroutines before the panel is hidden.
		base.EndState ();
		if(PanelGUI != null)
		{
			NGUITools.SetActive(PanelGUI.gameObject, false);	
		}
		
	}
	
	
}
