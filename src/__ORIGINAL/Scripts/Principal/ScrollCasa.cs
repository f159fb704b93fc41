/*
 * Forwards horizontal drags to the scene's scroll controller, with inertia after the drag stops.
 * The controller is resolved lazily from Controlador as an IScrollCasa. Each frame, a fresh drag
 * sets the scroll, a touch or click with no drag stops it, and otherwise the last value decays.
 * The negated x is passed on and the frame's delta is cleared.
 */
using UnityEngine;

public class ScrollCasa : MonoBehaviour {

	public GameObject Controlador;

    IScrollCasa _controlador;
    private Vector2 _scroll = Vector2.zero;
    private Vector2 _deltaScroll = Vector2.zero;

    private void OnDrag(Vector2 delta) {
        this._deltaScroll = delta;
    }

    // Update is called once per frame
    private void Update() {

        //Var Fix
        if (_controlador == null) {
            // Resolution takes a frame: until a GUIEstadoBase implementing IScrollCasa is found,
            // Update returns without scrolling.
            _controlador = Controlador.GetComponent<GUIEstadoBase>() as IScrollCasa;
            return;
        }
        if (this._deltaScroll != Vector2.zero) {
            _scroll = this._deltaScroll;
        }
        else if (Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {
            _scroll = Vector2.zero;
        } else {
            // Here _deltaScroll is zero, so each frame the value decays toward zero by a deltaTime
            // fraction. For example, x 10 with deltaTime 0.02 becomes 9.8.
            _scroll = Vector2.Lerp(_scroll, _deltaScroll, Time.deltaTime);
        }


        _controlador.OnDrag(-_scroll.x);
      

        // Cleared so a drag counts only in the frame it arrived.
        this._deltaScroll = Vector2.zero;
    }

    private void OnDoubleClick() {
        // A double click before the controller is resolved is ignored.
        if (_controlador != null) {
            _controlador.OnDoubleClick();
        }
    }


   
}
