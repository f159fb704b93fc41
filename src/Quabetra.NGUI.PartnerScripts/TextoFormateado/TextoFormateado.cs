/*
 * Holds rich text as an ordered list of fragments, each tagged h1, h2, h3 or p, and rebuilds an
 * NGUI table from it. CargarTabla clears the table, maps each format to a prefab, adds one child
 * per fragment in order, and then asks the table to reposition.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class TextoFormateado 
{
    public List<FragmentoTextoFormateado> fragmentos;
    public string url;

    [System.Serializable]
    public class FragmentoTextoFormateado
    {
        public EFormatosTexto formato;
        public string texto;
    }

    [System.Serializable]
    public enum EFormatosTexto
    {
        h1,
        h2,
        h3,
        p
    }

	public void CargarTabla(UITable tTabla, List<ReferenciasFormato> refFormatos)
	{
		List<GameObject> hijos = new List<GameObject>();
		// Borramos los hijos que haya
		foreach(Transform child in tTabla.gameObject.transform)
			hijos.Add(child.gameObject);
		
		// Children are first copied to a list because destroying them while enumerating the
		// transform would change the set being walked. DestroyImmediate removes them before the
		// new rows are added in this same call.
		hijos.ForEach(child => GameObject.DestroyImmediate(child.gameObject)); 
		
		int i = 0;
		Dictionary<TextoFormateado.EFormatosTexto, GameObject> prefabInstancia = new Dictionary<TextoFormateado.EFormatosTexto, GameObject>();
		foreach(ReferenciasFormato r in refFormatos)
		{
			// Dictionary.Add throws on a repeated format, so refFormatos must list each format
			// once; a fragment whose format has no entry throws when looked up below.
			prefabInstancia.Add(r.formato, r.Prefab);	
		}
		
		foreach(TextoFormateado.FragmentoTextoFormateado f in fragmentos)
		{
			GameObject go_label = NGUITools.AddChild(tTabla.gameObject, prefabInstancia[f.formato]);
			go_label.name = ( i++ ).ToString() + " - " + f.formato.ToString();			
			go_label.GetComponentInChildren<UILabel>().text = f.texto;
		}
		tTabla.repositionNow = true;
		
	}
}
