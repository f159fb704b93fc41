/*
 * Turns map drags into a per-frame scroll for GUICarrera: a drag passes straight through, a new
 * touch or click stops it, otherwise it glides to rest.
 */
using UnityEngine;

public class MapaScroll : MonoBehaviour {
	
	public GUICarrera Controller;
	
	public Camera CamaraMapa;
	public GameObject NodoPosicionamiento;
	
	private bool scrolleado;
	
	void OnDrag(Vector2 delta)
	{
		_deltaScroll = delta;
	}

	private Vector2 _scroll = Vector2.zero;
	private Vector2 _deltaScroll = Vector2.zero;

	void Update()
	{
		if(_deltaScroll != Vector2.zero) {
			scrolleado = true;
			_scroll = _deltaScroll;
		} else if(Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {
			_scroll = Vector2.zero;
		} else {
			// With no drag, each frame keeps 1 - 3·deltaTime of the scroll, about 95% at 60 fps.
			_scroll = Vector2.Lerp(_scroll, _deltaScroll, Time.deltaTime * 3f );
		}
		
		Controller.OnDrag(_scroll);

		_deltaScroll = Vector2.zero;
	}
	

	void OnPress(bool isPressed)
	{
		if(isPressed) {
			scrolleado = false;
		} else {
			if(!scrolleado)
			{
				Controller.MinimizarCiudad();
			}		
		}
	}
	
	
}
