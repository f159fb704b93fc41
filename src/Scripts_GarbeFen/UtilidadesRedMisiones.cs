/*
 * Two read-only mission requests in the misionesgame section: one for the current missions and one
 * for their finished state. Each reply is parsed into its own type through
 * ComunRed.GetJSONCallback.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedMisiones {
    
    public static IEnumerator GetListadoMisiones (ComunRed.CallbackGen<Misiones> callback)
    {
        return ComunRed.GetDatos("misionesgame", "getMisionesActuales", ComunRed.GetJSONCallback<Misiones>(callback));
    }

    public static IEnumerator GetMisionesAcabadas (ComunRed.CallbackGen<DatosJugador.ResultadosMisiones> callback)
    {
        return ComunRed.GetDatos("misionesgame", "getEstadoMision", ComunRed.GetJSONCallback<DatosJugador.ResultadosMisiones>(callback));
    }
}
