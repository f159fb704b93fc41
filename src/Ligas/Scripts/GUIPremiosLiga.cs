/*
 * Fills a table with one row per league or cup prize, clearing earlier rows first. Each row is a
 * prefab instance whose WidetsPremioLiga gets the prize and a colour chosen by the row's index.
 * OnCerrar hides the whole panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIPremiosLiga : MonoBehaviour
{
	public UITable grListado;
	public GameObject PrefabPremioLiga;
	public UILabel lbTitulo;
	
	public void AsignarPremios(List<PremioLiga> premios, bool premioscopa)
	{
		ClearElementos();
		grListado.Reposition();
		// The title is updated only after rows are built, so a null or empty list leaves the old
		// title in place.
		if (premios == null || premios.Count == 0)
		{
			Debug.Log("No tenemos premios, no mostramos nada");
			return;
		}
		int i = 0;
		foreach (PremioLiga premio in premios)
		{
			GameObject prefabPremioLiga = NGUITools.AddChild(grListado.gameObject, PrefabPremioLiga);
			WidetsPremioLiga wPremio = prefabPremioLiga.GetComponent<WidetsPremioLiga>();
			wPremio.Asignar(premio, PremioLiga.GetColor(i));
			i++;
		}
		// repositionNow defers the layout of the new rows to the table's next update.
		grListado.repositionNow = true;
		lbTitulo.text = I18N.GetString(premioscopa ? "ligas_copa_premios" : "ligas_premiosliga").ToUpper();
	}

	private void ClearElementos()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (Transform child in grListado.gameObject.transform)
		{
			list.Add(child.gameObject);
		}
		// Children are copied to a list first so destroying them does not alter the transform
		// being enumerated.
		list.ForEach(delegate(GameObject child)
		{
			DestroyImmediate(child.gameObject);
		});
	}

	public void OnCerrar()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
