/*
 * Rotates the player model about the vertical axis and eases the player camera toward named anchor
 * transforms. Start builds a lookup from the inspector list and aims at the General anchor. Update
 * then spins the object and eases the camera each frame unless _lock is set. CambiarZoom retargets
 * the easing, or snaps when fijar is true, and unlocks. CambiarZoomYFijar snaps and locks, so
 * Update moves nothing until CambiarZoom runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlesJugador : MonoBehaviour {

	public Camera CamaraJugador;

	private bool _lock = false;

	public List<AnclaCamaraJugador> ListadoAnclas;
	public Dictionary<EPosicionesCamaraJugador, AnclaCamaraJugador> DiccionarioAnclas;

	private float _deltaRotacion;

	private Transform _objetivoCamara;
	private Transform _origenCamara;

	private float _baseRotacion = 20f;
	private float _deltaZoom = 5f;

	// Use this for initialization
	void Start ()
	{
		DiccionarioAnclas = new Dictionary<EPosicionesCamaraJugador, AnclaCamaraJugador>();

		foreach(AnclaCamaraJugador ancla in ListadoAnclas)
		{
			// Dictionary.Add throws if two anchors share the same ParteAnclada.
			DiccionarioAnclas.Add(ancla.ParteAnclada, ancla);
		}

		if (CamaraJugador != null)
		{
			_origenCamara = CamaraJugador.transform;
			// A General anchor must exist in ListadoAnclas, or the indexer throws
			// KeyNotFoundException.
			_objetivoCamara = DiccionarioAnclas[EPosicionesCamaraJugador.General].Ancla;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (!_lock)
		{
			if (_deltaRotacion != 0)
			{
				// The speed is _deltaRotacion * 20 degrees per second; 1 turns 20°/s and -0.5
				// turns 10°/s the other way.
				this.gameObject.transform.Rotate(Vector3.up, Time.deltaTime*_deltaRotacion * _baseRotacion);
			}

			if (CamaraJugador != null)
			{
				// _origenCamara is the camera's own transform, so each frame covers Time.deltaTime
				// * 5 of the remaining distance (about 8% at 60 fps), an easing that slows near
				// the anchor.
				CamaraJugador.transform.position = Vector3.Lerp(
					_origenCamara.position,
					_objetivoCamara.position,
					Time.deltaTime * _deltaZoom);

				CamaraJugador.transform.rotation = Quaternion.Lerp(
					_origenCamara.rotation,
					_objetivoCamara.rotation,
					Time.deltaTime * _deltaZoom);
			}
		}
	}

	public void SetRotacion(float rot)
	{
		_deltaRotacion = 0;
		this.gameObject.transform.rotation = Quaternion.Euler(0, rot, 0);

	}

	public void SetRotando(float deltaRotacion)
	{
		_deltaRotacion = deltaRotacion;
	}

	public void CambiarZoom(EPosicionesCamaraJugador parte, bool fijar)
	{
		_origenCamara = CamaraJugador.transform;
		_objetivoCamara = DiccionarioAnclas[parte].Ancla;

		if (fijar)
		{
			CamaraJugador.transform.position = _objetivoCamara.position;
			CamaraJugador.transform.rotation = _objetivoCamara.rotation;
		}

		_lock = false;
	}

	public void CambiarZoomYFijar(EPosicionesCamaraJugador parte)
	{
		// Origin and target both become the anchor, and _lock also stops the model's rotation in
		// Update.
		_origenCamara = _objetivoCamara = DiccionarioAnclas[parte].Ancla;
		CamaraJugador.transform.position = _objetivoCamara.position;
		CamaraJugador.transform.rotation = _objetivoCamara.rotation;
		_lock = true;
	}
}
