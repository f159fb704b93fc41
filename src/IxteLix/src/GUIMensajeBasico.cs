/*
 * Generic message dialog: ConfigurarWidgets fills the title, body, optional cancel button and icon
 * from a MensajeGUI, and the accept and cancel handlers close the panel before passing the choice
 * to the message's callback.
 */
using UnityEngine;

[System.Serializable]
public class WidgetsMensajes
{
	public UILabel lbMensaje;
	public UILabel lbTitulo;
	public UIButton btnCancelar;
	public UIButton btnAceptar;
	public UITexture TexturaIcono;
	public UIRemoteTexture TexturaRemotaIcono;
}

public class GUIMensajeBasico : GUIPanelesFront
{
	public WidgetsMensajes widgetsMensajes;
	public Texture2D IconoPorDefecto;
	
	protected override void ConfigurarWidgets (MensajeGUI mensaje)
	{
		base.ConfigurarWidgets (mensaje);
		// Cancel is visible only for confirmation messages.
		NGUITools.SetActive(widgetsMensajes.btnCancelar.gameObject,mensaje.EsMensajeConfirmacion());
		widgetsMensajes.lbTitulo.text = mensaje.titulo.ToUpper();
		widgetsMensajes.lbMensaje.text = mensaje.mensaje;
		
		// Code for displaying icons
		if (widgetsMensajes.TexturaIcono != null)
		{
			// The default icon is set first. A direct texture replaces it; otherwise a remote icon
			// is loaded into the separate remote texture, by dictionary key first, then by CDN
			// path.
			widgetsMensajes.TexturaIcono.mainTexture = IconoPorDefecto;
		
			if (mensaje.IconoDirecto != null)
			{
				widgetsMensajes.TexturaIcono.mainTexture = mensaje.IconoDirecto;
			}
			else if (!string.IsNullOrEmpty (mensaje.DictIconoRemoto) && widgetsMensajes.TexturaRemotaIcono != null)
			{
				widgetsMensajes.TexturaRemotaIcono.LoadFromDictionary(mensaje.DictIconoRemoto);
			}
			else if (mensaje.IconoRemoto != null && widgetsMensajes.TexturaRemotaIcono != null)
			{
				widgetsMensajes.TexturaRemotaIcono.LoadTexture(Config.CDN,mensaje.IconoRemoto);
			}
		}
	}
	
	public void OnAceptar()
	{
		OnCerrar();
		if(mensajeActual.callback != null){
			mensajeActual.callback(true);
		}
	}
	
	public void OnCancelar()
	{
		OnCerrar();
		if(mensajeActual.callback != null){
			mensajeActual.callback(false);
		}
	}
}
