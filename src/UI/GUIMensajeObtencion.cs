/*
 * Fills and drives a reusable popup that announces something the player obtained: a bought or
 * crafted item, a crafting schema, materials, a fan reward, a received or completed mission, or a
 * generic reward. ConfigurarWidgets first returns every optional widget to a hidden or empty
 * state. It then branches on the message's tipoElementoRecibido to set the title, text, icon, stat
 * increments, reward block and buttons. The accept and cancel handlers close the panel through the
 * base class, then report true or false to the message's callback if there is one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIMensajeObtencion : GUIPanelesFront {
    public WidgetsMensajeObtencion widgets;

    public GameObject btnCancelar;
    public GameObject btnAceptar;
    public AudioClip sndMisionCompletada;
    public GameObject btnsAlternativosMisiones;

    /// <summary>
    /// Called from the base OnActivar inside a try/catch. A message that is not a
    /// MensajeGUIObtencion makes the cast below throw, and that error is only logged.
    /// </summary>
    protected override void ConfigurarWidgets(MensajeGUI msg) {
        base.ConfigurarWidgets(msg);

        MensajeGUIObtencion mensaje = (MensajeGUIObtencion)msg;

        // The panel is reused between messages, so increments, rewards, manager art and buttons
        // are reset before the branch for this type turns on only what it needs; otherwise one
        // popup's manager art or increments would show up in the next.
        OcultarIncrementos();
        OcultarRecompensas();
        NGUITools.SetActive(widgets.goElementosManager, false);
        // Cancel is offered only when a callback is waiting for an answer; without one the popup
        // is informative only.
        NGUITools.SetActive(this.btnCancelar, mensaje.callback != null);
        NGUITools.SetActive(this.btnsAlternativosMisiones, false);
        NGUITools.SetActive(this.btnAceptar, true);

        if (mensaje.tipoElementoRecibido == TiposElementosObtenibles.Item) {
            // comprado picks the bought wording, otherwise the crafted wording is used; both keys
            // are format strings that take the item name.
            if (mensaje.comprado) {
                widgets.lbTitulo.text = string.Format(I18N.GetString("compradoitemexitotitulo"), mensaje.itemRecibido.nombre);
                widgets.lbMensaje.text = string.Format(I18N.GetString("compradoitemexitodescripcion"), mensaje.itemRecibido.nombre);
            } else {
                widgets.lbTitulo.text = string.Format(I18N.GetString("fabricadoitemexitotitulo"), mensaje.itemRecibido.nombre);
                widgets.lbMensaje.text = string.Format(I18N.GetString("fabricadoitemexitodescripcion"), mensaje.itemRecibido.nombre);
            }
            CargarIncrementos(mensaje.itemRecibido);
            if (mensaje.itemRecibido.imagen != null) {
                widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.itemRecibido.imagen);                
            }
        }
        else if (mensaje.tipoElementoRecibido == TiposElementosObtenibles.EsquemaCrafting) {
            // Schema and single-material messages both take their name and image from
            // esquemaObtenido, not from itemRecibido.
            widgets.lbTitulo.text = string.Format(I18N.GetString("obtenidoesquematitulo"), mensaje.esquemaObtenido.nombreResultado);
            widgets.lbMensaje.text = string.Format(I18N.GetString("obtenidoesquemadescripcion"), mensaje.esquemaObtenido.nombreResultado);
            if (mensaje.esquemaObtenido.imagen != null) {
                widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.esquemaObtenido.imagen);
            }
        }
        else if (mensaje.tipoElementoRecibido == TiposElementosObtenibles.MaterialIndividual) {
            widgets.lbTitulo.text = string.Format(I18N.GetString("fabricadomaterialexitotitulo"), mensaje.esquemaObtenido.nombreResultado);
            widgets.lbMensaje.text = string.Format(I18N.GetString("fabricadomaterialexitodescripcion"), mensaje.esquemaObtenido.nombreResultado);
            if (mensaje.esquemaObtenido.imagen != null) {
                widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.esquemaObtenido.imagen);
            }
        }
        else if (mensaje.tipoElementoRecibido == TiposElementosObtenibles.ItemCashVender) {
	        // Localized default text for a sale, used only for whichever of title or body the
	        // message leaves empty; a default title is upper-cased, a custom one is shown as
	        // given.
	        ErrorRedBase mensajeporDefecto = Config.Localizacion.GetMensaje("jugador_itemvendido");

	        if (string.IsNullOrEmpty(mensaje.titulo))
		        widgets.lbTitulo.text = string.Format(mensajeporDefecto.titulo, mensaje.itemRecibido.nombre).ToUpper();
	        else
		        widgets.lbTitulo.text = mensaje.titulo;

	        if (string.IsNullOrEmpty(mensaje.mensaje))
		        widgets.lbMensaje.text = string.Format(mensajeporDefecto.mensaje, mensaje.itemRecibido.nombre);
	        else
		        widgets.lbMensaje.text = mensaje.mensaje;

	        // The sale price goes into the second argument of Configurar, the slot the mission
	        // branch fills with creditos, so no shields, fame or objects are shown.
	        if (mensaje.itemRecibido != null)
		        widgets.widgetsRecompensas.Configurar(0, mensaje.itemRecibido.precio, 0, null, null);

	        // Falls back to IconoRemoto when there is no item image; if neither exists, the icon
	        // keeps whatever texture it already had.
	        if (mensaje.itemRecibido != null && mensaje.itemRecibido.imagen != null) {
		        widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.itemRecibido.imagen);
	        } else {
		        if (mensaje.IconoRemoto != null)
			        widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.IconoRemoto);
	        }
        }
        else if (mensaje.tipoElementoRecibido == TiposElementosObtenibles.VariosMateriales) {
	        // Title and body are taken from the message as given, with no localization lookup.
	        widgets.lbTitulo.text = mensaje.titulo;
	        widgets.lbMensaje.text = mensaje.mensaje;

	        // Only the materials slot of the reward block is filled.
	        this.CargarMateriales(mensaje.materialesRecibidos);

	        if (mensaje.itemRecibido != null && mensaje.itemRecibido.imagen != null) {
		        widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.itemRecibido.imagen);
	        } else {
		        if (mensaje.IconoRemoto != null)
			        widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.IconoRemoto);
	        }
        }
        else if (mensaje.tipoElementoRecibido == TiposElementosObtenibles.PremioPorFans) {
	        widgets.lbTitulo.text = string.Format(I18N.GetString("obtenidopremioporfanstitulo"), mensaje.premioFans.descripcion);
	        widgets.lbMensaje.text = string.Format(I18N.GetString("obtenidopremioporfansdescripcion"), mensaje.premioFans.descripcion);

	        // Fan rewards take their stat increments from itemRecibido, while the text and image
	        // come from premioFans.
	        this.CargarIncrementos(mensaje.itemRecibido);

	        if (mensaje.premioFans.imagen != null) {
		        widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.premioFans.imagen);
	        }
        }
        else if (mensaje.tipoElementoRecibido == TiposElementosObtenibles.MisionRecibida || mensaje.tipoElementoRecibido == TiposElementosObtenibles.MisionCompletada) {
	        widgets.lbTitulo.text = mensaje.mision.titulo;
	        widgets.lbMensaje.text = mensaje.mision.texto;

	        NGUITools.SetActive(widgets.goElementosManager, true);

	        // The manager picture differs between a mission just received and one completed.
	        widgets.spIconoManager.LoadTexture(Config.CDN, mensaje.tipoElementoRecibido == TiposElementosObtenibles.MisionRecibida ? Config.Imagenes.managerrecibemision : Config.Imagenes.managerterminamision);

	        if (mensaje.mision.recompensa != null) {
		        widgets.widgetsRecompensas.Configurar(mensaje.mision.recompensa.escudos, mensaje.mision.recompensa.creditos, mensaje.mision.recompensa.fama, mensaje.mision.recompensa.objetos, mensaje.mision.recompensa.materiales);
	        }

            // The alternative mission buttons replace accept when a callback exists and the
            // mission was either just received or completed with novolverhome false. Example: a
            // completed mission with novolverhome true and a callback keeps accept and loses
            // cancel.
            if ((mensaje.tipoElementoRecibido == TiposElementosObtenibles.MisionRecibida
                || !mensaje.mision.novolverhome) && mensaje.callback != null)
            {
                NGUITools.SetActive(this.btnsAlternativosMisiones, true);
                NGUITools.SetActive(this.btnAceptar, false);
            }
            else
            {
                NGUITools.SetActive(this.btnCancelar, false);
            }

		    // Plays only for MisionCompletada and only when a clip is assigned.
		    if (sndMisionCompletada != null && mensaje.tipoElementoRecibido == TiposElementosObtenibles.MisionCompletada)
			    NGUITools.PlaySound(sndMisionCompletada);
        } else if (mensaje.tipoElementoRecibido == TiposElementosObtenibles.Otros) {
	        widgets.lbTitulo.text = mensaje.titulo;
	        widgets.lbMensaje.text = mensaje.mensaje;

	        if (mensaje.recompensa != null)
		        widgets.widgetsRecompensas.Configurar(mensaje.recompensa.escudos, mensaje.recompensa.creditos, mensaje.recompensa.fama, mensaje.recompensa.objetos, mensaje.recompensa.materiales);

	        // A remote image takes priority; DictIconoRemoto is used only when there is no
	        // IconoRemoto and the name is not empty.
	        if (mensaje.IconoRemoto != null) {
		        widgets.spIconoItem.LoadTexture(Config.CDN, mensaje.IconoRemoto);
	        }
	        else if (!string.IsNullOrEmpty(mensaje.DictIconoRemoto)) {
		        widgets.spIconoItem.LoadFromDictionary(mensaje.DictIconoRemoto);
	        }
        }
    }

    /// <summary>
    /// Fills three increment slots from increments 0, 1 and 2 and hides any slot whose increment is
    /// null. Non-negative values get a '+', so 0 shows as '+0' and -2 as '-2'; the sprite name is
    /// 'icono-habilidad-' plus the attribute.
    /// </summary>
    private void CargarIncrementos(Item itemRecibido) {
        DatoIncremento inc = itemRecibido.GetIncremento(0);
        if (inc != null) {
            NGUITools.SetActive(widgets.Incremento1.goElemento, true);
            widgets.Incremento1.lbTexto.text = (inc.Mejora >= 0 ? "+" : string.Empty) + inc.Mejora.ToString();
            widgets.Incremento1.spIcono.spriteName = "icono-habilidad-" + inc.Atributo;
        } else {
            NGUITools.SetActive(widgets.Incremento1.goElemento, false);
        }

        inc = itemRecibido.GetIncremento(1);
        if (inc != null) {
            NGUITools.SetActive(widgets.Incremento2.goElemento, true);
            widgets.Incremento2.lbTexto.text = (inc.Mejora >= 0 ? "+" : string.Empty) + inc.Mejora.ToString();
            widgets.Incremento2.spIcono.spriteName = "icono-habilidad-" + inc.Atributo;
        } else {
            NGUITools.SetActive(widgets.Incremento2.goElemento, false);
        }

        inc = itemRecibido.GetIncremento(2);
        if (inc != null) {
            NGUITools.SetActive(widgets.Incremento3.goElemento, true);
            widgets.Incremento3.lbTexto.text = (inc.Mejora >= 0 ? "+" : string.Empty) + inc.Mejora.ToString();
            widgets.Incremento3.spIcono.spriteName = "icono-habilidad-" + inc.Atributo;
        } else {
            NGUITools.SetActive(widgets.Incremento3.goElemento, false);
        }
    }

    /// <summary>
    /// Hides all three slots; CargarIncrementos turns them back on where needed.
    /// </summary>
    private void OcultarIncrementos() {
        NGUITools.SetActive(widgets.Incremento1.goElemento, false);
        NGUITools.SetActive(widgets.Incremento2.goElemento, false);
        NGUITools.SetActive(widgets.Incremento3.goElemento, false);
    }

	private void CargarMateriales(List<MaterialInventario> materialesRecibidos) {
        widgets.widgetsRecompensas.Configurar(0, 0, 0, null, materialesRecibidos);
	}

    /// <summary>
    /// Zero amounts and null lists clear any rewards left by the previous message.
    /// </summary>
    private void OcultarRecompensas() {
        widgets.widgetsRecompensas.Configurar(0, 0, 0, null, null);
    }

    /// <summary>
    /// Closing starts first and the callback then gets true; closing does not clear mensajeActual,
    /// so it still refers to this message.
    /// </summary>
    public void OnAceptar() {
        OnCerrar();

        if (this.mensajeActual.callback != null)
            this.mensajeActual.callback(true);
    }

    public void OnCancelar() {
        OnCerrar();

        if (this.mensajeActual.callback != null)
            this.mensajeActual.callback(false);
    }
}

/// <summary>
/// Serializable so the widget references appear grouped in the Unity inspector.
/// </summary>
[Serializable]
public class WidgetsMensajeObtencion {
    public UILabel lbMensaje;
    public UILabel lbTitulo;
    public UIRemoteTexture spIconoItem;
    public UIRemoteTexture spIconoManager;
    public GameObject goElementosManager;
    public WidgetsElementosBasico Incremento1;
    public WidgetsElementosBasico Incremento2;
    public WidgetsElementosBasico Incremento3;
    public UIBloqueRecompensas widgetsRecompensas;
}
