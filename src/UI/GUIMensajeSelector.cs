/*
 * Builds a scrollable list of a MensajeGUISelector's options, highlights its default, and passes
 * the clicked option to cbSelector before closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIMensajeSelector : GUIPanelesFront {

    public UITable tbOpciones;
    public GameObject PrefabOpcion;
    public Color colorActivo;

    private MensajeGUISelector mensajeReal;

    /// <summary>
    /// Maps each generated row to its option; OnSeleccionar uses it to turn the clicked object back
    /// into the option.
    /// </summary>
    Dictionary<GameObject, object> opciones;

    protected override void ConfigurarWidgets(MensajeGUI mensaje) {
        base.ConfigurarWidgets(mensaje);

        this.mensajeReal = (MensajeGUISelector)mensaje;

        this.GenerarListado(this.mensajeReal);
    }

    private void GenerarListado(MensajeGUISelector config) {

        // Borramos todos los hijos
        List<GameObject> lsBorrar = new List<GameObject>();
        // Children are collected first and destroyed afterwards, because destroying them while
        // walking the transform would change the collection being walked.
        foreach (Transform child in tbOpciones.gameObject.transform) {
            lsBorrar.Add(child.gameObject);
        }
        lsBorrar.ForEach(child =>
        {
            // DestroyImmediate removes the rows at once, so the Reposition right after no longer
            // lays them out.
            DestroyImmediate(child.gameObject);
        });
        this.tbOpciones.Reposition();
        // The table's parent must carry a UIDraggablePanel; scrolling is reset after clearing and
        // again after filling.
        tbOpciones.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

        opciones = new Dictionary<GameObject, object>();

        // Para cada opción necesaria
        config.opciones.ForEach(opcion =>
        {
            GameObject go = NGUITools.AddChild(tbOpciones.gameObject, this.PrefabOpcion);
            go.name = opcion.ToString();
            UILabel lb = go.GetComponentInChildren<UILabel>();
            lb.text = opcion.ToString();

            // Options are compared with Equals, so a default equal in value to an option is
            // highlighted even if it is another instance.
            if (config.defecto != null && opcion.Equals(config.defecto)) {
                lb.color = this.colorActivo;
            }

            UIButtonMessage button = go.GetComponent<UIButtonMessage>();
            // Routes the row button's message to this panel.
            button.target = gameObject;

            opciones.Add(go, opcion);
        });

        this.tbOpciones.Reposition();
        tbOpciones.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();


    }

    private void OnSeleccionar(GameObject go) {
        object seleccionado = opciones[go];
        // A null option or a missing callback skips the callback, but the panel closes in every
        // case.
        if (seleccionado != null && this.mensajeReal.cbSelector != null) {
            this.mensajeReal.cbSelector(seleccionado);
        }
        OnCerrar();
    }

}
