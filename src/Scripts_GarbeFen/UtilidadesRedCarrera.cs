/*
 * Builds the career ("carrera") requests as coroutines for the caller to run. Each method returns
 * the IEnumerator from ComunRed.GetDatos, and the JSON reply reaches the typed callback through
 * ComunRed.GetJSONCallback. GetCarreraCompleta takes no arguments and uses the GetDatos overload
 * that is given the section and task names directly. Every other request starts from
 * ComunRed.GenerarPeticionBase, adds the "seccion" and "task" fields, and then adds its own ids as
 * decimal text.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedCarrera {

    public static IEnumerator GetCarreraCompleta (ComunRed.CallbackGen<Carrera> callback)
    {
        return ComunRed.GetDatos("carrera", "getCarrera", ComunRed.GetJSONCallback<Carrera>(callback));
    }

    public static IEnumerator AvanzarTrabajo (int idtrabajo, ComunRed.CallbackGen<ResolucionTrabajo> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "carrera");
        form.AddField("task", "setAvanzarTrabajo");
        form.AddField("idtrabajo", idtrabajo.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ResolucionTrabajo>(callback));
    }

    public static IEnumerator SetDesbloquearPais (int idpais, ComunRed.CallbackGen<DatosDesbloqueoPais> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "carrera");
        form.AddField("task", "setDesbloquearPais");
        form.AddField("idpais", idpais.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<DatosDesbloqueoPais>(callback));
    }

    /// <summary>
    /// Asks for the match tied to a job (task "getPartido"). The reply uses the same
    /// Retos.StatusGetPartido type as the challenge code.
    /// </summary>
    public static IEnumerator GetTrabajoFinal (int idtrabajo, ComunRed.CallbackGen<Retos.StatusGetPartido> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "carrera");
        form.AddField("task", "getPartido");
        form.AddField("idtrabajo", idtrabajo.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Retos.StatusGetPartido>(callback));
    }

    /// <summary>
    /// Sends a finished job match. The result and its signature are posted exactly as given, the
    /// dataset is written to JSON by JsonFx, and balonALaOlla goes as the int 1 or 0. The reply is
    /// a ResolucionTrabajo, like AvanzarTrabajo's.
    /// </summary>
    public static IEnumerator SetTrabajoFinal (int idtrabajo, string cifrado, string firma, Retos.DataSetPartido dataset, bool balonALaOlla, ComunRed.CallbackGen<ResolucionTrabajo> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        string serialized_actions = JsonFx.Json.JsonWriter.Serialize(dataset);
        form.AddField("seccion", "carrera");
        form.AddField("task", "setPartido");
        form.AddField("idtrabajo", idtrabajo.ToString());
        form.AddField("resultado", cifrado);
        form.AddField("firma", firma);
        form.AddField("acciones", serialized_actions);
        form.AddField("balonalaolla", balonALaOlla ? 1 : 0);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ResolucionTrabajo>(callback));
    }
}
