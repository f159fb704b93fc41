/*
 * Account requests: login by user and password, linking a PRINOTRA account, Facebook login,
 * registration, logout, a name check, character creation, ping, first team offers and idle-time
 * reports. Most of these attach the push-message token read through PushMsgToken. That property
 * asks PRINOTRA.PushMsgManager on every read and falls back to an empty string when the manager is
 * not available. Passwords pass through ComunRed.Md5Sum before they are sent. Facebook fields are
 * encrypted with CryptoManager and signed. LogOut deletes a PlayerPrefs key before building its
 * request.
 */
using UnityEngine;
using System.Collections;
using PRINOTRA;

public class UtilidadesRedRegistro {

    /// <summary>
    /// Holds the last token read by PushMsgToken and is overwritten on every read; nothing here
    /// reads it otherwise.
    /// </summary>
    private static string deviceToken;

    /// <summary>
    /// Public and starts as null; no method here reads or sets it.
    /// </summary>
    public static string TicketActual = null;

    /// <summary>
    /// Reads the token fresh on each access instead of reusing deviceToken, so a token that becomes
    /// available later is picked up by the next request.
    /// </summary>
    private static string PushMsgToken {
        get {
            if (PRINOTRA.PushMsgManager.Available)
                deviceToken = PRINOTRA.PushMsgManager.Token;
            else
                deviceToken = string.Empty;

            return deviceToken;
        }
    }

    /// <summary>
    /// Removes the PlayerPrefs key UtilidadesRedRegistro:TokenSent; nothing here writes that key.
    /// </summary>
    private static void ClearToken ()
    {
        PlayerPrefs.DeleteKey ("UtilidadesRedRegistro:TokenSent");
    }

    /// <summary>
    /// Adds the token field with whatever value it receives. PushMsgToken gives an empty string
    /// when the manager is unavailable, so the field is then present but empty.
    /// </summary>
    private static void TryPushToken (WWWForm form, string token)
    {
        form.AddField ("token", token);
    }

