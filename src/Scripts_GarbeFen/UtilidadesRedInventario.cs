/*
 * Builds the game server's inventory requests and returns the enumerator that ComunRed.GetDatos
 * produces for each one. Simple calls pass a section and task pair to the short GetDatos overload.
 * Calls that need extra fields fill a form from ComunRed.GenerarPeticionBase with seccion, task
 * and an item field. In every case the caller's typed callback is wrapped by
 * ComunRed.GetJSONCallback, so the reply arrives already parsed into the requested type.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedInventario {

    public static IEnumerator GetInventario (ComunRed.CallbackGen<Inventario> callback)
    {
        return ComunRed.GetDatos("inventario", "getInventario", ComunRed.GetJSONCallback<Inventario>(callback));
    }
    
    /// <summary>
    /// Only the section and task go out, and the reply is read as a plain string.
    /// </summary>
    public static IEnumerator ComprarSlots (ComunRed.CallbackGen<string> callback)
    {
        return ComunRed.GetDatos("inventario", "setComprarSlotsInventario", ComunRed.GetJSONCallback<string>(callback));
    }

    /// <summary>
    /// Uses the same task as ComprarSlots but builds the form by hand so it can add guardar=1, and
    /// the reply is read as a whole Inventario rather than a string.
    /// </summary>
    public static IEnumerator ComprarSlotsYGuardarMateriales (ComunRed.CallbackGen<Inventario> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "inventario");
        form.AddField("task", "setComprarSlotsInventario");
        form.AddField("guardar", "1");
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<Inventario>(callback));
    }
        
    /// <summary>
    /// Sends item.id under the key posicion, unlike the waiting-list tasks below, which send
    /// item.iditem under iditem.
    /// </summary>
    public static IEnumerator BorrarObjeto (MaterialInventario item, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "inventario");
        form.AddField("task", "setEliminarItem");
        form.AddField("posicion", item.id.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));      
    }

    public static IEnumerator EliminarItemEspera (MaterialInventario item, ComunRed.CallbackGen<string> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "inventario");
        form.AddField("task", "setEliminarItemEspera");
        form.AddField("iditem", item.iditem.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<string>(callback));    
    }
    
    /// <summary>
    /// Sends only section and task; no item field is attached.
    /// </summary>
    public static IEnumerator DescartarRestantes (ComunRed.CallbackGen<string> callback)
    {
        return ComunRed.GetDatos("inventario", "setVaciarItemsEspera", ComunRed.GetJSONCallback<string>(callback));    
    }
    
    /// <summary>
    /// Sends item.iditem to setInsertarItemEspera, and the reply is parsed as an InventarioEnEspera
    /// rather than a string.
    /// </summary>
    public static IEnumerator IncorporarItemsInventario (MaterialInventario item, ComunRed.CallbackGen<InventarioEnEspera> callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "inventario");
        form.AddField("task", "setInsertarItemEspera");
        form.AddField("iditem", item.iditem.ToString());
        return ComunRed.GetDatos(form, ComunRed.GetJSONCallback<InventarioEnEspera>(callback));
    }
}
