/*
 * Inventory cost dialog that shows the shield cost, then closes and passes true or false to the
 * message callback.
 */
using UnityEngine;

[System.Serializable]
public class WidgetsMensajeInventario
{
	public UILabel lbMensaje;
	public UILabel lbTitulo;
	public UILabel lbCosteEscudos;
}

public class GUIMensajeInventario : GUIPanelesFront
{
	public WidgetsMensajeInventario widgets;
	
	protected override void ConfigurarWidgets (MensajeGUI mensaje)
	{
		base.ConfigurarWidgets (mensaje);
		// Only the cost label is written here.
		widgets.lbCosteEscudos.text = mensaje.CosteEscudos.ToString();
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
