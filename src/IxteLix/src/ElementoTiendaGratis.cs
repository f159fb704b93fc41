using UnityEngine;

/// <summary>
/// Fila de la pantalla de escudos gratis (email, cuenta PRINOTRA, Tapjoy), con su boton activable.
/// </summary>
public class ElementoTiendaGratis : MonoBehaviour
{
	public UILabel LabelEscudos;
	public UILabel LabelDescripcion;
	public GameObject Boton;
	
	public bool Activo
	{
		set { NGUITools.SetActive(Boton, value); }
	}
}
