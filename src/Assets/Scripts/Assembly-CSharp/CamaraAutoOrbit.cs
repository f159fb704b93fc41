/*
 * Orbits this camera around Objetivo plus Offset each frame, at pitch AlturaGrados, with yaw
 * advancing Velocidad degrees per second and wrapped into 0–360.
 */
using UnityEngine;

public class CamaraAutoOrbit : MonoBehaviour
{
	public Transform Objetivo;

	public Vector3 Offset = Vector3.zero;

	public float Distancia = 1f;

	public float Velocidad = 10f;

	public float AlturaGrados = 15f;

	private float _x;

	private float _y;

	private void Start()
	{
		_x = 0f;
	}

	private void Update()
	{
		_y = AlturaGrados;
		_x += Velocidad * Time.deltaTime;
		if (_x >= 360.0)
		{
			_x -= 360f;
		}
		if (_x < 0f)
		{
			_x += 360f;
		}
		Quaternion rotation = Quaternion.Euler(_y, _x, 0f);
		// Places the camera Distancia behind the target along its rotated forward axis, so it
		// always faces the target.
		Vector3 position = rotation * new Vector3(0f, 0f, 0f - Distancia) + (Objetivo.position + Offset);
		base.transform.rotation = rotation;
		base.transform.position = position;
	}
}
