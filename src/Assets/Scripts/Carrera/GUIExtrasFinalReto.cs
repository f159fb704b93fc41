/*
 * Drives the chain of result screens shown after a challenge match. BeginState finds the career
 * job matching Retos.IdTrabajo, works out whether the match was won and whether a level was
 * gained, and picks the first screen: completed city, level up, tournament update, or an immediate
 * close. Each OnContinuar call moves estadoActual one step along completed city, country and city
 * unlock, level up and character upgrades, then shows that screen's widgets. The last step calls
 * OnCerrar, which loads the Carrera or Retos scene after writing a starting state to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class GUIExtrasFinalReto : GUIEstadoBase
{
    public TrabajoCarrera trabajoActual;
    public Texture2D txDesbloqueos;
	public GameObject goJugador;
	public Camera CamaraJugador1;
	
	public UITweener AnimSello;
	
	public WidetsResultadoTrabajo widgets;
	public GameObject plCambiosTorneo;
	public UILabel lbNombreTorneo;
	public UILabel lbDebesMejorar;
	public UILabel lbEnhorabuena;
	public UILabel lbNuevosPuntos;
	public UILabel lbPuntosadquiridos;
	public UILabel lbNuevaPosicion;
	
	public UILabel lbNivelSubido;
	public GameObject twDestelloNivel;
	public GameObject twLbNivel;
	
	/// <summary>
	/// Current screen in the chain; OnContinuar advances it, and Update closes the screen while it
	/// is CierrePrematuro.
	/// </summary>
	private EPantallasExtraFinalReto estadoActual;
	
	private ResolucionTrabajo _resultados;
	private DatosCiudadCarrera _ciudadSiguiente;
    private bool _SubidoNivel;
	private bool _partidoGanado;
	
	public AudioClip sndCompletarTrabajo;
	public AudioClip sndSubirNivel;
	
	public override void BeginState()
    {
        base.BeginState();
		
		OcultarTodo();
		
		_resultados = Retos.ResultadoPartido;
		
		// A negative IdTrabajo means the match did not belong to a career job, so no job is looked
		// up.
		if (Retos.IdTrabajo >= 0)
		{
			// The inner break only leaves the jobs loop; the trabajoActual checks end the city and
			// country loops so the first match is kept.
			foreach (DatosPaisCarrera pais in DatosJugador.Jugador.carrera.paises)
			{
				foreach (DatosCiudadCarrera ciudad in pais.ciudades)
				{
					foreach(TrabajoCarrera trabajo in ciudad.trabajos)
					{
						if (trabajo.idtrabajo == Retos.IdTrabajo)
						{
							trabajoActual = trabajo;
							break;	
						}
					}
					
					if (trabajoActual != null) break;
				}
				
				if (trabajoActual != null) break;
			}
		}
		else trabajoActual = null;
		
		if (Retos.HistorialPartido != null)
		{
			// A draw counts as a loss here: 2 goals for and 2 against gives false.
			_partidoGanado = (Retos.HistorialPartido.golesfavor > Retos.HistorialPartido.golescontra);	
		}
		else 
		{
			_partidoGanado = false;	
		}
		
		if (_resultados != null)
		{
			_SubidoNivel = (_resultados.nivel > 0);	
		}
		else
		{
			_SubidoNivel = false;	
		}
		
		// Screens are chosen in priority order: a won career job first, then a level-up, then a
		// selected tournament, otherwise the screen closes on the next Update.
		if (trabajoActual != null && _partidoGanado)
		{
			estadoActual = EPantallasExtraFinalReto.CompletadaCiudad;
			AjustarWidgetsCompletadaCiudad(trabajoActual.ciudad.nombre);
			
			// The job advances only after a win and is then written back to the player's career
			// data.
			trabajoActual.Progresar();
			
			DatosJugador.Jugador.carrera.ActualizarTrabajo(trabajoActual);
			
			// _ciudadSiguiente is kept only when the career's current city lies in a different
			// country from this job's city; OnContinuar relies on it for the unlock screens.
			_ciudadSiguiente = trabajoActual.ciudad.pais.carrera.GetCiudadActual();
			
			if (_ciudadSiguiente.pais.idpais == trabajoActual.ciudad.pais.idpais)
				_ciudadSiguiente = null;
		}
		else if (_SubidoNivel)
		{
			estadoActual = EPantallasExtraFinalReto.SubidaNivel;
			AjustarWidgetsSubidaNivel();
		}
		else if (Torneos.TorneoSeleccionado != null)
		{
			estadoActual = EPantallasExtraFinalReto.ActualizacionTorneo;
			AjustarWidgetsTorneo();
		}
		else
		{
			estadoActual = EPantallasExtraFinalReto.CierrePrematuro;
		}
		
    }
	
	public override void EndState()
	{
		base.EndState();
		
		pnFullScreen.OcultarFondo();
		pnFullScreen.ActivarDestello(false);
		NGUITools.SetActive(goJugador, false);
	}
	
	/// <summary>
	/// Steps estadoActual forward in the first switch, then the second switch shows the widgets of
	/// the screen it landed on.
	/// </summary>
	void OnContinuar()
	{
		switch (estadoActual)
		{
			case EPantallasExtraFinalReto.CompletadaCiudad:
				
				OcultarSello();
				
                // The unlock screens appear only when the job is finished, the next current city
                // is in another country and that country's pagadosiguiente flag is false;
                // otherwise the chain skips to level-up or upgrades.
                if (trabajoActual.Acabado() && _ciudadSiguiente != null && !trabajoActual.ciudad.pais.pagadosiguiente)
				{
					estadoActual = EPantallasExtraFinalReto.DesbloqueoPais;
				}
                else if (_SubidoNivel)
                {
                    estadoActual = EPantallasExtraFinalReto.SubidaNivel;
                }
				else
				{
					estadoActual = EPantallasExtraFinalReto.MejorasPersonaje;
				}
			break;
			
			case EPantallasExtraFinalReto.DesbloqueoPais:
				
				estadoActual = EPantallasExtraFinalReto.DesbloqueoCiudad;
			break;
			
			case EPantallasExtraFinalReto.DesbloqueoCiudad:
				
				if (_SubidoNivel)
                {
					estadoActual = EPantallasExtraFinalReto.SubidaNivel;					
				}
				else
				{
					estadoActual = EPantallasExtraFinalReto.MejorasPersonaje;
				}
			break;
			
			case EPantallasExtraFinalReto.SubidaNivel:
				
				estadoActual = EPantallasExtraFinalReto.MejorasPersonaje;
			break;
			
			case EPantallasExtraFinalReto.MejorasPersonaje:
				
				OnCerrar();
			break;
			
			case EPantallasExtraFinalReto.ActualizacionTorneo:
				OnCerrar();
			break;
		}
		
		
		switch(estadoActual)
		{
			case EPantallasExtraFinalReto.DesbloqueoCiudad:
				
				// _ciudadSiguiente is non-null here because DesbloqueoCiudad is reached only
				// through DesbloqueoPais, which requires it.
				AjustarWidgetsDesbloqueoCiudad(_ciudadSiguiente.nombre);
			break;
			
			case EPantallasExtraFinalReto.DesbloqueoPais:
				
				AjustarWidgetsDesbloqueoPais(_ciudadSiguiente.pais.nombre);
			break;
			
			case EPantallasExtraFinalReto.SubidaNivel:
				
				AjustarWidgetsSubidaNivel();
			break;
			
			case EPantallasExtraFinalReto.MejorasPersonaje:
				
				AjustarWidgetsHabilidades();
			break;
		}
	}
	
	void OnCerrar()
	{
		// Outside a career job the game returns to the Retos scene, starting at the tournament
		// picker or the league screen when one applies.
		if (Retos.IdTrabajo < 0)
		{
            // Read before Retos.LimpiarDatos so the league test uses this match's IdLiga.
            bool ligainic = Retos.IdLiga > 0;
			Retos.LimpiarDatos();
			
            if (Torneos.TorneoSeleccionado != null)
            {
                PlayerPrefs.SetString("StateManager_InitialState", "GUISeleccionarTorneo");
			}
            else if(ligainic)
			{
				PlayerPrefs.SetString("StateManager_InitialState", "GUILigas");
			}
			
            StateManager.Instance.LoadLevel("Retos");
		}
		else 
		{
			// A career win reopens the career screen; a loss goes to the job results screen.
			if (_partidoGanado)
			{
	            PlayerPrefs.SetString("StateManager_InitialState", "GUICarrera");
			}
			else 
			{
	            PlayerPrefs.SetString("StateManager_InitialState", "GUIResultadosTrabajo");
			}
			
            StateManager.Instance.LoadLevel("Carrera");
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		// CierrePrematuro has no screen to show, so the state closes itself as soon as Update
		// runs.
		if (estadoActual == EPantallasExtraFinalReto.CierrePrematuro)
		{
			OnCerrar();
		}
	}
	
	/// <summary>
	/// Resets every panel, the full-screen background and flash, the player model and its camera,
	/// so each screen starts from a known state.
	/// </summary>
	public void OcultarTodo()
	{
		NGUITools.SetActive(widgets.vtNormal, false);
		NGUITools.SetActive(widgets.vtMejora, false);
		NGUITools.SetActive(widgets.plDesbloqueos, false);
		NGUITools.SetActive(widgets.plSubidaNivel, false);
		NGUITools.SetActive(plCambiosTorneo, false);
		
		pnFullScreen.OcultarFondo();
		pnFullScreen.ActivarDestello(false);
		
		NGUITools.SetActive(goJugador, false);
		CamaraJugador1.enabled = false;
	}
	
	public void AjustarWidgetsCompletadaCiudad(string nombreCiudad)
	{
		NGUITools.SetActive(widgets.vtNormal, true);
		NGUITools.SetActive(widgets.vtMejora, false);
		NGUITools.SetActive(widgets.plDesbloqueos, true);
		NGUITools.SetActive(widgets.plSubidaNivel, false);
		NGUITools.SetActive(plCambiosTorneo, false);
		
		pnFullScreen.MostrarFondo(txDesbloqueos);
		pnFullScreen.ActivarDestello(true);
		
		LanzarSello();
		
		NGUITools.SetActive(goJugador, false);
		
		widgets.lbSubtitulo.text = I18N.GetString("retos_ciudadcompletada").ToUpper();
		widgets.lbElementosDesbloqueado.text = nombreCiudad;
		// Requires _resultados to be set; the icon is loaded from the CDN only when the results
		// carry an image path.
		if (_resultados.imagenciudadcompletada != null)
		{
			widgets.spIconoDesbloqueo.LoadTexture(Config.CDN, _resultados.imagenciudadcompletada);
		}
		
		NGUITools.PlaySound(sndCompletarTrabajo, 1f, 1f);
    }
	
	public void LanzarSello()
	{
		AnimSello.enabled = true;
	}
	
	/// <summary>
	/// Restores the seal tween and shrinks the seal to a near-zero scale so it stays hidden until
	/// LanzarSello enables the tween again.
	/// </summary>
	public void OcultarSello()
	{
		AnimSello.Reset();
		AnimSello.enabled = false;
		
		AnimSello.gameObject.transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
	}
	
	public void AjustarWidgetsDesbloqueoCiudad(string nombreCiudad)
	{
		NGUITools.SetActive(widgets.vtNormal, true);
		NGUITools.SetActive(widgets.vtMejora, false);
		NGUITools.SetActive(widgets.plDesbloqueos, true);
		NGUITools.SetActive(widgets.plSubidaNivel, false);
		
		pnFullScreen.MostrarFondo(txDesbloqueos);
		pnFullScreen.ActivarDestello(true);
		
		NGUITools.SetActive(goJugador, false);
		
		widgets.lbSubtitulo.text = I18N.GetString("carrera_ciudaddesbloqueada");
		widgets.lbElementosDesbloqueado.text = nombreCiudad;
		
		if (_resultados.imagenciudaddesbloqueada != null)
		{
			widgets.spIconoDesbloqueo.LoadTexture(Config.CDN, _resultados.imagenciudaddesbloqueada);
		}
	}
	
	public void AjustarWidgetsDesbloqueoPais(string nombrePais)
	{
		NGUITools.SetActive(widgets.vtNormal, true);
		NGUITools.SetActive(widgets.vtMejora, false);
		NGUITools.SetActive(widgets.plDesbloqueos, true);
		NGUITools.SetActive(widgets.plSubidaNivel, false);
		
		pnFullScreen.MostrarFondo(txDesbloqueos);
		pnFullScreen.ActivarDestello(true);
		
		NGUITools.SetActive(goJugador, false);
		
		widgets.lbSubtitulo.text = I18N.GetString("carrera_paisdesbloqueado");
		widgets.lbElementosDesbloqueado.text = nombrePais;
		
		if (_resultados.imagenpais != null)
		{
			widgets.spIconoDesbloqueo.LoadTexture(Config.CDN, _resultados.imagenpais);
		}
	}
	
	public void AjustarWidgetsSubidaNivel()
	{
		NGUITools.SetActive(widgets.vtNormal, true);
		NGUITools.SetActive(widgets.vtMejora, false);
		NGUITools.SetActive(widgets.plDesbloqueos, false);
		NGUITools.SetActive(widgets.plSubidaNivel, true);
		NGUITools.SetActive(plCambiosTorneo, false);
		
		pnFullScreen.MostrarFondo("fondosubidanivel");		
		pnFullScreen.ActivarDestello(false);
		
		NGUITools.SetActive(goJugador, false);
		
		StartCoroutine(AnimarNivel());
    }
	
	private IEnumerator AnimarNivel()
	{
		// Shows the previous level first and swaps in the new one once the tweens start: with
		// nivel 5 the label reads 4, then 5 about half a second later.
		lbNivelSubido.text = I18N.GetString("Nivel").ToUpper() + " " + (_resultados.nivel-1).ToString();
		
		yield return new WaitForSeconds(0.1f);

        NGUITools.PlaySound(sndSubirNivel, 1f, 1f);
		
		UtilidadesNGUI.PlayAllTweens(twDestelloNivel, true, true);
		yield return new WaitForSeconds(0.4f);
		
		UtilidadesNGUI.PlayAllTweens(twLbNivel, true, true);
		lbNivelSubido.text = I18N.GetString("Nivel").ToUpper() + " " + (_resultados.nivel.ToString());
	}
	
	public void AjustarWidgetsHabilidades()
	{
		MonoSingleton<AdManager>.Instance.CheckAndShow("level_up");
		
		NGUITools.SetActive(widgets.vtNormal, false);
		NGUITools.SetActive(widgets.vtMejora, true);
		widgets.vtMejora.BroadcastMessage("Reactivar");		
		NGUITools.SetActive(widgets.plDesbloqueos, false);
		NGUITools.SetActive(widgets.plSubidaNivel, false);
		NGUITools.SetActive(plCambiosTorneo, false);
		
		pnFullScreen.MostrarFondoNegroAlpha();
		pnFullScreen.ActivarDestello(false);
		
		NGUITools.SetActive(goJugador, true);
		
		Character charJugador = goJugador.GetComponentInChildren<Character>();
        if (charJugador != null)
        {
            // Stopping and then restarting idle makes the character begin its idle again as the
            // model is shown.
            charJugador.StopIdle();
			charJugador.GoIdle();
        }
		
		CamaraJugador1.enabled = true;
	}
	
	
	public void AjustarWidgetsTorneo()
	{
		NGUITools.SetActive(widgets.vtNormal, true);
		NGUITools.SetActive(widgets.vtMejora, false);
		NGUITools.SetActive(widgets.plDesbloqueos, false);
		NGUITools.SetActive(widgets.plSubidaNivel, false);
		NGUITools.SetActive(plCambiosTorneo, true);
		
		pnFullScreen.MostrarFondo(txDesbloqueos);
		pnFullScreen.ActivarDestello(false);
		
		NGUITools.SetActive(goJugador, false);

        lbNombreTorneo.text = Torneos.TorneoSeleccionado.nombre;
		
        // GetNextRango is queried for both positions; the value for the new one fills the
        // must-improve message, and an empty value selects the no-improvement-possible text.
        int? nuevarangopos = Torneos.TorneoSeleccionado.GetNextRango(_resultados.newposicion);
        int? oldrangopos = Torneos.TorneoSeleccionado.GetNextRango(_resultados.oldposicion);
		
		// A better rank needs a lower position number and a different GetNextRango result,
		// including one side being empty: old 120 and new 80 with results 100 and 50 count as
		// improved.
		bool mejoradoRango = _resultados.newposicion < _resultados.oldposicion && (nuevarangopos != oldrangopos || ((!nuevarangopos.HasValue) && oldrangopos.HasValue) || (nuevarangopos.HasValue && (!oldrangopos.HasValue)));
		
        lbDebesMejorar.text = (nuevarangopos.HasValue) ? string.Format(I18N.GetString("torneos_debesmejorar"), nuevarangopos.Value.ToString("N0")) : I18N.GetString("torneos_resultados_nomejoraposible");

        NGUITools.SetActive(lbEnhorabuena.gameObject, mejoradoRango);
        NGUITools.SetActive(lbDebesMejorar.gameObject, !mejoradoRango);
		
		StartCoroutine(AnimarCambioPosicion(_resultados.oldposicion, _resultados.newposicion));
        
		lbPuntosadquiridos.text = "+" + _resultados.puntostorneo.total.ToString("N0");
        lbNuevosPuntos.text = _resultados.puntostorneo.totalacumulado.ToString("N0");
    }
	
	private IEnumerator AnimarCambioPosicion(int oldpos, int newpos)
	{
		lbNuevaPosicion.text = oldpos.ToString("N0");
		// Waits as many seconds as PlayAllTweens returns for tween group 0 on the label before
		// counting.
		yield return new WaitForSeconds(UtilidadesNGUI.PlayAllTweens(lbNuevaPosicion.gameObject, true, true, 0));
		
		float curr = oldpos;
		
		float lrp = 0.0f;
		float step = 0.5f;
		
		// lrp grows by 0.5 per second, so counting from oldpos to newpos takes about two seconds;
		// from 120 to 80 the label reads 100 at the halfway point.
		while(lrp < 1.0f)
		{
			curr = Mathf.Lerp(oldpos, newpos, lrp);
			lbNuevaPosicion.text = curr.ToString("N0");
			
			lrp += step*Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		// The loop exits before lrp reaches 1, so the exact new position is written before playing
		// tween group 1.
		lbNuevaPosicion.text = newpos.ToString("N0");
		
		UtilidadesNGUI.PlayAllTweens(lbNuevaPosicion.gameObject, true, true, 1);
	}
}
