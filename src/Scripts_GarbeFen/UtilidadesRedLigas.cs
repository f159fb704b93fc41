/*
 * Requests for leagues and cups: reading the league, fetching and reporting matches, leaving a
 * league, confirming cup rounds, collecting rewards and answering team offers. Several methods
 * take a copa or premiocopa flag. That flag switches seccion between copa and ligas while the
 * fields stay the same, so one method serves both competitions. Match reports serialize the action
 * data with JsonFx and send it together with the result and firma. Each form starts from
 * ComunRed.GenerarPeticionBase, and each reply is parsed by ComunRed.GetJSONCallback into the
 * caller's type.
 */
using UnityEngine;
using System.Collections;
using static Retos;
using JsonFx.Json;

public class UtilidadesRedLigas {
    
    /// <summary>
    /// Uses task getLiga like GetLiga, but attaches a finished match taken from datos, so a single
    /// request reports the result and returns the updated Liga. Note that datos.idtorneo is the
    /// value sent under idliga.
    /// </summary>
    public static IEnumerator GetLigaConPartidoPerdido (Retos.DatosFinPartido datos, ComunRed.CallbackGen<Liga> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        string serialized_actions = JsonFx.Json.JsonWriter.Serialize(datos.partido);
        form.AddField("seccion", "ligas");
        form.AddField("task", "getLiga");
        form.AddField("idpartido", datos.idpartido.ToString());
        form.AddField("resultado", datos.resultado);
        form.AddField("firma", datos.firma);
        form.AddField("acciones", serialized_actions);
        form.AddField("idliga", datos.idtorneo.ToString());
        form.AddField("tocacopa", datos.tocacopa.ToString());
        // The int overload of AddField is used here, so the field is the text 1 or 0 rather than
        // True or False.
        form.AddField("balonalaolla", datos.balonalaolla ? 1 : 0);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Liga>(callback));
    }
    
    public static IEnumerator GetLiga (ComunRed.CallbackGen<Liga> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "ligas");
        form.AddField("task", "getLiga");
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Liga>(callback));
    }

    public static IEnumerator AbandonarLiga (int idliga, ComunRed.CallbackGen<Liga> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "ligas");
        form.AddField("task", "setAbandonarLiga");
        form.AddField("idliga", idliga.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Liga>(callback));
    }
    
    /// <summary>
    /// When copa is true, seccion is copa; when false, it is ligas. The idliga field is sent the
    /// same way in both cases.
    /// </summary>
    public static IEnumerator GetPartidoLiga (int idliga, bool copa, ComunRed.CallbackGen<StatusGetPartido> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", copa ? "copa" : "ligas");
        form.AddField("task", "getPartido");
        form.AddField("idliga", idliga.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<StatusGetPartido>(callback));
    }

    /// <summary>
    /// Sends the same fields as GetLigaConPartidoPerdido except tocacopa, with seccion chosen by
    /// copa. The reply is a Liga.DatosAvanceJornada rather than a whole Liga.
    /// </summary>
    public static IEnumerator SetPartido (int idpartido, int idliga, bool copa, string resultado, string firma, Retos.DataSetPartido partido, bool balonalaolla, ComunRed.CallbackGen<Liga.DatosAvanceJornada> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        string serialized_actions = JsonFx.Json.JsonWriter.Serialize(partido);
        form.AddField("seccion", copa ? "copa" : "ligas");
        form.AddField("task", "setPartido");
        
        form.AddField("idpartido", idpartido.ToString());
        form.AddField("resultado", resultado);
        form.AddField("firma", firma);
        form.AddField("acciones", serialized_actions);
        form.AddField("idliga", idliga.ToString());
        form.AddField("balonalaolla", balonalaolla ? 1 : 0);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Liga.DatosAvanceJornada>(callback));
    }
    
    /// <summary>
    /// Always uses the copa section; there is no league variant of this call.
    /// </summary>
    public static IEnumerator CompletarRonda (int idliga, ComunRed.CallbackGen<Liga.DatosAvanceJornada> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "copa");
        form.AddField("task", "confirmarVisionRondaProcesada");
        form.AddField("idliga", idliga.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Liga.DatosAvanceJornada>(callback));
    }

    /// <summary>
    /// premiocopa picks the section and the task together: true gives copa with setCopaFinalizada,
    /// false gives ligas with setLigaFinalizada.
    /// </summary>
    public static IEnumerator RecogerRecompensas (int idliga, bool premiocopa, ComunRed.CallbackGen<RecogidoPremioLiga> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", premiocopa ? "copa" : "ligas");
        form.AddField("task", premiocopa ? "setCopaFinalizada" : "setLigaFinalizada");
        form.AddField("idliga", idliga.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<RecogidoPremioLiga>(callback));
    }

    /// <summary>
    /// idequipo goes out as idequiponuevo and aceptar as 1 or 0 in aceptado, both through the int
    /// overload of AddField.
    /// </summary>
    public static IEnumerator SeleccionarOferta (int idequipo, bool aceptar, ComunRed.CallbackGen<Liga> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "ligas");
        form.AddField("task", "seleccionarOferta");
        form.AddField("idequiponuevo", idequipo);
        form.AddField("aceptado", aceptar ? 1 : 0);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Liga>(callback));
    }

}
