/*
 * Animates five filled radial sprites toward target fill amounts. Actualizar records each sprite's
 * current fill as the start value, stores the new targets and sets a countdown. Update then lerps
 * from start to target by the elapsed fraction of SegundosAnimacion. Awake must run first so the
 * sprite references exist. Start calls Reset, which zeroes all fills instantly.
 */
using UnityEngine;

public class UIBotonRadialReto : MonoBehaviour {
	
	public GameObject RadialAtaque;
	public GameObject RadialDefensa;
	public GameObject RadialMoral;
	public GameObject RadialTecnica;
	public GameObject RadialVelocidad;
	
	float _segundosRestantes;
	
	public float SegundosAnimacion = 1.0f;
	
	private UIFilledSprite _rad_ataque;
	private UIFilledSprite _rad_defensa;
	private UIFilledSprite _rad_velocidad;
	private UIFilledSprite _rad_moral;
	private UIFilledSprite _rad_tecnica;
	
	private float _target_ataque;
	private float _target_defensa;
	private float _target_velocidad;
	private float _target_moral;
	private float _target_tecnica;
	
	private float _prev_ataque;
	private float _prev_defensa;
	private float _prev_velocidad;
	private float _prev_moral;
	private float _prev_tecnica;
	
	void Awake() {
		// Each Radial object must carry a UIFilledSprite, because every later call reads and
		// writes these cached references.
		_rad_ataque = RadialAtaque.GetComponent<UIFilledSprite>();
		_rad_defensa = RadialDefensa.GetComponent<UIFilledSprite>();
		_rad_moral = RadialMoral.GetComponent<UIFilledSprite>();
		_rad_tecnica = RadialTecnica.GetComponent<UIFilledSprite>();
		_rad_velocidad = RadialVelocidad.GetComponent<UIFilledSprite>();
	}
	
	public void Actualizar(float ataque, float defensa, float moral, float tecnica, float velocidad, bool anim) {
		// Starting from the displayed fill rather than the last target lets a call made
		// mid-animation continue from where the bar currently is.
		_prev_ataque = _rad_ataque.fillAmount;
		_prev_defensa = _rad_defensa.fillAmount;
		_prev_velocidad = _rad_velocidad.fillAmount;
		_prev_moral = _rad_moral.fillAmount;
		_prev_tecnica = _rad_tecnica.fillAmount;
		_target_ataque = ataque;
		_target_defensa = defensa;
		_target_moral = moral;
		_target_tecnica = tecnica;
		_target_velocidad = velocidad;
		// Zero seconds makes the next Update compute prop as 1, so the fills jump straight to
		// their targets.
		_segundosRestantes = anim ? SegundosAnimacion : 0.0f;
	}
	
	public void Start() {
		Reset();
	}
	
	public void Update() {
		if (_segundosRestantes >= 0.0f) {
			_segundosRestantes = Mathf.Max(_segundosRestantes - Time.deltaTime, 0.0f);
			// This is the fraction of the animation that has elapsed. With SegundosAnimacion at 1
			// and 0.25 s left, prop is 0.75, so a fill going from 0 to 0.8 shows 0.6.
			float prop = 1.0f - _segundosRestantes / SegundosAnimacion;
			_rad_ataque.fillAmount = Mathf.Lerp(_prev_ataque, _target_ataque, prop);
			_rad_defensa.fillAmount = Mathf.Lerp(_prev_defensa, _target_defensa, prop);
			_rad_moral.fillAmount = Mathf.Lerp(_prev_moral, _target_moral, prop);
			_rad_tecnica.fillAmount = Mathf.Lerp(_prev_tecnica, _target_tecnica, prop);
			_rad_velocidad.fillAmount = Mathf.Lerp(_prev_velocidad, _target_velocidad, prop);
		}
		else {
			_segundosRestantes = 0.0f;
			_rad_ataque.fillAmount = _target_ataque;
			_rad_defensa.fillAmount = _target_defensa;
			_rad_moral.fillAmount = _target_moral;
			_rad_tecnica.fillAmount = _target_tecnica;
			_rad_velocidad.fillAmount = _target_velocidad;
			_prev_ataque = _target_ataque;
			_prev_defensa = _target_defensa;
			_prev_moral = _target_moral;
			_prev_tecnica = _target_tecnica;
			_prev_velocidad = _target_velocidad;
		}
	}
	
	public void Reset() {
		Actualizar(0f, 0f, 0f, 0f, 0f, false);
	}
}
