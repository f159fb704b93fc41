/*
 * Pairs a text format with the prefab that TextoFormateado.CargarTabla instantiates for fragments
 * of that format.
 */
using UnityEngine;

[System.Serializable]
public class ReferenciasFormato
{
	public TextoFormateado.EFormatosTexto formato;
	public GameObject Prefab;
}
