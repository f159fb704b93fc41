using UnityEngine;

/// <summary>
/// Gestiona un ítem en la lista de ítems.
/// </summary>
public class WidgetItemRegalable : MonoBehaviour 
{
    public UILabel lbCantidad, lbNombre;
    public UIRemoteTexture spImagen;
    public GUIRegalar Controlador;

    MaterialInventario materialActual = null;

    /// <summary>
    /// Cargar el material en pantalla.
    /// </summary>
    /// <param name="item"></param>
    public void CargarDatos(MaterialInventario item)
    {
        materialActual = item;
        // For example, cantidad 3 shows as "x3".
        lbCantidad.text = "x" + materialActual.cantidad;
        lbNombre.text = materialActual.nombre;
        
        //Cargar imagen del objeto
        if (materialActual.imagen != null)
        {
            spImagen.LoadTexture(Config.CDN, materialActual.imagen);
        }
    }

    /// <summary>
    /// Setear este botón como vacío.
    /// </summary>
    public void SetVacio()
    {
        materialActual = null;
    }

    /// <summary>
    /// Re-envía la pulsación al controlador.
    /// </summary>
    public void OnAgregar()
    {
        // After SetVacio, clicks are ignored.
        if (materialActual != null)
        {
            Controlador.MarcarRegalo(materialActual, this);
        }
    }

    /// <summary>
    /// Reenviar la pulsación al controlador, en caso de que sea posible.
    /// </summary>
    public void OnComprar()
    {
        // With DontRequireReceiver, nothing happens if no component on the controller handles
        // OnIrATienda.
        if (Controlador != null)
            Controlador.SendMessage("OnIrATienda", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// This shows one less than cantidad without changing it, so RestaurarCuenta can put the label
    /// back.
    /// </summary>
    public void DecrementarCuenta()
    {
        lbCantidad.text = "x" + (materialActual.cantidad - 1);
    }

    public void RestaurarCuenta()
    {
        lbCantidad.text = "x" + materialActual.cantidad;
    }
}
