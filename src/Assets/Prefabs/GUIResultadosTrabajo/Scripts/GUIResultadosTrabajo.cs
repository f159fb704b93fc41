/*
 * Drives the result screens shown after a career job, a final challenge match or a country unlock.
 * BeginState applies the outcome according to tipoResultado and parks the screen in EsperaInicial.
 * Update then calls OnContinuar once DatosJugador has no pending requests, and OnContinuar runs
 * Init and steps through rewards, job completion, city or country unlock, level-up and character
 * upgrades. Each step first hides every panel with OcultarTodo and then shows its own. OnCerrar
 * returns to GUICiudad, frees the player render texture and queues any pending country-unlock
 * message.
 */
using UnityEngine;
using System.Collections;

public class GUIResultadosTrabajo : GUIEstadoBase {
	
	public TrabajoCarrera trabajoActual;
	
	public Texture2D 	txDesbloqueos;
	
	public GameObject spAdornos;
	
	public GameObject goJugador;
	
	public WidetsResultadoTrabajo widgets;
		
	public ETipoResultadoTrabajo tipoResultado = ETipoResultadoTrabajo.JugadoPartidoFinal;		
	
	public GameObject RecompensasPrefab;
	
	/// <summary>
	/// Rewards panel built from RecompensasPrefab; OcultarTodo destroys it and sets it back to
	/// null, so each Recompensas screen builds a fresh one.
	/// </summary>
	private RecompensasControl recompensasActuales;
	
	public UITweener AnimSello;
	
	public Camera 	CamaraJugador;
	public UITexture TexturaJugador;
	
	public UILabel	lbNivelSubido;
	public GameObject twDestelloNivel;
	public GameObject twLbNivel;
	
	public AudioClip sndRecibirCosas;
	public AudioClip sndCompletarTrabajo;
	public AudioClip sndSubirNivel;
	
	public DatosDesbloqueoPais 	datosDesbloqueoPais;
	
	/// <summary>
	/// Current screen of the sequence; OnContinuar reads it to choose the next screen and then sets
	/// up that screen's widgets.
	/// </summary>
	private EPantallasResultadoTrabajo estadoActual;
	private ResolucionTrabajo _resultados;
	private DatosCiudadCarrera _ciudadSiguiente;
	/// <summary>
	/// True only when this resolution is the one that finished the job; set in Init and read by
	/// OnContinuar.
	/// </summary>
	private bool _TrabajoTerminado;
	private bool _SubidoNivel;
	/// <summary>
	/// Unlock message taken from the next city's country when the finished job leads past the
	/// current city; queued in OnCerrar, then cleared.
	/// </summary>
	private ErrorRedBase _OpcionDesbloqueo;
	private DatosPaisCarrera _paisADesbloquear;
	
	/// <summary>
	/// Attempt count from before trabajoActual.Progresar(), passed on to the rewards panel.
	/// </summary>
	int intentosprevios;
	
	public GUIResultadosTrabajo () {
	}
	
	public override void BeginState () {
		base.BeginState();
		
		// check ad
		MonoSingleton<AdManager>.Instance.CheckAndShow("level_up");
		
		// Applied in BeginState, on entering the state; Init runs later, from Update.
		if(tipoResultado == ETipoResultadoTrabajo.RealizadoTrabajo)
			DatosJugador.RealizarTrabajo(trabajoActual);
		
		if(tipoResultado == ETipoResultadoTrabajo.DesbloqueadoPais)
		{
			GUICiudad ciudad = (GUICiudad)(StateManager.Instance.GetStateObject("GUICiudad"));
			
			ciudad.ciudadActual = datosDesbloqueoPais.paisDesbloqueado.carrera.GetCiudadActual();
		}
		
		if (tipoResultado == ETipoResultadoTrabajo.JugadoPartidoFinal) 
		{
			ProcesarResultadoReto();
		}
		
		// Update holds the screen here until player data stops resolving requests, then calls
		// OnContinuar, which runs Init.
		estadoActual = EPantallasResultadoTrabajo.EsperaInicial;
		
		NGUITools.SetActive(spAdornos,false);	
		
		OcultarTodo();
		
	}
	
