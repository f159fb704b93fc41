/*
 * Places this object under its parent, at the parent's position with Y pinned to Offset.y and X
 * and Z optionally pinned, laid flat by fixed Euler angles. Start places it once and disables the
 * component unless AutoUpdate is set, so LateUpdate keeps repositioning it only in that case.
 */
using UnityEngine;

public class SombraJugador : MonoBehaviour {
	
	public Vector3 Offset;
	public LayerMask MascaraRayos;
    public float YRotation = 45;
	
	public bool AutoUpdate;
	public bool DoXOffset;
	public bool DoZOffset;
	
	private Transform _cachedTransform;

	void Awake() {
		_cachedTransform = this.transform;
	}

	// Use this for initialization
	void Start () {
		ActualizarPos();
	
		if (!AutoUpdate) {
			this.enabled = false;
		}
	}
	
	public void ActualizarPos() {
		// With no parent nothing is moved.
		if (_cachedTransform.parent != null) {
			Vector3 pos = _cachedTransform.parent.position;
			
			pos.y = Offset.y;
			if (DoZOffset)
            {
				pos.z = Offset.z;
            }
			if (DoXOffset)
            {
				pos.x = Offset.x;
            }
			_cachedTransform.position = pos;
			_cachedTransform.rotation = Quaternion.Euler(270.0f, YRotation, 0.0f);
		}
	}
	
	public void LateUpdate() {
		ActualizarPos();
	}
}
