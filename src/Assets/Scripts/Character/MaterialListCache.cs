/*
 * Loads each MaterialEntryList once per path and keeps it in a static dictionary for later calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cache de las listas de materiales de los personajes, por ruta.
/// </summary>
public static class MaterialListCache
{
    private static Dictionary<string, MaterialEntryList> _cache = new Dictionary<string, MaterialEntryList>();

    public static MaterialEntryList GetMaterialNames(string path, AssetBundle bundle)
    {
        MaterialEntryList lista;
        if (_cache.TryGetValue(path, out lista) && lista != null)
        {
            return lista;
        }

        if (bundle != null)
        {
            // A bundle is searched by file name only, so "Personajes/Lista" loads "Lista";
            // Resources takes the full path.
            lista = (MaterialEntryList)bundle.Load(System.IO.Path.GetFileName(path), typeof(MaterialEntryList));
        }
        else
        {
            lista = (MaterialEntryList)Resources.Load(path, typeof(MaterialEntryList));
        }

        // A missing asset is cached as an empty list, so the warning is logged once per path and
        // callers never receive null.
        if (lista == null)
        {
            Debug.LogWarning("MaterialListCache: no hay lista de materiales en " + path);
            lista = new MaterialEntryList();
        }

        _cache[path] = lista;
        return lista;
    }
}
