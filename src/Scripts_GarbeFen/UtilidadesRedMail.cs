/*
 * Mail requests: list messages, mark one as read, delete one, or delete all. The per-message calls
 * send both mail.id and mail.idmensaje taken from the MensajeMail. BorrarTodos can limit the
 * deletion to one category. Replies reach the caller through ComunRed.GetJSONCallback.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedMail {

    public static IEnumerator GetListaMails (ComunRed.CallbackGen<ListaMensajesMail> callback)
    {
        return ComunRed.GetDatos("mensajes", "getMensajes", ComunRed.GetJSONCallback<ListaMensajesMail>(callback));
    }

    public static IEnumerator SetMailLeido (MensajeMail mail, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "mensajes");
        form.AddField("task", "setLeido");
        form.AddField("id", mail.id.ToString());
        form.AddField("idmensaje", mail.idmensaje.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }

    public static IEnumerator BorrarMensaje (MensajeMail mail, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "mensajes");
        form.AddField("task", "setDelMensaje");
        form.AddField("id", mail.id.ToString());
        form.AddField("idmensaje", mail.idmensaje.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }

    /// <summary>
    /// When categoria is null, the categoria field is left out entirely. Otherwise the enum's
    /// integer value is sent as text; for example, a member with value 3 is sent as "3".
    /// </summary>
    public static IEnumerator BorrarTodos (CategoriasMensajesMail? categoria, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "mensajes");
        form.AddField("task", "setBorrarTodos");
        if (categoria != null)
        {
            form.AddField("categoria", ((int)categoria).ToString());
        }
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }
}
