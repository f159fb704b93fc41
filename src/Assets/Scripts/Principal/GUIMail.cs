/*
 * Runs the mail window. It rebuilds the message rows from the player's stored mail, filters them
 * by category and opens one in a pop-up card. It also marks messages read and deletes one or all
 * of them through server calls. ListaMensajesMail holds the messages and answers filter and count
 * queries, MensajeMail formats each message's age and performs its jump to another section, and
 * MensajeMailController rows call back here when clicked. mensajeEnProceso, set when a card opens,
 * is the message that single delete and "go to" act on, so those handlers depend on OnAbrirMail
 * having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class GUIMail : GUIEstadoBase {

    public UITweener AnimacionVentana;
    public GameObject PrefabMail;
    public UIGrid ListadoMails;
    public WidgetsCartaMail cartaEmergente;
    public WidgetsPanelIzquierdo panelIzquierdo;
    public GameObject btnAtras;
    public GameObject btnBorrarTodo;
    public GameObject btnBorrarMensaje;
    public GameObject lbSinMensajes;

    /// <summary>
    /// Null means all categories; this value also selects the marker position and decides what
    /// "delete all" removes.
    /// </summary>
    CategoriasMensajesMail? CategoriaActual;
 
    private MensajeMail mensajeEnProceso;

    public override void BeginState() {
        base.BeginState();
        // Entering the state always starts on the unfiltered list with the card closed.
        CategoriaActual = null;
        NGUITools.SetActive(cartaEmergente.Carta.gameObject, false);
        NGUITools.SetActive(btnAtras, false);
        NGUITools.SetActive(btnBorrarTodo, true);
        NGUITools.SetActive(btnBorrarMensaje, false);
        ConfigurarComponentes();
        MonoSingleton<AdManager>.Instance.CheckAndShow("mail");
    }


    //Ruta fija de actualización de los componentes
    public void ConfigurarComponentes() {

        //Limpiamos el listado
        List<GameObject> children = new List<GameObject>();
        // Children are gathered first and destroyed afterwards, so the transform is not changed
        // while it is being enumerated. DestroyImmediate removes them at once, leaving the new
        // clones below as the grid's only children.
        foreach (Transform child in this.ListadoMails.gameObject.transform) {
            children.Add(child.gameObject);
        }
        children.ForEach(child =>
        {
            GameObject.DestroyImmediate(child.gameObject);
            return;
        });

        ListadoMails.repositionNow = true;
        //Filtrado
        List<MensajeMail> ListadoFiltradoMensajes = CategoriaActual == null ? DatosJugador.Jugador.mensajesMail.mensajes : DatosJugador.Jugador.mensajesMail.GetMensajesCategoria(CategoriaActual.Value);

        //Ordenamos por fecha
        ListadoFiltradoMensajes.Sort((a, b) => a.FechaSpan.CompareTo(b.FechaSpan));

        // The list above is sorted ascending by FechaSpan, smaller fecha first. With no filter,
        // that sort reorders the player's stored list itself; with a category filter, it sorts the
        // fresh list built by GetMensajesCategoria.
        foreach (MensajeMail mensaje in ListadoFiltradoMensajes) {
        
            GameObject goclon = NGUITools.AddChild(ListadoMails.gameObject, PrefabMail);
            // Each row is named after the message id and gets this window as its controller, so
            // its click reaches OnAbrirMail.
            goclon.name = mensaje.id.ToString();
            MensajeMailController controller = goclon.GetComponent<MensajeMailController>();
            controller.Asignar(mensaje);
            controller.Controlador = this;
        }

        ListadoMails.repositionNow = true;

        //Activo el marco de no hay mensajes
        NGUITools.SetActive(lbSinMensajes, ListadoFiltradoMensajes.Count == 0);
        // Delete-all is hidden whenever the current filter shows nothing.
        NGUITools.SetActive(btnBorrarTodo, ListadoFiltradoMensajes.Count == 0 ? false : true);


        //Y configuramos la info de la izquierda
        panelIzquierdo.lbMensajesNotifiaciones.text = DatosJugador.Jugador.mensajesMail.GetCuentaMensajes(CategoriasMensajesMail.Notificacion).ToString();
        // These counters always cover the whole mailbox, whatever filter is active.
        panelIzquierdo.lbMensajesRetos.text = DatosJugador.Jugador.mensajesMail.GetCuentaMensajes(CategoriasMensajesMail.Retos).ToString();
        panelIzquierdo.lbTotalMensajes.text = DatosJugador.Jugador.mensajesMail.GetCuentaMensajes().ToString();

        //Animación de posición del marcador
        panelIzquierdo.twMarcador.from = panelIzquierdo.twMarcador.transform.localPosition;
        panelIzquierdo.twMarcador.to = CategoriaActual == null ? panelIzquierdo.PosicionTodos.transform.localPosition : CategoriaActual == CategoriasMensajesMail.Notificacion ? panelIzquierdo.PosicionNotificaciones.transform.localPosition : panelIzquierdo.PosicionRetos.transform.localPosition;
        // Reset restarts the tween so it plays again even after an earlier run has finished.
        panelIzquierdo.twMarcador.Reset();
        panelIzquierdo.twMarcador.PlayForward();
    }


    //Listener de los botones de categoria
    public void OnFiltrarTodos() {
        CategoriaActual = null;
        ConfigurarComponentes();
    }

    public void OnFiltrarRetos() {
        CategoriaActual = CategoriasMensajesMail.Retos;
        ConfigurarComponentes();
    }

    public void OnFiltrarNotificaciones() {
        CategoriaActual = CategoriasMensajesMail.Notificacion;
        ConfigurarComponentes();
    }

    //Listener de cerrar la ventana de mail
    public void OnCerrar() {
         
        StateManager.Instance.currentState = "GUIPrincipal";
        AnimacionVentana.Toggle();
        // Clearing eventReceiver means the window tween no longer calls back into a receiver when
        // it ends.
        AnimacionVentana.eventReceiver = null;
    }

    //Listener de abrir Mail
    public void OnAbrirMail(MensajeMailController mensaje) {

        NGUITools.SetActive(cartaEmergente.Carta.gameObject, true);
        NGUITools.SetActive(btnAtras, true);
        this.cartaEmergente.Carta.PlayForward();

        NGUITools.SetActive(btnBorrarTodo, false);
        NGUITools.SetActive(btnBorrarMensaje, true);

        // The row fills the card from its message, and that message becomes the target for delete
        // and "go to".
        mensaje.Asignar(this.cartaEmergente);
        mensajeEnProceso = mensaje.msg;

        if (!mensaje.msg.leido) {
            // The flag is set locally before the server call, and the callback ignores the reply,
            // so the row shows as read on the next rebuild whatever the server answers.
            mensaje.msg.leido = true;
            StartCoroutine(UtilidadesRedMail.SetMailLeido(mensaje.msg, OnLeidoAceptado));
        }
    }

    public void OnLeidoAceptado(ErrorRedBase error, string dummy) {
        
    }

    //Listener de cerrar Mail
    public void OnCerrarMail() {
        cartaEmergente.Carta.PlayReverse();

        NGUITools.SetActive(btnAtras, false);
        NGUITools.SetActive(btnBorrarTodo, true);
        NGUITools.SetActive(btnBorrarMensaje, false);

        // Rebuilding after closing refreshes the row background of a message that was just read.
        ConfigurarComponentes();
        
        
    }

    // Borrado de mensajes mediante mensaje GUI al usuario 

    //Listener de petición de borrado de mensaje
    public void OnIntentoBorrarMensaje() {
        ColaMensajes.EncolarMensajeConfirmacion(I18N.GetString("confirmacionborradomensajemail"), string.Empty, OnBorrarMensaje );
    }

    //Listener de respuesta a mensaje GUI
    public void OnBorrarMensaje(bool aceptado) {
        if (aceptado) {
            // The server delete targets mensajeEnProceso, the message on the open card.
            StartCoroutine(UtilidadesRedMail.BorrarMensaje(mensajeEnProceso, OnMensajeBorrado));
        } 
    }

    //Listener de mensaje borrado en servidor
    public void OnMensajeBorrado(ErrorRedBase error, string dummy) {
        if (!error.isOK) {
            ColaMensajes.EncolarMensajeBasicoServer(error);
            return;
        }

        // Local removal only happens after the server reports success; on error the card stays
        // open and the message stays in the list.
        DatosJugador.Jugador.mensajesMail.mensajes.Remove(mensajeEnProceso);
        mensajeEnProceso = null;
        this.OnCerrarMail();
    }

    //Borrado de categoria de mensajes mediante mensaje GUI

    //Listener de petición de borrado de todos los mensajes
    public void OnIntentoBorrarTodos() {
        ColaMensajes.EncolarMensajeConfirmacion(I18N.GetString("confirmacionborradotodomensajemail"), string.Empty, OnBorrarTodos);
    }

    //Listener de respuesta a mensaje GUI
    public void OnBorrarTodos(bool aceptado) {
        if (aceptado) {
            StartCoroutine(UtilidadesRedMail.BorrarTodos(this.CategoriaActual, OnTodosBorrados));
        } 
    }

    //Listener de mensajes borrados en servidor
    public void OnTodosBorrados(ErrorRedBase error, string dummy) {
        if (!error.isOK) {
            ColaMensajes.EncolarMensajeBasicoServer(error);
            return;
        }

        // Removes the same category that was sent to the server, or everything when no filter is
        // set, then returns to the unfiltered view.
        DatosJugador.Jugador.mensajesMail.Remove(this.CategoriaActual);
        this.OnFiltrarTodos();
    }


    //Listener del botón Ir a
    public void OnIrA() {
        // Passing true makes the message jump straight to its section.
        mensajeEnProceso.OnCambiarSeccion(true);
    }


}


/// <summary>
/// The player's mailbox. Categories are matched by comparing the int stored in each message with
/// the enum's value.
/// </summary>
public class ListaMensajesMail {
    public List<MensajeMail> mensajes;

    public ListaMensajesMail() {
        mensajes = new List<MensajeMail>();
    }

    public List<MensajeMail> GetMensajesCategoria(CategoriasMensajesMail categoria) {
        List<MensajeMail> returnLista = new List<MensajeMail>();
        foreach (MensajeMail mensaje in mensajes) {
            if (mensaje.categoria == (int)categoria)
                returnLista.Add(mensaje);
        }

        return returnLista;
    }

    /// <summary>
    /// A null category returns the total; otherwise only matching messages are counted. For
    /// example, messages in Retos, Retos and Notificacion give 2 when asked for Retos.
    /// </summary>
    public int GetCuentaMensajes(CategoriasMensajesMail? categoria = null) {

        if (categoria == null)
            return mensajes.Count;

        int cuenta = 0;
        foreach (MensajeMail mensaje in mensajes) {
            if (mensaje.categoria == (int)categoria.Value)
                cuenta++;
        }

        return cuenta;
    }

    public int GetCuentaMensajesSinLeer() {
        int cuenta = 0;
        foreach (MensajeMail mensaje in mensajes) {
            if (mensaje.leido == false) cuenta++;
        }

        return cuenta;
    }

    public void Remove(MensajeMail msg) {
        mensajes.Remove(msg);
    }

    /// <summary>
    /// Null means every message, matching the "all" filter in GUIMail.
    /// </summary>
    public void Remove(CategoriasMensajesMail? categoria) {
        if (categoria != null) {
             mensajes.RemoveAll(mail => mail.categoria == (int)categoria.Value);
        } else {
            mensajes.Clear();
        }
      
    }
}

/// <summary>
/// One message as held for the player. fecha is a count of seconds, since it is scaled by
/// 10,000,000 ticks (one second) to build a TimeSpan.
/// </summary>
public class MensajeMail {
    public int id;
    public int idmensaje;
    public string titulo;
    public string cuerpo;
    public int categoria;
    public bool leido;
    public long fecha;
    public ImagenCacheable imagen;
    public string seccion;
    public string subseccion;

    public string resumen {
        get {
            return this.cuerpo;
        }
    }

    /// <summary>
    /// Shows only the largest non-zero unit, singular or plural. fecha 90000 is one day and one
    /// hour, so Days is 1 and the text uses "1" with "dia"; fecha 7200 gives "2" with "horas";
    /// anything under a minute shows as one minute.
    /// </summary>
    public string Fecha {
        get {
            TimeSpan span = new TimeSpan(10000000 * fecha);
            string formatofecha = I18N.GetString("formatofechamensajesmail");

            string units = string.Empty;
            string cuenta = string.Empty;

            if (span.Days > 0) {
                cuenta = span.Days.ToString();
                units = span.Days > 1 ? I18N.GetStringCap("dias") : I18N.GetStringCap("dia");
            } else if (span.Hours > 0) {
                cuenta = span.Hours.ToString();
                units = span.Hours > 1 ? I18N.GetStringCap("horas") : I18N.GetStringCap("hora");
            } else if (span.Minutes > 0) {
                cuenta = span.Minutes.ToString();
                units = span.Minutes > 1 ? I18N.GetStringCap("minutos") : I18N.GetStringCap("minuto");
            } else {
                cuenta = "1";
                units = I18N.GetStringCap("minuto");
            }

            return String.Format(formatofecha, cuenta, units);
        }
    }

    /// <summary>
    /// Used as the sort key for the mail list.
    /// </summary>
    public TimeSpan FechaSpan {
        get {
            return new TimeSpan(10000000 * fecha);
        }
    }

    public void OnCambiarSeccion(bool aceptado) {
        if(!aceptado) return;
    
        if (string.IsNullOrEmpty(seccion) == false) {
            // Already in the target level: only the state changes, and nothing happens when there
            // is no subseccion.
            if (StateManager.loadedLevelName == seccion) {
                if (string.IsNullOrEmpty(subseccion) == false) {
                    StateManager.Instance.currentState = subseccion;
                }
            } else {
                if (string.IsNullOrEmpty(subseccion) == false)
                    PlayerPrefs.SetString("StateManager_InitialState", subseccion);

                StateManager.Instance.LoadLevel(seccion);
            }
        }
    }

}

/// <summary>
/// Inspector-set widgets of the pop-up card, filled by MensajeMailController.Asignar.
/// </summary>
[System.Serializable]
public class WidgetsCartaMail {
    public UILabel lbTitulo;
    public UILabel lbCuerpo;
    public UILabel lbFecha;
    public UISprite spIconoCategoria;
    public UIRemoteTexture spImagenMail;
    public GameObject btnIrA;
    public UITweener Carta;
}

/// <summary>
/// Inspector-set widgets of the side panel: three counters plus the three anchor objects the marker
/// tweens to.
/// </summary>
[System.Serializable]
public class WidgetsPanelIzquierdo {
    public UILabel lbTotalMensajes;
    public UILabel lbMensajesRetos;
    public UILabel lbMensajesNotifiaciones;
    public TweenPosition twMarcador;
    public GameObject PosicionTodos;
    public GameObject PosicionNotificaciones;
    public GameObject PosicionRetos;
}
