/*
 * Inspector-editable pair that links a camera position to the transform the camera goes to.
 */
using UnityEngine;

[System.Serializable]
public class AnclaCamaraJugador {

	public EPosicionesCamaraJugador ParteAnclada;
	public Transform Ancla;	
}
