/*
 * Drives one inventory cell: it shows a material's quantity, name and remote image, or stays
 * empty, and relays its buttons to the owning inventory screen. CargarDatos shows the stored
 * quantity and CargarDatosDePendientes shows the amount that did not fit. Delete and incorporate
 * do nothing on an empty cell. Buy goes out as the OnIrATienda message, so the controller need not
 * define it.
 */
using UnityEngine;

public class ItemInventarioController : MonoBehaviour
{

	public UILabel lbCantidad;
	public UILabel lbNombre;
	public UIRemoteTexture spImagen;
	public GUIInventarioInterface Controlador;
	public GameObject btnBorrar;

	MaterialInventario materialActual;

	public void CargarDatos(MaterialInventario item)
	{
		materialActual = item;
		// A quantity of 3 shows as x3.
		lbCantidad.text = "x" + materialActual.cantidad;
		lbNombre.text = materialActual.nombre;

		if (materialActual.imagen != null)
		{
			spImagen.LoadTexture(Config.CDN, materialActual.imagen);
		}

		if (btnBorrar != null)
		{
			NGUITools.SetActive(btnBorrar, true);
		}

	}

	public void CargarDatosDePendientes(MaterialInventario item)
	{
		materialActual = item;
		// Shows nocaben, the part that did not fit, rather than the full quantity.
		lbCantidad.text = "x" + materialActual.nocaben;
		lbNombre.text = materialActual.nombre;

		if (materialActual.imagen != null)
		{
			spImagen.LoadTexture(Config.CDN, materialActual.imagen);
		}
	}

	public void SetVacio()
	{
		materialActual = null;
	}

	public void OnBorrar()
	{
		if (materialActual != null)
		{
			Controlador.OnBorrar(materialActual);
		}
	}

	public void OnComprar()
	{
		if (Controlador != null)
		{
			Controlador.SendMessage("OnIrATienda", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnIncorporar()
	{
		if (materialActual != null)
		{
			Controlador.OnIncorporar(materialActual);
		}
	}

}
