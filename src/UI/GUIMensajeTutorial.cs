/*
 * Tutorial popup that shows an upper-cased title and the message text over a background loaded
 * from the 'imagenes' asset bundle under the name in DictIconoRemoto; accept closes it and calls
 * the callback with true.
 */
using System;
using UnityEngine;

public class GUIMensajeTutorial : GUIPanelesFront {

    public WidgetsMensajeTutorial widgetsMensajes;
    
    protected override void ConfigurarWidgets(MensajeGUI mensaje) {
        base.ConfigurarWidgets(mensaje);

        this.widgetsMensajes.lbTitulo.text = mensaje.titulo.ToUpper();
        this.widgetsMensajes.lbMensaje.text = mensaje.mensaje;

        this.widgetsMensajes.Fondo.Load("imagenes", mensaje.DictIconoRemoto);
    }

    public void OnAceptar() {
        OnCerrar();

        if (this.mensajeActual.callback != null)
            this.mensajeActual.callback(true);
    }
}

[Serializable]
public class WidgetsMensajeTutorial {
    public UILabel lbMensaje;
    public UILabel lbTitulo;

    public UIAssetBundleTexture Fondo;
}