	public void Init()
	{
		if(tipoResultado == ETipoResultadoTrabajo.RealizadoTrabajo)
		{
			_resultados = DatosJugador.Jugador.carrera.ultimaResolucion;			
			
			if(_resultados == null)
			{
				StateManager.Instance.currentState = "GUICiudad";
				return;
			}
			
			// Example: intentosrealizados 2, intactual 3 and inttotal 3 give true; had
			// intentosrealizados already been 3, the same resolution gives false, because this
			// attempt did not cross the total.
			_TrabajoTerminado = trabajoActual.intentosrealizados < _resultados.intactual && _resultados.intactual >= _resultados.inttotal;
			// Captured before Progresar is called, so the rewards panel gets the count that
			// _TrabajoTerminado was computed from.
			intentosprevios 	= trabajoActual.intentosrealizados;
			trabajoActual.Progresar();
		
			// Any positive nivel counts as a level-up; AnimarNivel shows it as the new level and
			// nivel-1 as the old one.
			_SubidoNivel = _resultados.nivel > 0;
			
			_OpcionDesbloqueo = null;
			
			if(_TrabajoTerminado && trabajoActual.UltimoTrabajoCiudadNoBoss())
			{
				_ciudadSiguiente = trabajoActual.ciudad.pais.GetSiguienteCiudad(trabajoActual.ciudad);
				
				DatosCiudadCarrera ciudadActual = trabajoActual.ciudad.pais.carrera.GetCiudadActual();
				
				// If the next city differs from the career's current city, the unlock message is
				// kept for OnCerrar and _ciudadSiguiente is cleared, so no unlock screen follows.
				// If the ids match, _ciudadSiguiente stays set and FinTrabajo leads to the unlock
				// screens.
				if(_ciudadSiguiente.idciudad != ciudadActual.idciudad)
				{
					_OpcionDesbloqueo = _ciudadSiguiente.pais.GetMensajeDesbloqueo(ciudadActual.pais);
					_paisADesbloquear = _ciudadSiguiente.pais;
					_ciudadSiguiente = null;
				}
			}
			else
			{
				_ciudadSiguiente = null;
			}
		}
		
		// A challenge result shows no screens; the state goes straight back to GUICiudad.
		if(tipoResultado == ETipoResultadoTrabajo.JugadoPartidoFinal)
		{
			StateManager.Instance.currentState = "GUICiudad";
			return;
		}
		
		if(tipoResultado == ETipoResultadoTrabajo.DesbloqueadoPais)
		{
			_ciudadSiguiente = datosDesbloqueoPais.paisDesbloqueado.carrera.GetCiudadActual();
		}
	}
	
	void OnContinuar()
	{
		switch(estadoActual)
		{
		case EPantallasResultadoTrabajo.EsperaInicial:						
			Init();
			
			// Leaves estadoActual at EsperaInicial when Init found no resolution or handled a
			// challenge; in both cases Init has already switched to GUICiudad.
			if((DatosJugador.Jugador.carrera.ultimaResolucion == null && tipoResultado != ETipoResultadoTrabajo.DesbloqueadoPais) || tipoResultado == ETipoResultadoTrabajo.JugadoPartidoFinal)
				return;
			
			if(tipoResultado == ETipoResultadoTrabajo.DesbloqueadoPais)
			{
				estadoActual = EPantallasResultadoTrabajo.DesbloqueoPais;
			}
			else
			{
				estadoActual = EPantallasResultadoTrabajo.Recompensas;
			}		
			break;
			
			// From rewards, job completion comes first, then level-up; with neither, the sequence
			// closes.
			case EPantallasResultadoTrabajo.Recompensas:		
				if(_TrabajoTerminado)
				{
					estadoActual = EPantallasResultadoTrabajo.FinTrabajo;			
				}
				else if(_SubidoNivel)
				{					
					estadoActual = EPantallasResultadoTrabajo.SubidaNivel;
				}
				else
				{
					OnCerrar();			
					return;
				}
				break;
			case EPantallasResultadoTrabajo.FinTrabajo:
				// A next city in a different country first shows the country unlock, which then
				// leads to the city unlock.
				if(_ciudadSiguiente != null && _ciudadSiguiente.pais.idpais != trabajoActual.ciudad.pais.idpais)
				{
					estadoActual = EPantallasResultadoTrabajo.DesbloqueoPais;
				}
				else if(_ciudadSiguiente != null)
				{
					estadoActual = EPantallasResultadoTrabajo.DesbloqueoCiudad;
				}
				else if(_SubidoNivel)
				{					
					estadoActual = EPantallasResultadoTrabajo.SubidaNivel;
				}
				else
				{
					estadoActual = EPantallasResultadoTrabajo.MejorasPersonaje;
				}
				break;
			case EPantallasResultadoTrabajo.DesbloqueoPais:
				estadoActual = EPantallasResultadoTrabajo.DesbloqueoCiudad;
				// An ad check follows the country unlock screen.
				MonoSingleton<AdManager>.Instance.CheckAndShow("desbloq_pais");
				break;
			case EPantallasResultadoTrabajo.DesbloqueoCiudad:				
				// A country unlocked directly ends once its first city has been shown.
				if(tipoResultado == ETipoResultadoTrabajo.DesbloqueadoPais)
				{					
					OnCerrar();
					return;
				}
				else if(_SubidoNivel)
				{					
					estadoActual = EPantallasResultadoTrabajo.SubidaNivel;
				}
				else
				{
					estadoActual = EPantallasResultadoTrabajo.MejorasPersonaje;
				}
				break;
			case EPantallasResultadoTrabajo.SubidaNivel:
				estadoActual = EPantallasResultadoTrabajo.MejorasPersonaje;
				break;
			case EPantallasResultadoTrabajo.MejorasPersonaje:
				OnCerrar();
				return;
		}
		
		
		// Every transition clears all panels, the rewards instance and the stamp before the new
		// screen sets up its own widgets.
		OcultarTodo();
		
		switch(estadoActual)
		{
			case EPantallasResultadoTrabajo.Recompensas:
				AjustarWidgetsRecompensas();
				break;
			case EPantallasResultadoTrabajo.DesbloqueoCiudad:
				AjustarWidgetsDesbloqueoCiudad();
				break;
			case EPantallasResultadoTrabajo.DesbloqueoPais:
				AjustarWidgetsDesbloqueoPais();
				break;
			case EPantallasResultadoTrabajo.FinTrabajo:
				AjustarWidgetsFinTrabajo();
				break;
			case EPantallasResultadoTrabajo.SubidaNivel:
				AjustarWidgetsSubidaNivel();
				break;
			case EPantallasResultadoTrabajo.MejorasPersonaje:
				AjustarWidgetsHabilidades();
				break;			
		}
	}
	
