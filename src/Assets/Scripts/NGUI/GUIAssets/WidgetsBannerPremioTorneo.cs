/*
 * Tournament prize banner. Its rules button does nothing if no rules URL is configured. Otherwise
 * it asks for confirmation and then opens the URL.
 */
using UnityEngine;

public class WidgetsBannerPremioTorneo : MonoBehaviour {
	public UILabel lbTituloBanner;
	public UILabel lbCuerpoBanner;
	
	public UIRemoteTexture spImagenBanner;
	
	public void OnBasePemios()
	{
		if (!string.IsNullOrEmpty(Config.Configuracion.enlacesayuda.basesurl))
		{
			ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("confirmacion_irabases"), OnRealmenteBases);
		}
	}
	
	public void OnRealmenteBases(bool aceptado)
	{
		if (aceptado)
		{
			// basesurl is a format string, and {0} is replaced by the current language.
			string urlbases = string.Format(Config.Configuracion.enlacesayuda.basesurl, Config.Localizacion.idioma);
			Application.OpenURL(urlbases);
		}
	}
}
