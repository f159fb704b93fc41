/*
 * Requests the starting configuration and language changes from the server's "config" section. The
 * nested classes are the JSON shapes that GetJSONCallback fills from the replies. Each method
 * returns a GetDatos coroutine for the caller to run.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedConfig {

    public class ConfigInicialCompleta {
        public Config.ConfigStatus status;
        public DatosJugador.DatosIniciales datosiniciales;
    }

    public class ConfigInicialSesgada {
        public Config.ConfigData config;
        public Config.DatosCuenta cuenta;
        public DatosJugador.DatosIniciales datosiniciales;
    }

    /// <summary>
    /// Reply to a language change: new localized texts plus the player's starting data and
    /// resources, all in the new language.
    /// </summary>
    public class DatosCambioIdioma {
        public Config.DatosLocalizacion localizacion;
        public DatosJugador.DatosIniciales iniciales;
        public Jugador_Recursos recursos;
    }

    public class Pais {
        public string texto;
    }

    public static IEnumerator GetConfig (ComunRed.CallbackGen<ConfigInicialCompleta> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "config");
        form.AddField("task", "getConfig");
        // The first config is asked for in the device's language, as reported by
        // PRINOTRA.PlatformInfo. CambiarIdioma sends an explicitly chosen locale instead.
        form.AddField("idioma", PRINOTRA.PlatformInfo.SystemLanguage);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ConfigInicialCompleta>(callback));
    }

    public static IEnumerator CambiarIdioma (string locale, ComunRed.CallbackGen<DatosCambioIdioma> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "config");
        form.AddField("task", "setIdioma");
        form.AddField("idioma", locale);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<DatosCambioIdioma>(callback));
    }
}
