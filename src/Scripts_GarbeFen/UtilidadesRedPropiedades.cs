/*
 * Requests for properties in the propiedadesgame section: list the player's properties, buy one,
 * or set one as the active skin. Each request builds a form from ComunRed.GenerarPeticionBase and
 * adds its task. The two write calls also add idpropiedad as text.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedPropiedades {
         
    public static IEnumerator GetPropiedades (ComunRed.CallbackGen<PropiedadesJugador> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "propiedadesgame");
        form.AddField("task", "getListado");
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<PropiedadesJugador>(callback));
    }

    public static IEnumerator ComprarPropiedad (int idPropiedad, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "propiedadesgame");
        form.AddField("task", "setComprar");
        form.AddField("idpropiedad", idPropiedad.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }

    /// <summary>
    /// Sends task setSkin with the same idpropiedad field used for a purchase; only the task
    /// differs from ComprarPropiedad.
    /// </summary>
    public static IEnumerator CambiarPropiedad (int idPropiedad, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "propiedadesgame");
        form.AddField("task", "setSkin");
        form.AddField("idpropiedad", idPropiedad.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }
}
