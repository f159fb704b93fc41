/*
 * Builds the coupon-section requests: redeeming a typed code and claiming a reward for watching a
 * video. Both return a RecompensaMision.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedCupones {

    public static IEnumerator CanjearCupon (string codigo, ComunRed.CallbackGen<RecompensaMision> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "cupones");
        form.AddField("task", "setCanjearCupon");
        form.AddField("codigo", codigo);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<RecompensaMision>(callback));
    }

    public static IEnumerator SetRecompensaVideo (string itemkey, int timestamp, ComunRed.CallbackGen<RecompensaMision> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "cupones");
        form.AddField("task", "setRecompensaVideo");
        form.AddField("itemkey", itemkey);
        // The timestamp goes through WWWForm's int overload, so the caller supplies it as a whole
        // number.
        form.AddField("timestamp", timestamp);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<RecompensaMision>(callback));
    }
}
