/*
 * Fetches the news list with section noticias and task getNoticias and parses the reply into
 * ListaNoticias.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedNews {

    public static IEnumerator GetListaNoticias (ComunRed.CallbackGen<ListaNoticias> callback)
    {
        return ComunRed.GetDatos("noticias", "getNoticias", ComunRed.GetJSONCallback<ListaNoticias>(callback));
    }
}
