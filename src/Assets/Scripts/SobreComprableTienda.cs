/*
 * Shows one envelope on sale in a shop cell and forwards the purchase of the shown envelope to
 * Controlador.
 */
using UnityEngine;

    /// <summary>
    /// Celda de un sobre de materiales a la venta en la tienda de items.
    /// </summary>
    public class SobreComprableTienda : MonoBehaviour
    {
        public GUITiendaItems Controlador;
        public Sobre sobreMostrado;

        public UILabel lbNombre;
        public UILabel lbDescripcion;
        public UIRemoteTexture spIcono;
        public GameObject CosteDinero;
        public UILabel lbCosteDinero;
        public GameObject CosteEscudos;
        public UILabel lbCosteEscudos;

        public void ActualizarComponenteSlot(Sobre sobre)
        {
            // Kept so that OnComprar buys the envelope that was last shown.
            sobreMostrado = sobre;

            lbNombre.text = sobre.nombre.ToUpper();
            lbDescripcion.text = sobre.descripcion;

            // Without an image, the icon keeps the texture it already had.
            if (sobre.imagen != null)
            {
                spIcono.LoadTexture(Config.CDN, sobre.imagen);
            }

            // Each cost block shows only for a nonzero price. "N0" adds group separators and no
            // decimals: 12500 gives "12,500" in an English culture.
            NGUITools.SetActive(CosteDinero, sobre.costeDinero != 0);
            NGUITools.SetActive(CosteEscudos, sobre.costeEscudos != 0);
            lbCosteDinero.text = sobre.costeDinero.ToString("N0");
            lbCosteEscudos.text = sobre.costeEscudos.ToString("N0");
        }

        public void OnComprar()
        {
            Controlador.ComprarSobre(sobreMostrado);
        }
    }
