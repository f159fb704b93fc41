/*
 * Rebuilds the prize table each time the panel is enabled. It clears tbPremios and adds one
 * PrefabPremio row per prize, passing the player's current fan count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel con los premios por numero de fans: una fila (PremioController) por premio.
/// </summary>
public class PanelPremios : MonoBehaviour {
	
	public UITable tbPremios;
	public GameObject PrefabPremio;
	
	void OnEnable()
	{
		InfoFans info = DatosJugador.Jugador.fans;
		// Without fan data or a prize list, the existing rows are left untouched.
		if (info == null || info.premios == null) return;
		
		// Children are collected first so that destroying them does not change the transform list
		// being iterated.
		List<GameObject> hijos = new List<GameObject>();
		foreach (Transform hijo in tbPremios.transform)
		{
			hijos.Add(hijo.gameObject);
		}
		hijos.ForEach(hijo => DestroyImmediate(hijo));
		
		foreach (Premio premio in info.premios)
		{
			GameObject fila = NGUITools.AddChild(tbPremios.gameObject, PrefabPremio);
			PremioController control = fila.GetComponent<PremioController>();
			control.Controlador = this;
			control.Asignar(premio, info.fans != null ? info.fans.Count : 0);
		}
		tbPremios.repositionNow = true;
	}
}
