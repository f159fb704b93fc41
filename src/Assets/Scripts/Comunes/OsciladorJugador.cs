using UnityEngine;

/// <summary>
/// Moves the object up and down on a sine wave each frame.
/// </summary>
public class OsciladorJugador : MonoBehaviour {
	
	public float Amplitud = 0.12f;
	public float Frecuencia = 1.0f;
	
	public bool Absoluto = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 pos = this.transform.position;
		
		// Sets world Y outright and ignores timeScale; with Absoluto, Y stays between 0 and
		// Amplitud.
		pos.y = Mathf.Sin(Time.realtimeSinceStartup * Frecuencia) * Amplitud;
		if (Absoluto) {
			pos.y = Mathf.Abs(pos.y);
		}
		
		this.transform.position = pos;
	}
}
