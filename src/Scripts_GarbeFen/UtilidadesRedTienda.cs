/*
 * Shop requests: listing objects and packs, refreshing the object list, buying objects and packs,
 * and handling catalog purchases. The dinero flag picks between the Creditos and Escudos variants
 * of the catalog and purchase tasks. SetCompra returns a Tienda.Transaccion. ValidarCompra and
 * CancelarCompra each take an idtransaccion and close a purchase, one with receipt data and the
 * other with an error text.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedTienda {
    
    public static IEnumerator GetObjetosTienda (ComunRed.CallbackGen<Tienda> callback)
    {
        return ComunRed.GetDatos("tienda", "getObjetos", ComunRed.GetJSONCallback<Tienda>(callback));
    }

    public static IEnumerator GetListaSobres (ComunRed.CallbackGen<Tienda> callback)
    {
        return ComunRed.GetDatos("tienda", "getSobres", ComunRed.GetJSONCallback<Tienda>(callback));
    }

    /// <summary>
    /// Sends task setRecargarObjetos and gets the refreshed Tienda back in the same reply.
    /// </summary>
    public static IEnumerator ActualizarObjetosConEscudos (ComunRed.CallbackGen<Tienda> callback)
    {
        return ComunRed.GetDatos("tienda", "setRecargarObjetos", ComunRed.GetJSONCallback<Tienda>(callback));
    }

    public static IEnumerator ComprarObjetoTienda (int idObjeto, ComunRed.CallbackGen<ResultadoCompraItem> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "tienda");
        form.AddField("task", "setComprarObjeto");
        form.AddField("idobjeto", idObjeto.ToString());        
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ResultadoCompraItem>(callback));
    }
    
    public static IEnumerator ComprarSobre (int idSobre, ComunRed.CallbackGen<ContenidoSobre> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "tienda");
        form.AddField("task", "setComprarSobre");
        form.AddField("idsobre", idSobre.ToString());     
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<ContenidoSobre>(callback));
    }
    
    /// <summary>
    /// When dinero is true the task is getCatalogoCreditos, otherwise getCatalogoEscudos; either
    /// way the reply is a CambioPaquete array.
    /// </summary>
    public static IEnumerator GetCatalogo (bool dinero, ComunRed.CallbackGen<CambioPaquete[]> callback)
    {
        return ComunRed.GetDatos("tienda", dinero ? "getCatalogoCreditos" : "getCatalogoEscudos", ComunRed.GetJSONCallback<CambioPaquete[]>(callback));
    }
    
    /// <summary>
    /// Uses the same dinero switch as GetCatalogo, choosing setCompraCreditos or setCompraEscudos,
    /// and sends id_producto exactly as given.
    /// </summary>
    public static IEnumerator SetCompra (bool dinero, string id_producto, ComunRed.CallbackGen<Tienda.Transaccion> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "tienda");
        form.AddField("task", dinero ? "setCompraCreditos" : "setCompraEscudos");
        form.AddField("idproducto", id_producto);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Tienda.Transaccion>(callback));
    }
    
    /// <summary>
    /// recibo is the only field added with an explicit UTF-8 encoding. The separate receipt value
    /// goes under the key receiptdata. idtransaccion and estado use the int overload of AddField.
    /// </summary>
    public static IEnumerator ValidarCompra (int idtransaccion, string recibo, string receipt, string firma, int estado, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "tienda");
        form.AddField("task", "validarCompra");
        form.AddField("idtransaccion", idtransaccion);
        form.AddField("estado", estado);
        form.AddField("recibo", recibo, System.Text.Encoding.UTF8);
        form.AddField("firma", firma);
        form.AddField("receiptdata", receipt);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }

    /// <summary>
    /// A null errorcompra is sent as an empty string, so the errorcompra field is always present.
    /// </summary>
    public static IEnumerator CancelarCompra (int idtransaccion, string errorcompra, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "tienda");
        form.AddField("task", "cancelarCompra");
        form.AddField("idtransaccion", idtransaccion);
        form.AddField("errorcompra", errorcompra == null ? string.Empty : errorcompra);
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));
    }
}
