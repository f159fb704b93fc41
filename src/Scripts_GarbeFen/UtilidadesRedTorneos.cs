/*
 * Tournament requests in the torneos section: the tournament list, read as a Torneo array, and
 * claiming the reward of a finished tournament. That reward reply is read as ContenidoSobre, the
 * same type that a pack purchase returns.
 */
using UnityEngine;
using System.Collections;
using static Torneos;

public class UtilidadesRedTorneos {
    
    public static IEnumerator GetTorneos (ComunRed.CallbackGen<Torneo[]> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "torneos");
        form.AddField("task", "getListado");
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Torneo[]>(callback));
    }
    
    public static IEnumerator RecogerRecomensaTorneo (int idtorneo, ComunRed.CallbackGen<ContenidoSobre> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "torneos");
        form.AddField("task", "setTorneoFinalizado");
        form.AddField("idtorneo", idtorneo.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ContenidoSobre>(callback));
    }
}