	void OnCerrar()
	{	
		StateManager.Instance.currentState = "GUICiudad";
		
		
		// The render texture is detached from the camera before it is destroyed, and the UI
		// texture stops pointing at it.
		if(CamaraJugador != null)
		{				
			RenderTexture rt 	= CamaraJugador.targetTexture;
			CamaraJugador.targetTexture = null;
			
			if(rt != null)
				DestroyImmediate(rt);
			
			this.CamaraJugador.enabled = false;
			this.TexturaJugador.mainTexture = null;
		}
		
		// The unlock confirmation is queued only on close, after the state has switched back to
		// GUICiudad.
		if(_OpcionDesbloqueo != null)
		{
			ColaMensajes.EncolarMensajeBasicoServerConfirmacion(_OpcionDesbloqueo,_paisADesbloquear.MensajeDesbloqueoCallback);
			
			_OpcionDesbloqueo = null;
		}
		
		OcultarTodo();
	}
	
	public override void EndState ()
	{
		base.EndState ();
		pnFullScreen.OcultarFondo();
		pnFullScreen.ActivarDestello(false);
		
		NGUITools.SetActive(spAdornos,true);
		NGUITools.SetActive(goJugador,false);
	}
	
	public override void Update ()
	{
		base.Update ();
		
		if(estadoActual == EPantallasResultadoTrabajo.EsperaInicial && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
		{
			OnContinuar();
		}
	}
	
	public void OcultarTodo()
	{		
		NGUITools.SetActive(widgets.vtNormal,false);
		NGUITools.SetActive(widgets.vtMejora,false);
		
		if(recompensasActuales != null)
			DestroyImmediate(recompensasActuales.gameObject);
		
	  recompensasActuales = null;
		
		NGUITools.SetActive(widgets.plDesbloqueos,false);
		NGUITools.SetActive(widgets.plSubidaNivel,false);
		
		pnFullScreen.OcultarFondo();
		pnFullScreen.ActivarDestello(false);
		
		NGUITools.SetActive(goJugador,false);
		
		OcultarSello();
	}
	
	public void LanzarSello()
	{		
		AnimSello.enabled = true;
	}
	
	public void OcultarSello()
	{
		AnimSello.Reset();
		AnimSello.enabled = false;

		// The shrunken stamp stays out of view until LanzarSello enables its tween again.
		AnimSello.gameObject.transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
	}
	
	public void AjustarWidgetsRecompensas()
	{
		NGUITools.SetActive(widgets.vtNormal,true);
		NGUITools.SetActive(widgets.plDesbloqueos,false);
		NGUITools.SetActive(widgets.plSubidaNivel,false);
		
		// Built only when missing; every transition runs OcultarTodo, which nulls it.
		if(recompensasActuales == null)
		{
			recompensasActuales = NGUITools.AddChild(widgets.vtNormal,RecompensasPrefab).GetComponent<RecompensasControl>();
			recompensasActuales.Init(trabajoActual,_resultados,widgets.btnSiguiente,intentosprevios);
		}
		
		pnFullScreen.MostrarFondo("fondotrabajorealizado");
	}
	
	public void AjustarWidgetsDesbloqueoCiudad()
	{
		string ciudadNombre = _ciudadSiguiente.nombre;
		
		NGUITools.SetActive(widgets.vtNormal,true);
		NGUITools.SetActive(widgets.plDesbloqueos,true);
		NGUITools.SetActive(widgets.plSubidaNivel,false);
		
		pnFullScreen.MostrarFondo(txDesbloqueos);
		pnFullScreen.ActivarDestello(true);
		
		widgets.lbSubtitulo.text = I18N.GetString("carrera_ciudaddesbloqueada");
		widgets.lbElementosDesbloqueado.text = ciudadNombre;
		
		// For a direct country unlock the image comes from the unlock data; otherwise it comes
		// from the job resolution when that carries one.
		if(tipoResultado == ETipoResultadoTrabajo.DesbloqueadoPais && datosDesbloqueoPais != null)
			widgets.spIconoDesbloqueo.LoadTexture(Config.CDN,datosDesbloqueoPais.imagenciudaddesbloqueada);
		else
			if(_resultados != null && _resultados.imagenciudaddesbloqueada != null)
				widgets.spIconoDesbloqueo.LoadTexture(Config.CDN,_resultados.imagenciudaddesbloqueada);
	}
	
	public void AjustarWidgetsDesbloqueoPais()
	{
		// Needs _ciudadSiguiente set; both paths into DesbloqueoPais, from EsperaInicial and from
		// FinTrabajo, set it.
		string paisNombre = _ciudadSiguiente.pais.nombre;
			
		NGUITools.SetActive(widgets.vtNormal,true);
		NGUITools.SetActive(widgets.plDesbloqueos,true);
		NGUITools.SetActive(widgets.plSubidaNivel,false);
		
		pnFullScreen.MostrarFondo(txDesbloqueos);
		pnFullScreen.ActivarDestello(true);
		
		widgets.lbSubtitulo.text = I18N.GetString("carrera_paisdesbloqueado");
		widgets.lbElementosDesbloqueado.text = paisNombre;	
		
		if(tipoResultado == ETipoResultadoTrabajo.DesbloqueadoPais && datosDesbloqueoPais != null)
			widgets.spIconoDesbloqueo.LoadTexture(Config.CDN,datosDesbloqueoPais.imagenpais);
		else
			if(_resultados.imagenpais != null)
				widgets.spIconoDesbloqueo.LoadTexture(Config.CDN,_resultados.imagenpais);
	}
	
	public void AjustarWidgetsFinTrabajo()
	{
		NGUITools.SetActive(widgets.vtNormal,true);
		NGUITools.SetActive(widgets.plDesbloqueos,true);
		NGUITools.SetActive(widgets.plSubidaNivel,false);
		// The continue button is hidden here and on the level-up screen; OnActivarSiguiente is the
		// method here that shows it again.
		NGUITools.SetActive(widgets.btnSiguiente,false);
		
		pnFullScreen.MostrarFondo(txDesbloqueos);
		pnFullScreen.ActivarDestello(true);
			
		widgets.lbSubtitulo.text = I18N.GetString("carrera_trabajocompletado");
		widgets.lbElementosDesbloqueado.text = trabajoActual.titulo;
		
		if(trabajoActual.imagen != null)
			widgets.spIconoDesbloqueo.LoadTexture(Config.CDN,trabajoActual.imagen);
		
		LanzarSello();
		NGUITools.PlaySound(sndCompletarTrabajo);
		
	}
	
	public void AjustarWidgetsSubidaNivel()
	{
		NGUITools.SetActive(widgets.vtNormal,true);
		NGUITools.SetActive(widgets.plSubidaNivel,true);
				
		NGUITools.SetActive(widgets.plDesbloqueos,false);
		NGUITools.SetActive(widgets.btnSiguiente,false);
		
		pnFullScreen.MostrarFondo("fondosubidanivel");
		
		StartCoroutine(AnimarNivel());
		
	}

	/// <summary>
	/// Shows the old level, plays the sound and flash after 0.1 s, then plays the label tween 0.4 s
	/// later and shows the new level; for example, nivel 5 shows level 4, then level 5.
	/// </summary>
	IEnumerator AnimarNivel()
	{
		lbNivelSubido.text = I18N.GetString("Nivel").ToUpper() + " "+ (_resultados.nivel-1).ToString();

		yield return new WaitForSeconds(0.1f);
		
		NGUITools.PlaySound(sndSubirNivel);
		UtilidadesNGUI.PlayAllTweens(twDestelloNivel, true, true);
		
		yield return new WaitForSeconds(0.4f);
		
		UtilidadesNGUI.PlayAllTweens(twLbNivel, true, true);
		
		lbNivelSubido.text = I18N.GetString("Nivel").ToUpper() + " "+ _resultados.nivel.ToString();
	}
	
	
	
	public void AjustarWidgetsHabilidades()
	{
		NGUITools.SetActive(widgets.vtMejora,true);
		
		// hay que hacer reset en los gestores de puntos
		
		widgets.vtMejora.BroadcastMessage("Reactivar");
		
		pnFullScreen.MostrarFondoNegroAlpha();
		
		NGUITools.SetActive(goJugador,true);
		
		Character animChar = goJugador.GetComponentInChildren<Character>();
		
		if(animChar != null)
		{
			animChar.StopIdle();
			animChar.GoIdle();
		}
		
		if(CamaraJugador != null)
		{		
			CamaraJugador.enabled 		= true;
			
			// CamaraJugador draws the player into a 1024x1024 ARGB32 texture with a 16-bit depth
			// buffer, shown through TexturaJugador; OnCerrar destroys it.
			RenderTexture rt 	= new RenderTexture(1024,1024,16,RenderTextureFormat.ARGB32);
			rt.name 			= this.name;	
			rt.Create();
			
			CamaraJugador.targetTexture = rt;
			CamaraJugador.rect			= new Rect(0,0,1,1);
			
			TexturaJugador.mainTexture	= rt;
			
			
		}
	}
	
	public void OnActivarSiguiente()
	{
		NGUITools.SetActive(widgets.btnSiguiente,true);
	}
	
	/// <summary>
	/// Searches every country, city and job for idtrabajo equal to Retos.IdTrabajo, takes the match
	/// result, clears Retos and points GUICiudad at that job's city. The checks after each inner
	/// loop carry the break out of all three loops; with no match, trabajoActual stays null.
	/// </summary>
	private void ProcesarResultadoReto()
	{
		if(tipoResultado == ETipoResultadoTrabajo.JugadoPartidoFinal)
		{
			if(trabajoActual != null)
				Debug.LogWarning("GUIResultadosTrabajo: Tenemos detalles de trabajo pero venimos de un reto?");
			
			trabajoActual = null;
			
			foreach(DatosPaisCarrera pais in DatosJugador.Jugador.carrera.paises)
				{
				foreach(DatosCiudadCarrera ciudad in pais.ciudades)
					{
					  foreach( TrabajoCarrera trabajo in ciudad.trabajos)
					    {
						    if(trabajo.idtrabajo == Retos.IdTrabajo)
						    {
							  trabajoActual = trabajo;
							  _resultados = Retos.ResultadoPartido;
							      
							  Retos.LimpiarDatos();
							  
							// para actualizar el widget
							  GUICiudad ciudadEstado = (GUICiudad)(StateManager.Instance.GetStateObject("GUICiudad"));
							
							  ciudadEstado.ciudadActual = trabajo.ciudad;
						    
							  break;
						    }
					  }
					
					  if(trabajoActual != null)
						  break;
				}
				
				if(trabajoActual != null)
					break;
			}			
		}
	}
}

/// <summary>
/// Scene references for the result panels, grouped so they can be assigned as one serialized field.
/// </summary>
[System.Serializable]
public class WidetsResultadoTrabajo
{
	public GameObject vtNormal;
	public GameObject vtMejora;
	
	public GameObject plDesbloqueos;
	public GameObject plSubidaNivel;
	
	public GameObject btnSiguiente;
	
	public UIRemoteTexture spIconoDesbloqueo;
	public UILabel lbSubtitulo;
	public UILabel lbElementosDesbloqueado;
}
