using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lista de los materiales (texturas) disponibles para las partes de un personaje.
/// Es un asset que se carga de Resources o del AssetBundle del personaje.
/// </summary>
[Serializable]
public class MaterialEntryList : ScriptableObject
{
    [Serializable]
    public class MaterialEntry
    {
        public string texture;
    }

    /// <summary>
    /// Starts as an empty list rather than null, also for an instance created from code.
    /// </summary>
    public List<MaterialEntry> list = new List<MaterialEntry>();
}
