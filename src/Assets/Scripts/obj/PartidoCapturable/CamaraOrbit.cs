/*
 * Orbits this transform around Objetivo plus Offset on every physics step, easing toward clamped
 * public targets for distance, pitch, yaw and pan, and pulling in when a ray to the camera hits
 * something on MascaraColision. The public fields are targets, the underscore fields hold the
 * smoothed values, and the _v fields hold SmoothDamp's velocities between steps. Start reads
 * Objetivo.position, so Objetivo must be assigned before the component starts.
 */
using UnityEngine;

public class CamaraOrbit : MonoBehaviour
{
	public Vector3 Offset = Vector3.zero;

	public Transform Objetivo;

	public float Distancia = 1.0f;

	public float DistanciaMaxima = 100.0f;

	public float DistanciaMinima = 1.0f;

	public float AlturaGrados = 15.0f;

	public float AlturaMaxima = 65.0f;

	public float AlturaMinima = 15.0f;

	public float RotacionGrados = 0.0f;

	public float RotacionMinima = 0.0f;

	public float RotacionMaxima = 360.0f;

	public float PanX = 0.0f;

	public float PanXMaximo = 2.0f;

	public float PanXMinimo = -2.0f;

	public float PanY = 0.0f;

	public float PanYMaximo = 2.0f;

	public float PanYMinimo = -2.0f;

	public bool ActivarColision = true;

	public LayerMask MascaraColision;

	private Transform mTrans;
	private Transform mTargetTrans;

	private float _distancia;
	private float _altura;
	private float _rotacion;
	private float _panx;
	private float _pany;

	private float _vdistancia;
	private float _valtura;
	private float _vrotacion;
	private float _vpanx;
	private float _vpany;

	private Ray _ray;
	private RaycastHit _rayHit;

	/// <summary>
	/// Seeds the smoothed values from the targets so the camera starts at its configured pose
	/// instead of easing in from zero, which is what the private floats default to.
	/// </summary>
	void Start()
	{
		mTrans = transform;

		_distancia = Distancia;
		_altura = AlturaGrados;
		_rotacion = RotacionGrados;
		_panx = PanX;
		_pany = PanY;

		_ray = new Ray(Objetivo.position, Vector3.forward);
		_rayHit = new RaycastHit();
	}

	void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime;

		// Targets are clamped on every step, so values written from outside the component are
		// pulled back into range before they are used.
		Distancia = Mathf.Clamp(Distancia, DistanciaMinima, DistanciaMaxima);
		AlturaGrados = Mathf.Clamp(AlturaGrados, AlturaMinima, AlturaMaxima);
		RotacionGrados = Mathf.Clamp(RotacionGrados, RotacionMinima, RotacionMaxima);
		PanX = Mathf.Clamp(PanX, PanXMinimo, PanXMaximo);
		PanY = Mathf.Clamp(PanY, PanYMinimo, PanYMaximo);

		// Uses a 0.075 s smooth time and a 1000 units/s speed cap. Pitch and yaw use
		// SmoothDampAngle, so easing from 350 to 10 degrees goes 20 degrees through 0 rather than
		// 340 degrees back.
		_distancia = Mathf.SmoothDamp(_distancia, Distancia, ref _vdistancia, 0.075f, 1000.0f, deltaTime);
		_altura = Mathf.SmoothDampAngle(_altura, AlturaGrados, ref _valtura, 0.075f, 1000.0f, deltaTime);
		_rotacion = Mathf.SmoothDampAngle(_rotacion, RotacionGrados, ref _vrotacion, 0.075f, 1000.0f, deltaTime);
		_panx = Mathf.SmoothDamp(_panx, PanX, ref _vpanx, 0.075f, 1000.0f, deltaTime);
		_pany = Mathf.SmoothDamp(_pany, PanY, ref _vpany, 0.075f, 1000.0f, deltaTime);

		// Places the camera _distancia behind the pivot along its rotated forward axis. For
		// example, pitch 15, yaw 0 and distance 10 turn (0,0,-10) into about (0, 2.59, -9.66), so
		// the camera sits above and behind and looks down at the target.
		Quaternion rotObj = Quaternion.Euler(_altura, _rotacion, 0.0f);
		Vector3 pos = rotObj * new Vector3(0.0f, 0.0f, -_distancia) + (Objetivo.position + Offset);
		mTrans.rotation = rotObj;
		mTrans.position = pos;

		// Pan is applied after the rotation is set, so it shifts along the camera's own right and
		// up axes without changing where it faces.
		Vector3 posPanX = mTrans.TransformDirection(Vector3.right) * _panx;
		Vector3 posPanY = mTrans.TransformDirection(Vector3.up) * _pany;

		mTrans.position += posPanX + posPanY;

		// Casts from the pivot toward the panned position but only for _distancia, not for the
		// full length including pan. On a hit, the camera moves to the hit point and both the
		// smoothed and the target distance take that length. The next step clamps it to
		// DistanciaMinima and eases from there.
		if (ActivarColision)
		{
			_ray.origin = Objetivo.position + Offset;
			_ray.direction = (mTrans.position - _ray.origin).normalized;
			if (Physics.Raycast(_ray, out _rayHit, _distancia, MascaraColision))
			{
				mTrans.position = _rayHit.point;
				_distancia = (_ray.origin - mTrans.position).magnitude;
				Distancia = _distancia;
			}
		}
	}
}
