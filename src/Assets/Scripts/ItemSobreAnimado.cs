/*
 * One animated card in the pack results. Asignar fills the image, the name and the "+quantity"
 * text, Animar plays the intro tween, and OnNextAnimado forwards to the controller so the next
 * card starts.
 */
using UnityEngine;

    public class ItemSobreAnimado : MonoBehaviour
    {
        public GUIResultadosSobre Controlador;
        public WidgetsItemSobre widgets;

        public void Asignar(MaterialInventario material)
        {
            widgets.spItem.LoadTexture(Config.CDN, material.imagen);
            widgets.lbItem.text = "+" + material.cantidad.ToString();
            widgets.lbNombre.text = material.nombre;
        }


        public void Animar()
        {
            widgets.twInicioAnimacion.PlayForward();
        }

        public void OnNextAnimado()
        {
            Controlador.OnNextAnimado();
        }
    }

    /// <summary>
    /// Serialized group of the card's widgets, assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public class WidgetsItemSobre 
    {
        public UITweener twInicioAnimacion;
        public UIRemoteTexture spItem;
        public UILabel lbItem;
        public UILabel lbNombre;
        public GameObject goItem;
    }
