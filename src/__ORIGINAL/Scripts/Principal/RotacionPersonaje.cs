/*
 * Turns horizontal drags on this object into character rotation. OnDrag keeps the negated x delta,
 * and each Update passes it to the player's ControlesJugador and clears it, so rotation only comes
 * from frames that had a drag.
 */
using UnityEngine;

public class RotacionPersonaje : MonoBehaviour 
{
	
	//Público
	public Camera CamaraJugador;
	public GameObject Jugador;

	//Privado
	ControlesJugador _controles;
	private float _deltaSpin;

	public void ActualizarComponentes()
	{
		this._controles = (ControlesJugador)this.Jugador.GetComponent(typeof(ControlesJugador));
	}

	void OnDrag(Vector2 delta)
	{
        _deltaSpin = -delta.x;
	}
	
	// Use this for initialization
	void Start () 
	{
		this.ActualizarComponentes();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Until the controls are found, the delta is neither sent nor cleared.
		if(this._controles != null)
		{
			_controles.SetRotando(_deltaSpin);			
            _deltaSpin = 0;
		}
	}
}
