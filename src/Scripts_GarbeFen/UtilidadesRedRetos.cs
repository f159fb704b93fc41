/*
 * Requests for challenge and tournament matches, plus loading a rival's capture image. GetRivales,
 * GetPartido and SetPartido share one pattern: a non-null tournament id sends seccion torneos with
 * idtorneo, while null sends seccion retos, so each method serves both modes. Boss details come
 * from the carrera section instead. GetImagenRival builds no form. It derives a file name from the
 * rival id and fetches that file from a CDN base URL through ComunRed.GetImagen.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using static Retos;
using JsonFx.Json;

public class UtilidadesRedRetos {
    
    /// <summary>
    /// Only the tournament branch sends condicionesaceptadas, as 1 or 0 from
    /// Config.Cuenta.basesaceptadas read at call time. An empty id_torneo still takes the
    /// tournament branch; only null selects retos.
    /// </summary>
    public static IEnumerator GetRivales (string id_torneo, ComunRed.CallbackGen<Retos.ListaRivales> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        if (id_torneo != null)
        {
            UnityEngine.Debug.Log("Pidiendo rivales para torneo " + id_torneo);
            form.AddField("seccion", "torneos");
            form.AddField("idtorneo", id_torneo);
            form.AddField("condicionesaceptadas", Config.Cuenta.basesaceptadas ? "1" : "0");
        } else
        {
            form.AddField("seccion", "retos");
        }
        form.AddField("task", "getRivales");
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Retos.ListaRivales>(callback));
    }
    
    /// <summary>
    /// Both ids are sent as text, and this call has no tournament variant.
    /// </summary>
    public static IEnumerator GetDetalleRival (int id_rival, int id_juego, ComunRed.CallbackGen<Retos.DetalleRival> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "retos");
        form.AddField("task", "getRival");
        form.AddField("idrival", id_rival.ToString());
        form.AddField("idjuego", id_juego.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Retos.DetalleRival>(callback));
    }

    /// <summary>
    /// Returns the same type as GetDetalleRival, but from the carrera section and without idjuego.
    /// </summary>
    public static IEnumerator GetDetalleBoss(int id_rival, ComunRed.CallbackGen<Retos.DetalleRival> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "carrera");
        form.AddField("task", "getBoss");
        form.AddField("idrival", id_rival.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Retos.DetalleRival>(callback));
    }

    /// <summary>
    /// The opponent and game ids arrive as strings and are sent exactly as given.
    /// </summary>
    public static IEnumerator GetPartido (string id_oponente, string id_juego, string id_torneo, ComunRed.CallbackGen<Retos.StatusGetPartido> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        if (id_torneo != null)
        {
            form.AddField("seccion", "torneos");
            form.AddField("idtorneo", id_torneo);
        } else
        {
            form.AddField("seccion", "retos");
        }
        form.AddField("task", "getPartido");
        form.AddField("idrival", id_oponente);
        form.AddField("idjuego", id_juego);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Retos.StatusGetPartido>(callback));
    }
    
    /// <summary>
    /// The actions are serialized with JsonFx into acciones and sent with resultado, firma and
    /// balonalaolla as 1 or 0. The reply is a ResolucionTrabajo rather than league data.
    /// </summary>
    public static IEnumerator SetPartido (int idpartido, string id_torneo, string resultado, string firma, Retos.DataSetPartido partido, bool balonalaolla, ComunRed.CallbackGen<ResolucionTrabajo> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        string serialized_actions = JsonFx.Json.JsonWriter.Serialize(partido);
        if (id_torneo != null)
        {
            form.AddField("seccion", "torneos");
            form.AddField("idtorneo", id_torneo);
        } else
        {
            form.AddField("seccion", "retos");
        }
        form.AddField("task", "setPartido");
        
        form.AddField("idpartido", idpartido.ToString());
        form.AddField("resultado", resultado);
        form.AddField("firma", firma);
        form.AddField("acciones", serialized_actions);
        form.AddField("balonalaolla", balonalaolla ? 1 : 0);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ResolucionTrabajo>(callback));
    }
    
    /// <summary>
    /// The file name is ComunRed.Md5Sum("capturas_" + rival) plus .png, appended to url_cdn with no
    /// separator, so the base must already end with the path separator. If url_cdn is null or
    /// empty, it falls back to Config.ConfigActual.config.config_cdn_ruta. If ConfigActual is also
    /// null, the method only logs a warning, and url becomes the bare file name.
    /// </summary>
    public static IEnumerator GetImagenRival (string rival, string url_cdn, ComunRed.CallbackImagenRed callback)
    {
        // Create MD5 Hash
        string hash = ComunRed.Md5Sum ("capturas_" + rival) + ".png";

        // Check url
        if (string.IsNullOrEmpty(url_cdn))
        {
            // Get valid config server
            if (Config.ConfigActual != null)
            {
                url_cdn = Config.ConfigActual.config.config_cdn_ruta;
            } else
            {
                UnityEngine.Debug.LogWarning ("ComunRed:GetImagenRival: No pude obtener configuracion valida del CDN");
            }
        }
        
        string url = url_cdn + hash;
        
        return ComunRed.GetImagen (url, callback);
    }
}
