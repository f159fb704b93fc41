/*
 * Shows the mission window. On entering the state it records a design event through GA and
 * rebuilds the table with one row per player mission, each row receiving its mission through
 * MisionListada. When there are no missions, a "none" label shows instead. Layout is redone at the
 * end of the frame by a coroutine, and OnCerrar returns to the main state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIMisiones : GUIEstadoBase {

    public UITweener AnimacionVentana;
    public UIDraggablePanel dgPanel;
    public UITable tbListado;
    public GameObject PrefabMision;
    public GameObject lbNingunElemento;


    public override void BeginState()
	{
		base.BeginState();

        GA.API.Design.NewEvent("VerMisiones");
        this.ActualizarComponentes();
	}

    public void OnCerrar() {
        StateManager.Instance.currentState = "GUIPrincipal";
        AnimacionVentana.Toggle();
        AnimacionVentana.eventReceiver = null;
    }

    public void ActualizarComponentes() {

        //Limpiamos el listado
        List<GameObject> children = new List<GameObject>();
        // Children are listed before destroying, so the transform is not modified mid-enumeration.
        foreach (Transform child in this.tbListado.gameObject.transform) {
            children.Add(child.gameObject);
        }
        children.ForEach(child =>
        {
            GameObject.DestroyImmediate(child.gameObject);
            return;
        });

        tbListado.repositionNow = true;

        bool objetos = false;

        foreach (Mision mision in DatosJugador.Jugador.misiones.listado) {
            GameObject clon = NGUITools.AddChild(tbListado.gameObject, PrefabMision);
            clon.name = mision.id.ToString();
            UILabel lbnombre = clon.GetComponentInChildren<UILabel>();
            lbnombre.text = mision.titulo;

            MisionListada controller = clon.GetComponent<MisionListada>();
            controller.Asignar(mision);

            objetos = true;
        }
        // objetos stays false only when the mission list is empty.
        NGUITools.SetActive(this.lbNingunElemento, !objetos);

        StartCoroutine(Reposition());
    }

    private IEnumerator Reposition() {
        // Waiting until the end of the frame lets the new rows be in place before the table
        // repositions and the scroll panel resets to its start.
        yield return new WaitForEndOfFrame();
        this.tbListado.Reposition();
        this.dgPanel.ResetPosition();
    }

}
