/*
 * One row of the mail list. Asignar(MensajeMail) keeps the message and fills the row. A click
 * passes the row to GUIMail.OnAbrirMail, which then uses Asignar(WidgetsCartaMail) to copy the
 * same message into the pop-up card.
 */
using UnityEngine;

public class MensajeMailController : MonoBehaviour {
    public UILabel lbTitulo;
    public UILabel lbCuerpoResumido;
    public UILabel lbFecha;
    public UISprite spFondo;
    public UISprite spIconoCategoria;
    public GUIMail Controlador;
    public MensajeMail msg;




    public void Asignar(MensajeMail mail) {
        this.msg = mail;

        this.lbTitulo.text = mail.titulo;
        this.lbCuerpoResumido.text = mail.resumen;
        this.lbFecha.text = mail.Fecha;
        this.spFondo.spriteName = mail.leido ? "bg-celda-leido" : "bg-celda-sin-leer";
        // Category 1 gets the manager icon; every other value gets the challenge icon.
        this.spIconoCategoria.spriteName = (mail.categoria == 1) ? "icon-peq-msgs-manager" : "icon-peq-msgs-reto";
       
    }

    public void OnClick() {
        Controlador.OnAbrirMail(this);
    }

    public void Asignar(WidgetsCartaMail cartaEmergente) {
        cartaEmergente.lbTitulo.text = msg.titulo;
        cartaEmergente.lbCuerpo.text = msg.cuerpo;
        cartaEmergente.lbFecha.text = msg.Fecha;

        cartaEmergente.spIconoCategoria.spriteName = (msg.categoria == 1) ? "icon-peq-msgs-manager" : "icon-peq-msgs-reto";
        // A message without its own image loads the configured default mail image instead.
        cartaEmergente.spImagenMail.LoadTexture(Config.CDN, msg.imagen == null ? Config.Imagenes.defaultmail : msg.imagen);

        // The "go to" button appears only for messages that have a seccion.
        bool activo = string.IsNullOrEmpty(msg.seccion) == false;
        NGUITools.SetActive(cartaEmergente.btnIrA, activo);
    }

}
