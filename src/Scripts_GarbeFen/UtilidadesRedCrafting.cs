/*
 * Builds the crafting requests. The two recipe lists are asked for by section and task name, and
 * both come back as an IndiceCrafting. Every action on a single recipe goes through
 * PeticionReceta, which posts the task name and the recipe id. The reply type depends on the
 * action: a string for buying a recipe, a ResultadoCrafting for crafting with or without buying,
 * and an Item for collecting or finishing an object.
 */
using UnityEngine;
using System.Collections;

public class UtilidadesRedCrafting {

    public static IEnumerator GetRecetasMateriales (ComunRed.CallbackGen<IndiceCrafting> callback)
    {
        return ComunRed.GetDatos("crafting", "getRecetasMateriales", ComunRed.GetJSONCallback<IndiceCrafting>(callback));
    }

    public static IEnumerator GetRecetasObjetos (ComunRed.CallbackGen<IndiceCrafting> callback)
    {
        return ComunRed.GetDatos("crafting", "getRecetasObjetos", ComunRed.GetJSONCallback<IndiceCrafting>(callback));
    }

    public static IEnumerator ComprarReceta (int idReceta, ComunRed.CallbackGen<string> callback)
    {
        return PeticionReceta("setComprarReceta", idReceta, ComunRed.GetJSONCallback<string>(callback));
    }

    public static IEnumerator CrearObjeto (int idReceta, ComunRed.CallbackGen<ResultadoCrafting> callback)
    {
        return PeticionReceta("setCrearObjeto", idReceta, ComunRed.GetJSONCallback<ResultadoCrafting>(callback));
    }

    public static IEnumerator CrearMaterial (int idReceta, ComunRed.CallbackGen<ResultadoCrafting> callback)
    {
        return PeticionReceta("setCrearMaterial", idReceta, ComunRed.GetJSONCallback<ResultadoCrafting>(callback));
    }

    public static IEnumerator ComprarYCrearObjeto (int idReceta, ComunRed.CallbackGen<ResultadoCrafting> callback)
    {
        return PeticionReceta("setComprarYCrearObjeto", idReceta, ComunRed.GetJSONCallback<ResultadoCrafting>(callback));
    }

    public static IEnumerator ComprarYCrearMaterial (int idReceta, ComunRed.CallbackGen<ResultadoCrafting> callback)
    {
        return PeticionReceta("setComprarYCrearMaterial", idReceta, ComunRed.GetJSONCallback<ResultadoCrafting>(callback));
    }

    /// <summary>
    /// Collecting and finishing share the recipe id as their key, so the server identifies the
    /// object in production by its recipe.
    /// </summary>
    public static IEnumerator RecogerObjetoFabricado (int idReceta, ComunRed.CallbackGen<Item> callback)
    {
        return PeticionReceta("setRecogerObjeto", idReceta, ComunRed.GetJSONCallback<Item>(callback));
    }

    public static IEnumerator TerminarObjetoFabricacion (int idReceta, ComunRed.CallbackGen<Item> callback)
    {
        return PeticionReceta("setTerminarObjeto", idReceta, ComunRed.GetJSONCallback<Item>(callback));
    }

    /// <summary>
    /// Takes a callback that is already wrapped, so each caller converts its typed callback with
    /// GetJSONCallback before calling. idReceta is posted as decimal text, for example 42 becomes
    /// "42".
    /// </summary>
    static IEnumerator PeticionReceta (string task, int idReceta, ComunRed.CallbackRespuesta callback)
    {
        WWWForm form = ComunRed.GenerarPeticionBase();
        form.AddField("seccion", "crafting");
        form.AddField("task", task);
        form.AddField("idreceta", idReceta.ToString());
        return ComunRed.GetDatos(form, callback);
    }
}
