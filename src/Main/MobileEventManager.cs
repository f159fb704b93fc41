/*
 * Keeps one object alive across scenes that counts sessions, measures time spent away from the app
 * and schedules local inactivity notifications. Pause, quit and the resign/become-active handlers
 * all route into OnApplicationFocus. Losing focus stamps the time and schedules notifications, and
 * regaining focus measures the gap, may start a new session, resets recharges and clears those
 * notifications. Nothing there runs until Awake sets GlobalEnable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MobileEventManager : MonoBehaviour {

    /// <summary>
    /// Stays null until the first loss of focus, so the first focus gain skips the elapsed-time
    /// logic.
    /// </summary>
    private DateTime? prev = null;
    /// <summary>
    /// Static and set true only in Awake, so focus events are ignored before this component has
    /// initialized.
    /// </summary>
    public static bool GlobalEnable = false;

    void Awake()
    {
        DontDestroyOnLoad(this);

        // Launching the app counts as a session, in addition to the long-inactivity returns
        // counted later.
        UpdateSessionCounter();
        PRINOTRA.PushMsgManager.Init();
        Application.RegisterLogCallback(PRINOTRADebug.LogCallback);
        GlobalEnable = true;
		
        Debug.Log("Mobile event manager init!");
    }

    /// <summary>
    /// The string argument is ignored. Unloading unused assets is the only response to the warning.
    /// </summary>
    void MemoryWarning(string dummy)
    {
        Resources.UnloadUnusedAssets();
    }

    void WillResignActive(string dummy)
    {
        OnApplicationFocus(false);
    }

    void DidBecomeActive(string dummy)
    {
        OnApplicationFocus(true);
    }

    void OnApplicationPause(bool pause)
    {
        // A pause is treated as a loss of focus and a resume as a gain.
        OnApplicationFocus(!pause);
    }

    void OnApplicationQuit()
    {
        OnApplicationFocus(false);
    }

    void OnApplicationFocus(bool focus)
    {
        if (GlobalEnable)
        {
            if (focus)
            {
                ApsFlyerWrapper.SetSession();
                
                if (prev != null)
                {
                    // For example, focus lost at 10:00:00 and regained at 10:05:30 gives 330
                    // seconds.
                    TimeSpan time = (DateTime.Now - prev.Value);
                    double secs = time.TotalSeconds;
                    // A new session is counted and inactivity reported only when the gap exceeds
                    // max_tiempo_inactividad and both account and configuration are loaded.
                    if (Config.Cuenta != null && Config.Configuracion != null && secs > Config.Configuracion.max_tiempo_inactividad)
                    {
                        UpdateSessionCounter();
                        StartCoroutine(UtilidadesRedRegistro.SetInactividadUsuario(secs, null));
                    }

                    if (DatosJugador.ExisteInstancia)
                    {
						Debug.Log ("ResetRecargas");
                        DatosJugador.ObtenerDatosJugador().ResetRecargas(secs);
                    }
                }

                //Vaciamos las notificaciones guardadas en la tarjeta de notificaciones
                if (PRINOTRA.PushMsgManager.Ready && Config.Configuracion != null)
                {
                    // The cleared ids must match the scheduled ones: "inactividad" with no
                    // inactividades table, otherwise "inactividad_0" up to one id per table entry.
                    if (Config.Configuracion.inactividades == null)
                    {
                        PRINOTRA.PushMsgManager.ClearLocalNotificationWithId("inactividad");
                    }
                    else
                    {
                        for (int i = 0, c = Config.ConfigActual.config.inactividades.Count; i < c; i++)
                        {
                            string notId = "inactividad_" + i;
                            PRINOTRA.PushMsgManager.ClearLocalNotificationWithId(notId);
                        }
                    }
                }
            }
            else
            {
                prev = DateTime.Now;
                //si tenemos cargada la configuracion y el pushMsgManager esta activo añadimos notificacion
                //de inactividad
                if (PRINOTRA.PushMsgManager.Ready && Config.Configuracion != null)
                {
                    if (Config.Configuracion.inactividades == null)
                    {
                        // Default delay in days, replaced by max_dias_inactividad when that is
                        // positive. With 3, the delay is 3 × 86400 = 259200 seconds.
                        int inactividad = 7;

                        if (Config.ConfigActual != null)
                        {
                            int max_dias = Config.ConfigActual.config.max_dias_inactividad;
                            if (max_dias > 0)
                                inactividad = max_dias;
                        }

                        TimeSpan time_to_notif = new TimeSpan(inactividad, 0, 0, 0);
                        PRINOTRA.PushMsgManager.PushLocalNotification((int)time_to_notif.TotalSeconds, "inactividad", I18N.GetString("mensaje_push_inactividad"), I18N.GetString("mensaje_push_jugar"));
                    }
                    else
                    {
                        int i = 0;
                        foreach (KeyValuePair<string, string[]> inac in Config.ConfigActual.config.inactividades)
                        {

                            int dias = 7;
                            // Each entry's key gives the delay in days.
                            int.TryParse(inac.Key, out dias);

                            string[] keys = inac.Value;
                            if (keys != null)
                            {
                                // Picks one of the entry's message keys at random, since the upper
                                // bound of Random.Range is exclusive.
                                int nkey = UnityEngine.Random.Range(0, keys.Length);
                                string key = keys[nkey];
                                string mensaje = null;
                                if (Config.Localizacion.mensajesinactividad.TryGetValue(key, out mensaje))
                                {
                                    TimeSpan time_to_notif = new TimeSpan(dias, 0, 0, 0);
                                    string jugar = I18N.GetString("mensaje_push_jugar");
                                    PRINOTRA.PushMsgManager.PushLocalNotification((int)time_to_notif.TotalSeconds, "inactividad_" + i, mensaje, jugar);
                                    // The counter advances only when a message was found, so the
                                    // ids stay contiguous from inactividad_0.
                                    ++i;
                                }

                            }
                        }
                    }
                }
            }
        }
    }

    public void UpdateSessionCounter()
    {      
        // Increments the persisted session count. For example, a stored 3 becomes 4.
        int new_session_counter = PlayerPrefs.GetInt("SessionCounter", 0) + 1;
        PlayerPrefs.SetInt("SessionCounter", new_session_counter);

        int rejected_reviews = PlayerPrefs.GetInt("RejectedReviews", 0);
        
        // Asks for a review at sessions 4, 7, 10 and so on. No ReviewDone key may exist and at
        // most 5 reviews may have been rejected. With 4, (4 − 1) % 3 is 0, so RequestReview is
        // set.
        if (!PlayerPrefs.HasKey("ReviewDone") && rejected_reviews <= 5 && new_session_counter > 1 && (new_session_counter - 1) % 3 == 0)
        {
            PlayerPrefs.SetInt("RequestReview", 1);
        }
       
        // Flushes the counter and flag to storage immediately.
        PlayerPrefs.Save();
    }
}
