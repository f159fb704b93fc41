/*
 * Shop screen that lists every property of one kind, elementoActual; GUIPropiedades sets that kind
 * before switching here. BeginState rebuilds the list and takes a snapshot of the equipped skins.
 * Paging calls OnCambiarElemento, which decides whether the buy and change buttons show for the
 * property on the current page. Buying or changing sends a request and sets enCarga. Update then
 * waits until no requests are pending and compares the skins with the snapshot: a change leads to
 * the purchase screen, or back to GUIPropiedades for a skin change, while no change rebuilds the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUICompraPropiedades : GUIEstadoBase
{
	public UITweener AnimacionVentana;

	public UILabel lbTitulo;

	public UIGrid grListaElementos;

	public UIPanelPageController pcElementos;

	public GameObject PrefabElementos;

	public GameObject btnComprar;

	public GameObject btnCambiar;

	public GameObject spComprarEscudos;

	public GameObject spComprarCreditos;

	public UILabel lbComprarCoste;

	public ETiposPropiedad elementoActual;
	public AudioClip sndScroll;

	public ModificadoresPropiedad TotalPropiedades;

	private Propiedad propiedadActual;

	private PropiedadesPoseidas poseidasPrevias;

	private bool enCarga;

	private bool cambioSkin;

	public void OnCerrar()
	{
		StateManager.Instance.currentState = "GUIPropiedades";
		AnimacionVentana.Toggle();
		AnimacionVentana.eventReceiver = null;
	}

	public override void BeginState()
	{
		base.BeginState();
		// The title key is the prefix followed by the enum name; for example, the patio kind gives
		// propiedades_comprapatio.
		lbTitulo.text = I18N.GetString("propiedades_compra" + elementoActual).ToUpper();
		ConfigurarElementos();
		// Update compares against this snapshot to tell whether a request changed the equipped
		// skins.
		poseidasPrevias = new PropiedadesPoseidas(DatosJugador.Jugador.propiedades.skins);
		cambioSkin = false;
	}

	public override void Update()
	{
		base.Update();
		// Runs only after a buy or change has been sent and the player data has finished resolving
		// its requests.
		if (!enCarga || DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
		{
			return;
		}
		enCarga = false;
		if (poseidasPrevias != null && DatosJugador.Jugador.propiedades.skins.GetDiferente(poseidasPrevias).HasValue)
		{
			if (cambioSkin)
			{
				StateManager.Instance.currentState = "GUIPropiedades";
			}
			else
			{
				GUIPropiedadComprada ventanaComprada = StateManager.Instance.GetComponentInChildren<GUIPropiedadComprada>();
				if ((bool)ventanaComprada)
				{
					// Hands the bought property to the next screen before switching, because its
					// BeginState reads PropiedadSeleccionada.
					ventanaComprada.PropiedadSeleccionada = propiedadActual;
				}
				StateManager.Instance.currentState = "GUIPropiedadComprada";
			}
		}
		else
		{
			ConfigurarElementos();
		}
		// Refreshes the snapshot so the next request is compared with the current state.
		poseidasPrevias = new PropiedadesPoseidas(DatosJugador.Jugador.propiedades.skins);
	}

	public void ConfigurarElementos()
	{
		List<GameObject> hijos = new List<GameObject>();
		// Children are collected first and destroyed afterwards, because destroying them while
		// walking the transform would change the set being iterated.
		foreach (Transform item in grListaElementos.gameObject.transform)
		{
			hijos.Add(item.gameObject);
		}
		hijos.ForEach(delegate(GameObject child)
		{
			UnityEngine.Object.DestroyImmediate(child.gameObject);
		});
		grListaElementos.repositionNow = true;
		int contador = 0;
		foreach (Propiedad propiedad in DatosJugador.Jugador.propiedades.propiedades)
		{
			if (propiedad.tipo != elementoActual)
			{
				continue;
			}
			GameObject elemento = NGUITools.AddChild(grListaElementos.gameObject, PrefabElementos);
			elemento.name = contador + " - " + propiedad.nombre;
			PropiedadGUI propiedadGUI = elemento.GetComponent<PropiedadGUI>();
			propiedadGUI.Asignar(propiedad);
			contador++;
		}
		grListaElementos.repositionNow = true;
		pcElementos.Reset();
		StartCoroutine(Reposicionar());
	}

	/// <summary>
	/// Waits one frame so the new list items exist, then updates the totals for this kind. It jumps
	/// to the page of the next purchasable property, or to the last index when none is next; for
	/// example, with five items and none next it goes to 4.
	/// </summary>
	private IEnumerator Reposicionar()
	{
		yield return null;
		int moral = 0;
		int energia = 0;
		DatosJugador.Jugador.propiedades.CalcularTotalHabilidades(elementoActual, out moral, out energia);
		TotalPropiedades.Actualizar(moral, energia);
		List<UIPanelPageElement> obs = new List<UIPanelPageElement>(pcElementos.Grid.transform.GetComponentsInChildren<UIPanelPageElement>(true));
		UIPanelPageElement page = obs.Find((UIPanelPageElement obj) => (!(obj.GetComponent<PropiedadGUI>() != null)) ? false : DatosJugador.Jugador.propiedades.IsNext(obj.GetComponent<PropiedadGUI>().propiedad));
		int idPage = ((!(page != null)) ? (obs.Count - 1) : page.PageNumber);
		pcElementos.GotoPage(idPage, false);
		yield return null;
	}

	/// <summary>
	/// Buy shows only for the next property in the sequence. Change shows only for an owned
	/// property, past or current, that is not the equipped skin of its kind. The cost shows escudos
	/// when they are non-zero and creditos otherwise; for example, escudos 0 and creditos 15000
	/// display 15,000 under an English culture, with the credits icon.
	/// </summary>
	private void ActualizarBotonComprar(Propiedad propiedad)
	{
		propiedadActual = propiedad;
		PropiedadesJugador propiedades = DatosJugador.Jugador.propiedades;
		bool esSiguiente = propiedades.IsNext(propiedad);
		bool esPasada = propiedades.IsPasada(propiedad);
		bool puedeCambiar = false;
		if (esPasada || propiedades.IsActual(propiedad))
		{
			switch (propiedad.tipo)
			{
			case ETiposPropiedad.casa:
				puedeCambiar = propiedad.idpropiedad != propiedades.skins.idcasa;
				break;
			case ETiposPropiedad.jardin:
				puedeCambiar = propiedad.idpropiedad != propiedades.skins.idjardin;
				break;
			case ETiposPropiedad.patio:
				puedeCambiar = propiedad.idpropiedad != propiedades.skins.idpatio;
				break;
			case ETiposPropiedad.vehiculo:
				puedeCambiar = propiedad.idpropiedad != propiedades.skins.idvehiculo;
				break;
			}
		}
		NGUITools.SetActive(btnComprar, esSiguiente);
		NGUITools.SetActive(btnCambiar, puedeCambiar);
		if (esSiguiente)
		{
			lbComprarCoste.text = ((propiedad.escudos == 0) ? propiedad.creditos.ToString("N0") : propiedad.escudos.ToString("N0"));
			NGUITools.SetActive(spComprarEscudos.gameObject, propiedad.escudos != 0);
			NGUITools.SetActive(spComprarCreditos.gameObject, propiedad.escudos == 0);
		}
	}

	/// <summary>
	/// Finds the list item on the given page. If none matches, the buttons keep their previous
	/// state, but the scroll sound still plays.
	/// </summary>
	public void OnCambiarElemento(int idPagina)
	{
		UIPanelPageElement[] elementos = pcElementos.Grid.transform.GetComponentsInChildren<UIPanelPageElement>(true);
		if (elementos != null)
		{
			PropiedadGUI propiedadGUI = null;
			foreach (UIPanelPageElement elemento in elementos)
			{
				if (elemento.PageNumber == idPagina)
				{
					propiedadGUI = elemento.GetComponent<PropiedadGUI>();
					break;
				}
			}
			if ((bool)propiedadGUI)
			{
				ActualizarBotonComprar(propiedadGUI.propiedad);
			}
		}
		NGUITools.PlaySound(sndScroll, 1f, 1f);
	}

	public void OnComprarPropiedad()
	{
		// propiedadActual is set only in ActualizarBotonComprar, so a page must have been shown
		// before a purchase.
		DatosJugador.ComprarPropiedad(propiedadActual.idpropiedad);
		// A false cambioSkin makes Update open the purchase screen once the change shows up in
		// skins.
		cambioSkin = false;
		enCarga = true;
	}

	public void OnCambiarPropiedad()
	{
		DatosJugador.CambiarPropiedad(propiedadActual.idpropiedad);
		enCarga = true;
		// A true cambioSkin makes Update return straight to GUIPropiedades instead.
		cambioSkin = true;
	}
}
