using UnityEngine;

/// <summary>
/// Boton del paquete de escudos gratis de la tienda. Al pulsarlo avisa al Controlador con OnComprarGratis(PaqueteGratis).
/// </summary>
public class PaqueteGratis : MonoBehaviour
{
	public GameObject Controlador;
	
	public void OnClick()
	{
		Controlador.SendMessage("OnComprarGratis", this, SendMessageOptions.DontRequireReceiver);
	}
}
