/*
 * Builds the equipment requests. The lists and the repair-all request need only the section and
 * task names. The actions on a single item go through PeticionObjeto with its id. Repairs reply
 * with an ActualizacionMisiones, while equipping and breaking reply with a string.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedEquipamiento {

    public static IEnumerator GetEquipo (ComunRed.CallbackGen<Equipo> callback)
    {
        return ComunRed.GetDatos("equipamiento", "getEquipo", ComunRed.GetJSONCallback<Equipo>(callback));
    }

    public static IEnumerator GetEquipamiento (ComunRed.CallbackGen<Equipamiento> callback)
    {
        return ComunRed.GetDatos("equipamiento", "getEquipamiento", ComunRed.GetJSONCallback<Equipamiento>(callback));
    }

    public static IEnumerator EquiparObjeto (int idobjeto, ComunRed.CallbackGen<string> callback)
    {
        return PeticionObjeto("setEquiparObjeto", idobjeto, ComunRed.GetJSONCallback<string>(callback));
    }

    public static IEnumerator RomperObjeto (int idobjeto, ComunRed.CallbackGen<string> callback)
    {
        return PeticionObjeto("setRomperObjeto", idobjeto, ComunRed.GetJSONCallback<string>(callback));
    }

    public static IEnumerator RepararObjeto (int idobjeto, ComunRed.CallbackGen<ActualizacionMisiones> callback)
    {
        return PeticionObjeto("setRepararObjeto", idobjeto, ComunRed.GetJSONCallback<ActualizacionMisiones>(callback));
    }

    public static IEnumerator RepararTodo (ComunRed.CallbackGen<ActualizacionMisiones> callback)
    {
        return ComunRed.GetDatos("equipamiento", "setRepararTodo", ComunRed.GetJSONCallback<ActualizacionMisiones>(callback));
    }

    /// <summary>
    /// Shared builder for single-item actions. The callback must already be wrapped with
    /// GetJSONCallback, and the id is posted as decimal text.
    /// </summary>
    static IEnumerator PeticionObjeto (string task, int idobjeto, ComunRed.CallbackRespuesta callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "equipamiento");
        form.AddField("task", task);
        form.AddField("idobjeto", idobjeto.ToString());
        return ComunRed.GetDatos(form, callback);
    }
}
