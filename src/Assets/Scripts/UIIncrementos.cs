/*
 * Fills three fixed slots, each a GameObject, a label and an icon, from up to three increments,
 * and hides slots without data. Incremento shows a signed value; IncrementosVariables shows a
 * value or a min/max range.
 */
using UnityEngine;

/// <summary>
/// Muestra hasta tres incrementos de habilidad (icono y "+N") de un objeto, una receta o un bonus de equipo.
/// </summary>
public class UIIncrementos : MonoBehaviour
{
    public GameObject Incremento1;
    public UILabel lbIncremento1;
    public UISprite spIncremento1;

    public GameObject Incremento2;
    public UILabel lbIncremento2;
    public UISprite spIncremento2;

    public GameObject Incremento3;
    public UILabel lbIncremento3;
    public UISprite spIncremento3;

    public void Configurar(Incremento incremento)
    {
        // Slots are indexed 0 to 2; a null source hides all three.
        for (int i = 0; i < 3; i++)
        {
            DatoIncremento dato = incremento != null ? incremento.GetIncremento(i) : null;
            // Negative values already carry their minus sign, so only non-negative ones get "+": 3
            // gives "+3" and -2 gives "-2".
            if (dato != null)
                Asignar(i, dato.Atributo, ((dato.Mejora >= 0) ? "+" : string.Empty) + dato.Mejora.ToString());
            else
                Asignar(i, null, null);
        }
    }

    /// <summary>
    /// Fills the slots first, then shows or hides the whole widget.
    /// </summary>
    public void Configurar(Incremento incremento, bool mostrar)
    {
        Configurar(incremento);
        Show(mostrar);
    }

    public void Configurar(IncrementosVariables incrementos)
    {
        for (int i = 0; i < 3; i++)
        {
            DatoIncrementoVariable dato = incrementos != null ? incrementos.GetIncremento(i) : null;
            // Equal bounds show one value, "+2"; different bounds share one plus sign: min 1 and
            // max 3 give "+1/3".
            if (dato == null)
                Asignar(i, null, null);
            else if (dato.MejoraMin == dato.MejoraMax)
                Asignar(i, dato.Atributo, "+" + dato.MejoraMin.ToString());
            else
                Asignar(i, dato.Atributo, "+" + dato.MejoraMin.ToString() + "/" + dato.MejoraMax.ToString());
        }
    }

    public void Show(bool mostrar)
    {
        NGUITools.SetActive(gameObject, mostrar);
    }

    private void Asignar(int indice, string atributo, string texto)
    {
        // Index 0 picks slot 1 and index 1 picks slot 2; any other index falls through to slot 3.
        GameObject go = indice == 0 ? Incremento1 : (indice == 1 ? Incremento2 : Incremento3);
        UILabel lb = indice == 0 ? lbIncremento1 : (indice == 1 ? lbIncremento2 : lbIncremento3);
        UISprite sp = indice == 0 ? spIncremento1 : (indice == 1 ? spIncremento2 : spIncremento3);

        // Label and icon are only written for visible slots, so hidden slots keep their previous
        // text.
        NGUITools.SetActive(go, atributo != null);
        if (atributo != null)
        {
            lb.text = texto;
            sp.spriteName = "icono-habilidad-" + atributo;
        }
    }
}
