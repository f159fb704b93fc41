/*
 * Requests for player data: skills, resources and physique, plus an energy recharge and an upload
 * of a PNG capture of the character. Reads either pass a section and task to ComunRed.GetDatos or,
 * in GetHabilidades, only a section. Writes build a form from ComunRed.GenerarPeticionBase and add
 * their payload. Every reply is handed to the caller's typed callback through
 * ComunRed.GetJSONCallback.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedJugador {

    /// <summary>
    /// Uses the GetDatos overload that takes only a section, so no task field is set here.
    /// </summary>
    public static IEnumerator GetHabilidades (ComunRed.CallbackGen<Jugador_Habilidades> callback)
    {
        return ComunRed.GetDatos("skills", ComunRed.GetJSONCallback<Jugador_Habilidades>(callback));
    }

    /// <summary>
    /// The whole Jugador_Habilidades object is serialized to JSON with JsonFx and sent as a single
    /// puntos field.
    /// </summary>
    public static IEnumerator SetPuntosHabilidades (Jugador_Habilidades incremento, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        string hab_serialized = JsonFx.Json.JsonWriter.Serialize(incremento);
        form.AddField("seccion", "skills");
        form.AddField("task", "setPuntos");
        form.AddField("puntos", hab_serialized);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }
            
    public static IEnumerator GetRecursos (ComunRed.CallbackGen<Jugador_Recursos> callback)
    {
        return ComunRed.GetDatos("home", "getRecursos", ComunRed.GetJSONCallback<Jugador_Recursos>(callback));
    }

    /// <summary>
    /// The bytes go out as a multipart file field named contenido, with file name contenido.png and
    /// type image/png; nothing here checks that they really are a PNG.
    /// </summary>
    public static IEnumerator SetCapturaPersonaje (byte[] bytes, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "home");
        form.AddField("task", "setCapturaPersonaje");
        form.AddBinaryData("contenido", bytes, "contenido.png", "image/png");
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }
    
    /// <summary>
    /// This call is sent under the tienda section, not home.
    /// </summary>
    public static IEnumerator RecargaEnergia (ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "tienda");
        form.AddField("task", "setRecargaEnergia");
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }
    
    public static IEnumerator GetFisico (ComunRed.CallbackGen<Jugador_Fisico> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "home");
        form.AddField("task", "getFisico");
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Jugador_Fisico>(callback));
    }
}
