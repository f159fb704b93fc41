/*
 * Shows a league's standings, with one tab per division and a table of that division's teams.
 * Asignar, the tab callbacks and Actualizar only set a flag. Update turns that flag into a
 * coroutine, which waits for the end of the frame and rebuilds the table only when the shown
 * division's flClasificacionCambiada is true. divisionMostrada picks the division, and 0 means the
 * player's current one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Clasificacion = Liga.Division;

public class WidgetsLigaClasificacion : PanelLiga
{
	public UITable grListado;
	public GameObject PrefabEquipoLiga;
	public UITable grTabs;

	public GameObject PrefabBotonClasificacion;
	/// <summary>
	/// A value of 0 or less means ligaActual.divisionActual. Any other value is an iddivision
	/// looked up in ligaActual.divisiones.
	/// </summary>
	private int divisionMostrada;

	private bool _doActualizar;

	public override void Asignar(Liga liga, GUILigas ctrl)
	{
		// A league different from the current one rebuilds the tabs and forces the table to be
		// redrawn.
		bool primeraVez = (ligaActual != liga);

		base.Asignar(liga, ctrl);

		if (primeraVez)
			CrearTabs();
		
		Clasificacion di = (divisionMostrada <= 0) ? ligaActual.divisionActual : ligaActual.divisiones.Find(obj => (obj.iddivision == divisionMostrada));

		di.flClasificacionCambiada = primeraVez ? true : di.flClasificacionCambiada;

		Actualizar();
	}

	void CrearTabs()
	{
		ClearElementos(grTabs.gameObject);
		divisionMostrada = 0;
		
		float sizeColumnas = 6.00f;
		// Tab spacing is scaled by how many divisions share six columns: 3 divisions give a ratio
		// of 2, and 4 give 1.5.
		float ratio = sizeColumnas/ligaActual.divisiones.Count;

		grTabs.padding.x *= ratio;

		List<Liga.Division> ordenadas = new List<Liga.Division>(ligaActual.divisiones);
		// Sorts a copy, so ligaActual.divisiones keeps its own order.
		ordenadas.Sort((x, y) => x.orden.CompareTo(y.orden));
		
		foreach (var division in ordenadas)
		{
			var go = NGUITools.AddChild(grTabs.gameObject, PrefabBotonClasificacion);
			var sct = go.GetComponent<UISelectorClasificacion>();
			
			sct.Asignar(division, ratio);
			// Each tab reports its division id to MostrarDivision when clicked.
			sct.CallbackCambio = MostrarDivision;
		}
		
		grTabs.Reposition();
	}

	public override void Actualizar()
	{
		_doActualizar = true;
	}

	public IEnumerator ActualizarRetrasado()
	{
		yield return new WaitForEndOfFrame();

		Clasificacion di = (divisionMostrada <= 0)? ligaActual.divisionActual : ligaActual.divisiones.Find(obj => (obj.iddivision == divisionMostrada));

		// Leaves the table untouched unless the shown division was marked as changed.
		if (di.flClasificacionCambiada)
		{
			ClearElementos(grListado.gameObject);
			
			int pos = 0;
			foreach (EquipoLiga equipo in di.equipos)
			{
				GameObject go = NGUITools.AddChild(grListado.gameObject, PrefabEquipoLiga);
				WidgetsEquipoClasificacionLiga scr = go.GetComponent<WidgetsEquipoClasificacionLiga>();
				// Each row's colour comes from the prize range that the team's posicion falls
				// into.
				scr.Asignar(equipo, PremioLiga.GetColor(di.GetRangoPremio(equipo.posicion)));
				
				pos++;
			}
			
			grListado.Reposition();
			
			ligaActual.divisionActual.flClasificacionCambiada = false;
		}
	}

	public override void ConfigurarBotonJugar(BotonJugarLiga btnJugar)
	{
		NGUITools.SetActive(btnJugar.goBotonJugar, false);
	}

	void ClearElementos(GameObject raiz)
	{
		List<GameObject> hijos = new List<GameObject>();
		foreach (Transform child in raiz.gameObject.transform)
		{
			hijos.Add(child.gameObject);
		}
		// Children are collected first and destroyed afterwards, so the transform is not changed
		// while it is being enumerated.
		hijos.ForEach(child => DestroyImmediate(child));
	}

	public void MostrarDivision(int id)
	{
		divisionMostrada = id;
		// Flags the chosen division so the deferred refresh rebuilds its table.
		ligaActual.divisiones.Find(obj => (id == obj.iddivision)).flClasificacionCambiada = true;
		Actualizar();
	}

	public void Update()
	{
		if (_doActualizar)
		{
			_doActualizar = false;
			StartCoroutine(ActualizarRetrasado());
		}
	}
}
