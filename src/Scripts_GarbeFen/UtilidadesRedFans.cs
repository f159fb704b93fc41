/*
 * Builds the fans-section requests: fan info, adding a fan by code, email invitations, gifts
 * received, a fan's visit data, and sending a gift to another character. Each method returns a
 * GetDatos coroutine whose JSON reply is converted to the named type before it reaches the
 * callback.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedFans {

    public static IEnumerator GetInfoFans (ComunRed.CallbackGen<InfoFans> callback)
    {
        return ComunRed.GetDatos("fans", "getInfoFans", ComunRed.GetJSONCallback<InfoFans>(callback));
    }

    public static IEnumerator AgregarFan (string codigo, ComunRed.CallbackGen<ResultadoAgregarFan> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "fans");
        form.AddField("task", "setAgregarFan");
        form.AddField("codigo", codigo);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ResultadoAgregarFan>(callback));
    }

    public static IEnumerator InvitarEmail (string email, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "fans");
        form.AddField("task", "setInvitarEmail");
        form.AddField("email", email);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }

    public static IEnumerator GetInfoRegalos (ComunRed.CallbackGen<InfoRegalos> callback)
    {
        return ComunRed.GetDatos("fans", "getRegalos", ComunRed.GetJSONCallback<InfoRegalos>(callback));
    }

    public static IEnumerator SetRecogerRegalo (int idregalo, ComunRed.CallbackGen<ContenidoRegalo> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "fans");
        form.AddField("task", "setRecogerRegalo");
        form.AddField("idregalo", idregalo.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ContenidoRegalo>(callback));
    }

    /// <summary>
    /// The visit is identified by the visited character's id, not by the local player's id.
    /// </summary>
    public static IEnumerator GetDatosFanVisita (int idpersonaje, ComunRed.CallbackGen<DatosFanVisita> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "fans");
        form.AddField("task", "getDatosVisita");
        form.AddField("idpersonaje", idpersonaje.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<DatosFanVisita>(callback));
    }

    /// <summary>
    /// The gift is placed at a horizontal position. The reply is the sender's updated Inventario,
    /// because the sent item leaves it.
    /// </summary>
    public static IEnumerator EnviarRegalo (int idpersonaje, float posicionX, int iditem, ComunRed.CallbackGen<Inventario> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "fans");
        form.AddField("task", "setEnviarRegalo");
        form.AddField("idpersonaje", idpersonaje.ToString());
        // InvariantCulture keeps a dot as the decimal mark whatever the device locale, so 12.5 is
        // sent as "12.5" and not as "12,5" under Spanish settings.
        form.AddField("x", posicionX.ToString(System.Globalization.CultureInfo.InvariantCulture));
        form.AddField("iditem", iditem.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Inventario>(callback));
    }
}
