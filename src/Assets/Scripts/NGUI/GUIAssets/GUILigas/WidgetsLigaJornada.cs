/*
 * Shows one league matchday with its label, a row per match, and a marker when it is the current
 * matchday. The play button follows three substates. Sin_Empezar starts a coroutine that scrolls
 * to each listed match and animates it. Falto_Yo sends the player into the challenge screens for
 * their own match. A finished league goes to reward collection instead. Refreshes are deferred as
 * a flag that Update turns into an end-of-frame coroutine, and they are ignored while matches are
 * playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetsLigaJornada : PanelLiga
{
	public UILabel lbJornada;
	public UITable grListado;
	public UIDraggablePanel pnListado;
	public GameObject PrefabPartidoLiga;
	public GameObject CartelJugando;
	public GameObject MarcadorJornadaActual;
	
	private bool _doActualizar;

	private int jornadaVisualizada;

	BotonJugarLiga btnJugar;
	EJornadaLigaSubestados _subestado = EJornadaLigaSubestados.Sin_Empezar;
	
	/// <summary>
	/// Sin_Empezar means the matchday's other matches are still to be played. Jugando means the
	/// simulation coroutine is running. Falto_Yo means only the player's match remains.
	/// </summary>
	enum EJornadaLigaSubestados {Sin_Empezar, Jugando, Falto_Yo};

	public override void Asignar(Liga liga, GUILigas ctrl)
	{
		bool primeraVez = (ligaActual != liga);

		base.Asignar(liga, ctrl);

		_subestado = (ligaActual.FaltanEquiposPorJugar())? EJornadaLigaSubestados.Sin_Empezar : EJornadaLigaSubestados.Falto_Yo;

		// Clamps to the last matchday: with 10 matchdays and jornadaactual 10, index 9 is shown.
		jornadaVisualizada = ((ligaActual.partidos.Count > ligaActual.jornadaactual))? ligaActual.jornadaactual : ligaActual.partidos.Count - 1;

		ligaActual.flJornadaCambiada = primeraVez ? true : ligaActual.flJornadaCambiada;

		Actualizar();

		NGUITools.SetActive(CartelJugando, false);
	}

	public override void Actualizar()
	{
		_doActualizar = true;
	}
	
	public IEnumerator ActualizarRetrasado()
	{
		yield return new WaitForEndOfFrame();
		
		// Skipped while Jugando, so the rows being animated are not destroyed.
		if (_subestado!=EJornadaLigaSubestados.Jugando && ligaActual.flJornadaCambiada)
		{
			ActualizarYa();
		}
	}

	public void ActualizarYa()
	{
		// The index is zero-based, so matchday 0 is labelled 1.
		lbJornada.text = string.Format(I18N.GetString("ligas_jornada"), (jornadaVisualizada+1).ToString()).ToUpper();

		grListado.Reposition();
		
		ClearElementos();
		
		grListado.Reposition();

		// Each row's widget gets the match with pasado left false, so no loser is dimmed.
		foreach (PartidoLiga partido in ligaActual.partidos[jornadaVisualizada])
		{
			GameObject go = NGUITools.AddChild(grListado.gameObject, PrefabPartidoLiga);
			WidgetsPartidoLiga scr = go.GetComponent<WidgetsPartidoLiga>();
			scr.Asignar(partido, false);
		}
		
		grListado.Reposition();

		ligaActual.flJornadaCambiada = false;

		// The marker is visible only while the viewed matchday is the current one.
		NGUITools.SetActive(MarcadorJornadaActual, ligaActual.jornadaactual == jornadaVisualizada);
	}

	public override void ConfigurarBotonJugar(BotonJugarLiga bJugar)
	{
		btnJugar = bJugar;
		ConfigurarBotonJugar();
	}


	private void ConfigurarBotonJugar()
	{
		// Hidden while the simulation runs, and shown again by JugarPartidos when it ends.
		NGUITools.SetActive(btnJugar.goBotonJugar, _subestado != EJornadaLigaSubestados.Jugando);
		
		string tLabel = string.Empty;

		// A finished league takes priority over both substates when the label is chosen.
		if (ligaActual.LigaAcabada)
			tLabel = "liga_recogerrecompensas";
		else if (_subestado == EJornadaLigaSubestados.Falto_Yo)
			tLabel = "ligas_jugarjornada";
		else
			tLabel = "ligas_comenzarjornada";

		btnJugar.lbBotonJugar.text = I18N.GetString(tLabel).ToUpper();
	}

	public override void OnJugar ()
	{
		if (ligaActual.LigaAcabada)
		{
			Controlador.OnRecogerMostrar();
		}
		else if (_subestado == EJornadaLigaSubestados.Sin_Empezar)
		{
			NGUITools.SetActive(CartelJugando, true);

			// Switches the view to the current matchday first, because JugarPartidos plays the
			// rows that are in the list.
			if (jornadaVisualizada != ligaActual.jornadaactual)
			{
				jornadaVisualizada = ligaActual.jornadaactual;
				ActualizarYa();
			}

			_subestado = EJornadaLigaSubestados.Jugando;
			StartCoroutine(JugarPartidos());
		}
		else if (_subestado == EJornadaLigaSubestados.Falto_Yo)
		{
			EquipoLiga rival = ligaActual.GetRivalActual();
			if (rival == null)
			{
				Debug.Log("No tengo rival en esta jornada");
				return;
			}
			
			// Fills the shared Retos data for the player's league match before the state change
			// hands over to the challenge screens.
			Retos.LimpiarDatos();
			Retos.IdLiga = ligaActual.idliga;
			Retos.ticketsPartidoLiga = ligaActual.divisionActual.costeticketsjornada;
			Retos.RivalSeleccionado = rival.rival;
			
			Retos.DetallesRival = rival.PrepararDetallesPartido();
			
			// Without match details, the game goes to GUIRetos with the BALF:FixLigas preference
			// set. Otherwise it goes to rival selection.
			if (Retos.DetallesRival == null)
			{
				PlayerPrefs.SetInt("BALF:FixLigas", 1);
				
				StateManager.Instance.currentState = "GUIRetos";
			}
			else
			{
				StateManager.Instance.currentState = "GUISeleccionarRival";
			}
		}
	}

	void ClearElementos()
	{
		List<GameObject> hijos = new List<GameObject>();
		foreach (Transform child in grListado.gameObject.transform)
		{
			hijos.Add(child.gameObject);
		}
		
		hijos.ForEach(child => DestroyImmediate(child));
	}

	private IEnumerator JugarPartidos()
	{
		ConfigurarBotonJugar();

		// Takes the match rows once, when the simulation starts.
		List<WidgetsPartidoLiga> wPartidos = new List<WidgetsPartidoLiga>(grListado.GetComponentsInChildren<WidgetsPartidoLiga>());

		// Walks the rows from last to first. For each row it scrolls to the row and then plays its
		// match. The inner coroutines are stepped by hand, so their waits happen inside this
		// coroutine.
		for (int i = wPartidos.Count - 1; i >= 0; i--)
		{
			IEnumerator centrador = MoverScroll(pnListado, wPartidos[i].gameObject);
			while (centrador.MoveNext())
				yield return centrador.Current;

			IEnumerator jugador = wPartidos[i].JugarPartido();
			while (jugador.MoveNext())
				yield return jugador.Current;
		}

		_subestado = EJornadaLigaSubestados.Falto_Yo;
		ConfigurarBotonJugar();

		NGUITools.SetActive(CartelJugando, false);

		// Standings are recalculated only after every listed match has been played.
		ligaActual.CalcularPosiciones();
		grListado.Reposition();
	}

	/// <summary>
	/// Moves the draggable panel so the given widget sits at the centre of the clip area. It does
	/// this by taking the offset between the two points in the panel's local space.
	/// </summary>
	IEnumerator MoverScroll(UIDraggablePanel drag, GameObject current)
	{
		yield return new WaitForEndOfFrame();

		Vector4 clip = drag.panel.clipRange;
		Transform dt = drag.panel.cachedTransform;

		Vector3 center = dt.localPosition;
		// clipRange x and y hold the clip centre's offset from the panel's position.
		center.x += clip.x;
		center.y += clip.y;
		
		center = dt.parent.TransformPoint(center);
		Vector3 cp = dt.InverseTransformPoint(current.transform.position);
		Vector3 cc = dt.InverseTransformPoint(center);
		Vector3 offset = cc - cp;

		// Axes the panel cannot drag along are not moved.
		if (drag.scale.x == 0f) offset.x = 0f;
		if (drag.scale.y == 0f) offset.y = 0f;
		if (drag.scale.z == 0f) offset.z = 0f;

		drag.MoveRelative(offset);
	}

	void OnJornadaPrevia()
	{
		if (_subestado!=EJornadaLigaSubestados.Jugando)
		{
			// Wraps around: going back from the first matchday shows the last one.
			jornadaVisualizada = (jornadaVisualizada == 0) ? ligaActual.partidos.Count-1 : jornadaVisualizada - 1;
			
			ligaActual.flJornadaCambiada = true;

			Actualizar();
		}
	}

	void OnJornadaSiguiente()
	{
		if (_subestado!=EJornadaLigaSubestados.Jugando)
		{
			// Wraps around: going forward from the last matchday shows the first one.
			jornadaVisualizada = (jornadaVisualizada == ligaActual.partidos.Count-1) ? 0 : jornadaVisualizada + 1;

			ligaActual.flJornadaCambiada = true;
			
			Actualizar();
		}
	}

	void Update()
	{
		if (_doActualizar)
		{
			_doActualizar = false;
			StartCoroutine(ActualizarRetrasado());
		}
	}
}
