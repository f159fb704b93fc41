using UnityEngine;

/// <summary>
/// Boton de un paquete de escudos (o de creditos) de la tienda. Al pulsarlo avisa al Controlador con OnComprar(CambioPaquete).
/// </summary>
public class PaqueteEscudos : MonoBehaviour
{
	public GameObject Controlador;
	
	public UILabel lbCantidad;
	public UILabel lbPrecio;
	public UIRemoteTexture spIcono;
	public GameObject goEspecial;
	
	private CambioPaquete _paquete;
	private bool _bloqueado;
	
	public void Asignar(CambioPaquete paquete)
	{
		_paquete = paquete;
		lbCantidad.text = paquete.escudos.ToString("N0");
		lbPrecio.text = paquete.precioDisplay;
		if (paquete.imagen != null)
		{
			spIcono.LoadTexture(Config.CDN, paquete.imagen);
		}
		NGUITools.SetActive(goEspecial, paquete.especial != 0);
	}
	
	public void Bloquear(bool bloquear)
	{
		_bloqueado = bloquear;
	}
	
	public void OnClick()
	{
		if (!_bloqueado && _paquete != null)
		{
			Controlador.SendMessage("OnComprar", _paquete, SendMessageOptions.DontRequireReceiver);
		}
	}
}
