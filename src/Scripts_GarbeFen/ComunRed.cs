/*
 * Builds the common POST form (session, device uid, version), sends it through WebRequestManager
 * to the master URL, and waits for the reply in a coroutine. The reply is first read as untyped
 * Respuesta. That step updates the shared tip, special offer, completed-missions flag and session
 * token, and maps estado to a ServerStatusCode. A non-OK status is stored in PlayerPrefs and
 * reported through ServerStatusCallback. Only then does the caller's callback get the raw text,
 * which GetJSONCallback parses again as Respuesta<T> to extract datos.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using JsonFx.Json;
using PRINOTRA;

// Cliente del servidor de juego: POST del formulario a MasterURL por WebRequestManager,
// respuesta JSON en el sobre { estado, error, datos, consejo, ofertaespecial, misionescompletadas, sesion }.
public class ComunRed {

    /// <summary>
    /// Callback that receives the already deserialized datos together with the error.
    /// </summary>
    public delegate void CallbackGen<T> (ErrorRedBase error, T respuesta);
    public delegate void CallbackRespuesta (ErrorRedBase error, string texto);
    public delegate void CallbackImagenRed (ErrorRedBase error, Texture2D imagen);
    public delegate void ServerStatusDelegate (int open, ServerStatusCode status, ErrorRedBase error);

    // Se guardan en PlayerPrefs ("BeALegend.StatusCode"); GUILogin guarda -8 para la sesion cerrada.
    public enum ServerStatusCode {
        OK = 0,
        OBSOLETE_VERSION = -1,
        CLOSED_GAME = -2,
        USER_BLOCKED = -3,
        USER_IS_CHEATER = -4,
        DISCONNECTED = -5,
        NO_SECTION = -6,
        DEVICE_UID_MISMATCH = -7,
        SESSION_CLOSED = -8,
        NEEDS_LOGIN = -9,
        USER_NOT_EXISTS = -10
    }

    public class Respuesta {
        public int estado;
        public ErrorRedBase error;
        public Tip consejo;
        public OfertaEspecial ofertaespecial;
        public bool misionescompletadas;
        public string sesion;
    }

    public class Respuesta<T> : Respuesta {
        public T datos;
    }

    /// <summary>
    /// Global hook called on any non-OK status; its open argument is 0 for CLOSED_GAME and 1
    /// otherwise.
    /// </summary>
    public static ServerStatusDelegate ServerStatusCallback;
    public static Tip consejo;
    public static OfertaEspecial ofertaespecial;
    public static bool flgMisionesCompletadas;
    /// <summary>
    /// Sent with every request and replaced whenever a reply carries a non-empty session.
    /// </summary>
    public static string Sesion;

    public static string ServerURL {
        get { return BALF_Settings.Instance.MasterURL; }
    }

    public static int IdPersonaje {
        get { return Config.Cuenta != null ? Config.Cuenta.idpersonaje : 0; }
    }

    public static WWWForm GenerarPeticionBase ()
    {
        WWWForm form = new WWWForm();
        // Before any session exists, an empty value is sent.
        form.AddField("sesion", Sesion != null ? Sesion : string.Empty);
        form.AddField("uid", PlatformInfo.DeviceUUID);
        form.AddField("version", BALF_Settings.Instance.GetVersionString(false));
        return form;
    }

    public static IEnumerator GetDatos (string seccion, CallbackRespuesta cb)
    {
        WWWForm form = GenerarPeticionBase();
        form.AddField("seccion", seccion);
        // GetDatos is an iterator, so nothing is sent until the returned enumerator is run, for
        // example as a coroutine.
        return GetDatos(form, cb);
    }

    public static IEnumerator GetDatos (string seccion, string task, CallbackRespuesta cb)
    {
        WWWForm form = GenerarPeticionBase();
        form.AddField("seccion", seccion);
        form.AddField("task", task);
        return GetDatos(form, cb);
    }

    public static IEnumerator GetDatos (WWWForm form, CallbackRespuesta cb)
    {
        // Locals filled in by the request callback and polled once per frame by the loop below.
        bool hecho = false;
        string texto = null;
        string fallo = null;
        WebRequestManager.Instance.Request(ServerURL, form, delegate (WebRequestManager.WebRequestStatus status, string text, string error) {
            hecho = true;
            texto = text;
            if (status != WebRequestManager.WebRequestStatus.DONE)
                fallo = error;
        });
        while (!hecho)
            yield return null;

        // The defaults describe a transport failure and are overwritten when the request
        // completed.
        ServerStatusCode estado = ServerStatusCode.DISCONNECTED;
        ErrorRedBase err = new ErrorRedBase { codigo = (int)estado, titulo = "ERROR", mensaje = fallo };
        if (fallo == null)
        {
            Respuesta r = JsonReader.Deserialize<Respuesta>(texto);
            estado = (ServerStatusCode)r.estado;
            // A reply without an error object counts as OK; if estado is still non-OK, codigo
            // takes the raw value, for example -3 for USER_BLOCKED.
            err = r.error != null ? r.error : ErrorRedBase.CrearOK();
            if (err.isOK && estado != ServerStatusCode.OK)
                err.codigo = r.estado;
            // Tip and offer are replaced only when present, so earlier ones persist; the missions
            // flag is overwritten by every reply.
            if (r.consejo != null)
                consejo = r.consejo;
            if (r.ofertaespecial != null)
                ofertaespecial = r.ofertaespecial;
            flgMisionesCompletadas = r.misionescompletadas;
            if (!string.IsNullOrEmpty(r.sesion))
                Sesion = r.sesion;
        }
        else
        {
            // On transport failure the callback receives null text, which GetJSONCallback turns
            // into default(T).
            texto = null;
        }

        if (estado != ServerStatusCode.OK)
        {
            PlayerPrefs.SetInt("BeALegend.StatusCode", (int)estado);
            if (ServerStatusCallback != null)
                ServerStatusCallback(estado == ServerStatusCode.CLOSED_GAME ? 0 : 1, estado, err);
        }
        // The caller's callback runs last, after the shared state and the status handling are
        // done.
        if (cb != null)
            cb(err, texto);
    }

    public static CallbackRespuesta GetJSONCallback<T> (CallbackGen<T> callback)
    {
        return delegate (ErrorRedBase error, string texto) {
            if (callback == null)
                return;
            T datos = default(T);
            // With null text the callback gets default(T), null for reference types, plus the
            // error unchanged.
            if (texto != null)
                datos = JsonReader.Deserialize<Respuesta<T>>(texto).datos;
            callback(error, datos);
        };
    }

    /// <summary>
    /// cb is called without a null check, so a callback is required here.
    /// </summary>
    public static IEnumerator GetImagen (string url, CallbackImagenRed cb)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
            cb(ErrorRedBase.CrearOK(), www.texture);
        else
            cb(new ErrorRedBase { codigo = (int)ServerStatusCode.DISCONNECTED, titulo = "ERROR", mensaje = www.error }, null);
    }

    public static string Md5Sum (string texto)
    {
        // MD5 of the UTF-8 bytes, written as 32 lowercase hex characters, two per byte: 0x0A gives
        // "0a".
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(texto));
        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
            sb.Append(b.ToString("x2"));
        return sb.ToString();
    }
}
