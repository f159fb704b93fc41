/*
 * Drives one tab of a radio-button strip that stands for either a league division or a cup round.
 * Each Asignar overload sets the label, the stored id and the starting check state, then widens
 * the tab's parts by a multiplier. OnActivate reads the checkbox state, reports the id of a
 * checked tab through CallbackCambio, and restyles the label and arrow.
 */
using System;
using UnityEngine;

public class UISelectorClasificacion : MonoBehaviour
{
    public GameObject spFlecha;
    public GameObject spMarcaMiLiga;
    public UILabel lbNombre;

    /// <summary>
    /// Receives idDivision when this tab is checked; if it is null, checking only restyles the tab.
    /// </summary>
    public Action<int> CallbackCambio;

    private UICheckbox cb;
    /// <summary>
    /// Holds a division id or a cup round index, depending on which Asignar overload ran last.
    /// </summary>
    private int idDivision;
    public UISprite spFondo;

    public Color colorcheck;
    public Color coloruncheck;

    /// <summary>
    /// Reposiciona el panel del tab para que ocupe el total del ancho disponible, multiplicado por el multiplicador
    /// </summary>
    public void Asignar(Liga.Division division, float multiplicador)
    {
        lbNombre.text = division.nombredivision.ToUpper();
        idDivision = division.iddivision;
        NGUITools.SetActive(spMarcaMiLiga, division.iddivision == DatosJugador.Jugador.liga.idmidivision);

        if (cb == null)
        {
            cb = GetComponent<UICheckbox>();
        }
        // With the parent as radio root, sibling tabs are mutually exclusive; only the tab
        // matching the player's own division starts checked.
        cb.radioButtonRoot = transform.parent;
        cb.isChecked = division.iddivision == DatosJugador.Jugador.liga.idmidivision;

        // Each x scale is multiplied in place, so calling Asignar twice on the same tab compounds
        // it: a multiplier of 2 applied twice gives four times the prefab width. Height and depth
        // stay unchanged.
        cb.checkSprite.transform.localScale = new Vector3(multiplicador * cb.checkSprite.transform.localScale.x,
            cb.checkSprite.transform.localScale.y, cb.checkSprite.transform.localScale.z);
        spFondo.transform.localScale = new Vector3(multiplicador * spFondo.transform.localScale.x,
            spFondo.transform.localScale.y, spFondo.transform.localScale.z);

        spMarcaMiLiga.transform.localScale = new Vector3(multiplicador * spMarcaMiLiga.transform.localScale.x,
            spMarcaMiLiga.transform.localScale.y, spMarcaMiLiga.transform.localScale.z);

        // The cast truncates, so a line width of 101 with a multiplier of 0.5 becomes 50.
        lbNombre.lineWidth = (int)(lbNombre.lineWidth * multiplicador);

        // The collider is optional; when it exists, its x size follows the visuals so the touch
        // area matches the resized tab.
        BoxCollider bc = GetComponent<BoxCollider>();
        if (bc != null)
        {
            bc.size = new Vector3(multiplicador * bc.size.x, bc.size.y, bc.size.z);
        }
    }

    public void Asignar(float multiplicador, int id, int cadena)
    {
        // cadena is appended to a fixed key prefix, so a value of 4 looks up retos_copa_ronda4.
        lbNombre.text = I18N.GetString("retos_copa_ronda" + cadena);
        idDivision = id;
        // The stored id is compared with the cup's current round instead of the player's division.
        NGUITools.SetActive(spMarcaMiLiga, idDivision == DatosJugador.Jugador.liga.copa.rondaactual);

        if (cb == null)
        {
            cb = GetComponent<UICheckbox>();
        }
        cb.radioButtonRoot = transform.parent;
        cb.isChecked = idDivision == DatosJugador.Jugador.liga.copa.rondaactual;

        cb.checkSprite.transform.localScale = new Vector3(multiplicador * cb.checkSprite.transform.localScale.x,
            cb.checkSprite.transform.localScale.y, cb.checkSprite.transform.localScale.z);
        spFondo.transform.localScale = new Vector3(multiplicador * spFondo.transform.localScale.x,
            spFondo.transform.localScale.y, spFondo.transform.localScale.z);

        spMarcaMiLiga.transform.localScale = new Vector3(multiplicador * spMarcaMiLiga.transform.localScale.x,
            spMarcaMiLiga.transform.localScale.y, spMarcaMiLiga.transform.localScale.z);

        lbNombre.lineWidth = (int)(lbNombre.lineWidth * multiplicador);

        BoxCollider bc = GetComponent<BoxCollider>();
        if (bc != null)
        {
            bc.size = new Vector3(multiplicador * bc.size.x, bc.size.y, bc.size.z);
        }
    }

    public void OnActivate()
    {
        if (cb == null)
        {
            cb = GetComponent<UICheckbox>();
        }
        // Only a checked tab calls back; a tab being unchecked still runs the colour and arrow
        // update below.
        if (cb.isChecked)
        {
            if (CallbackCambio != null)
            {
                CallbackCambio(idDivision);
            }
        }
        lbNombre.color = (cb.isChecked) ? colorcheck : coloruncheck;
        NGUITools.SetActive(spFlecha, cb.isChecked);
    }
}
