/*
 * Draws a row of star sprites filled to a fractional rating, all in one color chosen by whether
 * the rating is positive.
 */
using UnityEngine;

public class UIEstrellasFinalReto : MonoBehaviour
{
	#region Public properties
	public string NombreEstrellaVerde;
	public string NombreEstrellaRoja;
	public UIFilledSprite[] Estrellas;
	#endregion
	
	#region Methods
	
	/// <summary>
	/// One is subtracted first so the loop index compares against the last full star. Example: 3.4
	/// becomes 2.4; stars 0 to 2 are full, star 3 gets 1 + (2.4 - 3) = 0.4, and star 4 clamps to 0.
	/// </summary>
	public void Actualizar(float estrellas, bool positivo)
	{
		estrellas -= 1f;
		string estrella = positivo? NombreEstrellaVerde : NombreEstrellaRoja;
		for(int i = 0; i < Estrellas.Length; i++)
		{
			Estrellas[i].spriteName = estrella;
			if (i < estrellas)
				Estrellas[i].fillAmount = 1f;
			else
			{
				float porcentaje = Mathf.Clamp(1f + (estrellas-i), 0f, 1f);
				Estrellas[i].fillAmount = porcentaje;
			}
		}
	}
	
	#endregion
}