    /// <summary>
    /// The password is put in the form only as ComunRed.Md5Sum(pass), never as the raw text, and
    /// the system language goes along as idioma.
    /// </summary>
    public static IEnumerator GetLogin (string user, string pass, string method, ComunRed.CallbackGen<UtilidadesRedConfig.ConfigInicialCompleta> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "setLogin");
        form.AddField("usuario", user);
        form.AddField("contrasena", ComunRed.Md5Sum(pass));
        form.AddField("idioma", PlatformInfo.SystemLanguage);
        TryPushToken(form, PushMsgToken);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<UtilidadesRedConfig.ConfigInicialCompleta>(callback));
    }

    /// <summary>
    /// Handles credentials the same way as GetLogin but sends no idioma, and the reply is read as a
    /// single int.
    /// </summary>
    public static IEnumerator EnlazarCuentaPRINOTRA (string user, string pass, string method, ComunRed.CallbackGen<int> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "setEnlazarPRINOTRA");
        form.AddField("usuario", user);
        form.AddField("contrasena", ComunRed.Md5Sum(pass));    
        TryPushToken(form, PushMsgToken);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<int>(callback));
    }

    /// <summary>
    /// Turns null into an empty string, so the later Encrypt and string.Format calls always receive
    /// a string.
    /// </summary>
    static string NoNull (string input)
    {
        return input != null ? input : string.Empty;
    }
    /// <summary>
    /// Each Facebook value is normalized with NoNull, encrypted with CryptoManager.Encrypt under
    /// CryptoManager.GlobalKey, and sent under its own key. A signature is then built over the
    /// plain values, and the push token is added last.
    /// </summary>
    public static IEnumerator GetLoginFacebook (string token, string email, string username, string userid, string completename, string checkids, ComunRed.CallbackGen<UtilidadesRedConfig.ConfigInicialCompleta> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "setFacebook");

        // Normalizar datos a cadena vacia
        token = NoNull(token);
        email = NoNull(email);
        username = NoNull(username);
        completename = NoNull(completename);
        userid = NoNull(userid);

        string secretkey = CryptoManager.GlobalKey;
        form.AddField("token_fb", CryptoManager.Encrypt(token, secretkey));
        form.AddField("fb_mail", CryptoManager.Encrypt(email, secretkey));
        form.AddField("username_fb", CryptoManager.Encrypt(username, secretkey));
        form.AddField("fb_name", CryptoManager.Encrypt(completename, secretkey));
        form.AddField("user_fb", CryptoManager.Encrypt(userid, secretkey));
        form.AddField("idioma", PlatformInfo.SystemLanguage);

        // The signature is built in three steps: join the five plain values and
        // CryptoManager.GlobalSig1 with colons, encrypt that string with the same key, then take
        // ComunRed.Md5Sum of the result. The joined order is
        // token:email:username:completename:userid:sig, which puts the name before the id, unlike
        // the order the fields were added. Changing that order or the separator changes
        // fbsignature.
        string signtoken = string.Format("{0}:{1}:{2}:{3}:{4}:{5}", token, email, username, completename, userid, CryptoManager.GlobalSig1);
        signtoken = CryptoManager.Encrypt(signtoken, secretkey);
        signtoken = ComunRed.Md5Sum(signtoken);
        form.AddField("fbsignature", signtoken);

        // checkids is left out when it is null or empty, and it is never part of the signature.
        if (!string.IsNullOrEmpty(checkids))
            form.AddField("checkids", checkids);      
        
        TryPushToken(form, PushMsgToken);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<UtilidadesRedConfig.ConfigInicialCompleta>(callback));
    }

    public static IEnumerator GetRegistro (ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "setDatos");
        TryPushToken(form, PushMsgToken);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }

    /// <summary>
    /// ClearToken runs before GetDatos is called, so the PlayerPrefs key is removed whatever the
    /// server later replies.
    /// </summary>
    public static IEnumerator LogOut (ComunRed.CallbackGen<Config.DatosLocalizacion> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "setLogout");
        form.AddField("idioma", PlatformInfo.SystemLanguage);
        ClearToken();
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Config.DatosLocalizacion>(callback));
    }

    /// <summary>
    /// Sends the candidate name and reads the reply as a bool.
    /// </summary>
    public static IEnumerator GetNombre (string nombre, ComunRed.CallbackGen<bool> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "getNombre");
        form.AddField("nombre", nombre);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<bool>(callback));
    }

    /// <summary>
    /// Sends the character fields through the int overload of AddField. Unlike SetPersonaje, this
    /// call also sends idioma. It adds the token only when PushMsgManager.Token is not null,
    /// reading the manager directly instead of through PushMsgToken, so no Available check is made
    /// here.
    /// </summary>
    public static IEnumerator SetPersonajeAnonimo (
        int cabeza, 
        int piel, 
        int pelo, 
        int colorpelo, 
        int barba, 
        int edad,
        int posicion, 
        string pais, 
        int dorsal, 
        string nombre, 
        int equipamiento,
        int idequipo,
        ComunRed.CallbackGen<UtilidadesRedConfig.ConfigInicialSesgada> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "setPersonajeAnonimo");
        form.AddField("cabeza", cabeza);
        form.AddField("piel", piel);
        form.AddField("pelo", pelo);
        form.AddField("colorpelo", colorpelo);
        form.AddField("barba", barba);
        form.AddField("edad", edad);
        form.AddField("idposicion", posicion);
        form.AddField("pais", pais);
        form.AddField("dorsal", dorsal);
        form.AddField("nombre", nombre);
        form.AddField("conjuntoropa", equipamiento);
        form.AddField("idequipo", idequipo);
        form.AddField("idioma", PlatformInfo.SystemLanguage);
        if(PushMsgManager.Token != null)
        {
            form.AddField("token", PushMsgManager.Token);
        }
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<UtilidadesRedConfig.ConfigInicialSesgada>(callback));
    }
    
    /// <summary>
    /// Sends the same character fields as SetPersonajeAnonimo under task setPersonaje, but with no
    /// idioma and no push token.
    /// </summary>
    public static IEnumerator SetPersonaje (
        int cabeza, 
        int piel, 
        int pelo, 
        int colorpelo, 
        int barba, 
        int edad,
        int posicion, 
        string pais, 
        int dorsal, 
        string nombre, 
        int equipamiento,
        int idequipo,
        ComunRed.CallbackGen<UtilidadesRedConfig.ConfigInicialSesgada> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "setPersonaje");
        form.AddField("cabeza", cabeza);
        form.AddField("piel", piel);
        form.AddField("pelo", pelo);
        form.AddField("colorpelo", colorpelo);
        form.AddField("barba", barba);
        form.AddField("edad", edad);
        form.AddField("idposicion", posicion);
        form.AddField("pais", pais);
        form.AddField("dorsal", dorsal);
        form.AddField("nombre", nombre);
        form.AddField("idequipo", idequipo);
        form.AddField("conjuntoropa", equipamiento);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<UtilidadesRedConfig.ConfigInicialSesgada>(callback));
    }

    /// <summary>
    /// Passes null as the callback, so no parsed reply is handed back to anyone.
    /// </summary>
    public static IEnumerator Ping ()
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "ping");
        return ComunRed.GetDatos(form, null);
    }

    /// <summary>
    /// idliga is sent through the int overload of AddField, and the reply is an array of
    /// Liga.OfertaEquipo.
    /// </summary>
    public static IEnumerator GetOfertasIniciales (int idliga, ComunRed.CallbackGen<Liga.OfertaEquipo[]> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "getOfertasIniciales");
        form.AddField("idliga", idliga);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Liga.OfertaEquipo[]>(callback));
    }
        
    /// <summary>
    /// The idle time in seconds is sent as the text from double.ToString; for example, 90 is sent
    /// as "90".
    /// </summary>
    public static IEnumerator SetInactividadUsuario (double segundos, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "registro");
        form.AddField("task", "setInactividadUsuario");
        form.AddField("tiempoinactivo", segundos.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }
}
