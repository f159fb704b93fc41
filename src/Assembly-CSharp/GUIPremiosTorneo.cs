/*
 * Rebuilds the prize table for Torneos.TorneoSeleccionado each time the state begins. Old rows are
 * destroyed and a banner or a plain header is added. One prefab is then added per prize, and the
 * table is repositioned.
 */
using System.Collections.Generic;
using UnityEngine;
using static Torneos;


public class GUIPremiosTorneo : GUIEstadoBase
{
	public UITable tbListado;
	public UIDraggablePanel drPanel;
	public GameObject PrefabPremioTorneo;
	public GameObject PrefabBannerPremios;
	public GameObject PrefabHeaderNoBanner;

    public override void BeginState()
    {
        base.BeginState();
        ConfigurarElementos();
    }

    public void OnVolver()
    {
        StateManager.Instance.currentState = "GUISeleccionarTorneo";
    }

	void ConfigurarElementos()
	{
		var children = new List<GameObject>();
		// Children are copied to a list first so that destroying them does not alter the transform
		// being iterated.
		foreach (Transform child in tbListado.gameObject.transform) children.Add(child.gameObject);
		// DestroyImmediate removes the old rows at once, so the Reposition below sees an empty
		// table.
		children.ForEach(child => Object.DestroyImmediate(child.gameObject));

		Torneo t = Torneos.TorneoSeleccionado;
		tbListado.Reposition();

		int c = 0;
		if (t.bannerinformativo != null)
		{
			var banner = NGUITools.AddChild(tbListado.gameObject, PrefabBannerPremios);
			// Rows are named by a running counter: the header gets 0, then the prizes 1, 2 and so
			// on.
			banner.name = (c++).ToString();

			WidgetsBannerPremioTorneo wbanner = banner.GetComponent<WidgetsBannerPremioTorneo>();
			wbanner.lbTituloBanner.text = t.bannerinformativo.titulo;
			wbanner.lbCuerpoBanner.text = t.bannerinformativo.descripcion;
			if (t.bannerinformativo.imagen != null)
			{
				// The image is optional and is loaded from Config.CDN.
				wbanner.spImagenBanner.LoadTexture(Config.CDN, t.bannerinformativo.imagen);
			}
		}
		else
		{
			var bnb = NGUITools.AddChild(tbListado.gameObject, PrefabHeaderNoBanner);
			bnb.name = (c++).ToString();
		}

		for (int i = 0; i < t.premios.Count; i++)
		{
			PremioTorneo pt = t.premios[i];
			var nitem = NGUITools.AddChild(tbListado.gameObject, PrefabPremioTorneo);
			nitem.name = (c++).ToString();
			WidgetsPremioTorneo wpt = nitem.GetComponent<WidgetsPremioTorneo>();
			wpt.Asignar(pt);
		}
		tbListado.Reposition();
	}
}
