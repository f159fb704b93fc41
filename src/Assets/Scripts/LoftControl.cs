/*
 * Holds the loft's anchors, photos, TV panel and horizontal pan limits, and adjusts a suggested
 * gift x position.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoftControl : MonoBehaviour
{
	public AnclasCasa Anclas;

	public List<GameObject> Fotos;
	public GameObject PanelTele;

	public float limitePanCamaraIzda;
	public float limitePanCamaraDrcha;
	
	public float limiteRegalosIzda;
	public float limiteRegalosDrcha;
	public List<Vector2> zonasNoRegalo;

	/// <summary>
	/// Clamps to the gift limits and returns clamped values without checking zones. A point
	/// strictly inside a forbidden zone (x, y) goes to its nearer edge: with (2, 6), 3 becomes 2
	/// and 5 becomes 6, and a tie at 4 picks 2. Only the first matching zone applies.
	/// </summary>
	public float GetLugarAdecuadoRegalo(float xSugerido)
	{
		if (xSugerido < limiteRegalosIzda) {
			return limiteRegalosIzda;
		}
		if (xSugerido > limiteRegalosDrcha) {
			return limiteRegalosDrcha;
		}
		foreach(Vector2 zonaNoRegalo in zonasNoRegalo)
		{
			if (xSugerido > zonaNoRegalo.x && xSugerido < zonaNoRegalo.y)
			{
				float dist1 = xSugerido - zonaNoRegalo.x;
				float dist2 = zonaNoRegalo.y - xSugerido;
				return (dist1 > dist2) ? zonaNoRegalo.y : zonaNoRegalo.x;
			}
		}
		return xSugerido;
	}
}


/// <summary>
/// Transforms marking the loft's inventory, fans, photos and television spots.
/// </summary>
[System.Serializable]
public class AnclasCasa {

	public Transform AnclaInventario;
	public Transform AnclaFans;
	public Transform AnclaFotos;
	public Transform AnclaTelevision;
}
