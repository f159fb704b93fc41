/*
 * Drives the league selection screen. On first entry it sorts the configured available leagues by
 * id and adds one selector per league to a paged list. Selecting a league deactivates the other
 * selectors and enables the accept button. Accepting clears any offers cached on the team offer
 * screen before switching to it, so offers are fetched for the chosen league.
 */
using System;
using UnityEngine;

public class GUISeleccionarLiga : GUIEstadoBase
{
	/// <summary>
	/// The team offer screen reads this to request offers for the chosen league.
	/// </summary>
	public Liga.LigaInicial LigaSeleccionada;
	public Camera CamaraEscena;
	public Camera CamaraJugador;
	public ControlesJugador ControlJugador;
	public GameObject BotonAceptar;
	public MultiPageController PageController;

	/// <summary>
	/// Filled only on the first BeginState; later visits reuse the selectors already added.
	/// </summary>
	private Liga.LigaInicial[] _ligasIniciales;
	private SelectorLiga[] _selectoresLiga;

	private void ActualizarBotones ()
	{
		NGUITools.SetActive (BotonAceptar, LigaSeleccionada != null);
	}

	public int ComparaLigas(Liga.LigaInicial a, Liga.LigaInicial b)
	{
		return a.idliga.CompareTo(b.idliga);
	}

	public override void BeginState ()
	{
		base.BeginState ();

		CamaraEscena.enabled = true;
		CamaraJugador.enabled = true;
		
		ControlJugador.SetRotacion (0.0f);
		
		pnFullScreen.OcultarFondo ();

		// rellenar los slots si no están rellenados ya
		if (_ligasIniciales == null)
		{
			_ligasIniciales = Config.ConfigActual.config.ligasdisponibles;
			// Array.Sort works in place on the array taken from the config.
			Array.Sort(_ligasIniciales, ComparaLigas);
			ActualizarLigas();
		}
	}
	
	public override void EndState ()
	{
		base.EndState ();
		CamaraEscena.enabled = false;
		CamaraJugador.enabled = false;
	}

	/// <summary>
	/// Adds one page element per league and links each selector back to this screen, then shows the
	/// first page.
	/// </summary>
	private void ActualizarLigas ()
	{
		_selectoresLiga = new SelectorLiga[_ligasIniciales.Length];

		// añadir elementos
		for (int i = 0; i < _ligasIniciales.Length; ++i)
		{
		    var el = PageController.AddElement();
			var selectorLiga = el.GetComponentInChildren<SelectorLiga>();
		    selectorLiga.Controlador = this;
		    selectorLiga.MiLiga = _ligasIniciales [i];
			NGUITools.SetActive(el.gameObject, true);

			_selectoresLiga[i] = selectorLiga;
		}

		// mostrar la primera página
		PageController.CurrentPage = 0;
	 
		ActualizarBotones ();
	}

	private void OnAceptar()
	{
		StateManager mngr = StateManager.Instance;
		GUISeleccionarEquipo estado = mngr.GetComponentInChildren<GUISeleccionarEquipo>();
		if (estado != null)
			estado.LimpiarOfertas();
		mngr.currentState = "GUIEquipoInicial";
	}

	private void OnAtras()
	{
		StateManager.Instance.currentState = "GUIDatosPersonaje";
	}

	/// <summary>
	/// Choosing the league already selected only refreshes the accept button.
	/// </summary>
	public void SeleccionarLiga(SelectorLiga selector)
	{
		if (selector.MiLiga != LigaSeleccionada)
		{
			LigaSeleccionada = selector.MiLiga;

			// desactivar los otros selectores
			foreach (var sel in _selectoresLiga)
			{
				if (sel != selector)
					sel.Desactivar();
			}
		}

		ActualizarBotones ();
	}
}
