/*
 * Slides this object horizontally between two offsets according to a progress value, scaled to the
 * screen width. Actualizar starts a move from the current progress to a target. Update lerps the
 * progress over AnimationSeconds and then places the object.
 */
using UnityEngine;

public class UIProgressOffset : MonoBehaviour {
	
	private float _lastProgress;
	private float _targetProgress;
	private float _curProgress;
	
	private float _secsRemaining;
	
	public float InitialXOffset;
	public float FinalXOffset;
	public float BaseWidth = 960.0f;
	public float AnimationSeconds = 0.5f;
	
	public void Actualizar(float progress, bool anim) {
		_lastProgress = _curProgress;
		_targetProgress = progress;
		_secsRemaining = anim ? AnimationSeconds : 0.0f;
	}
	
	public void Reset() {
		Actualizar(0.0f, false);
	}
	
	void Start() {
		Reset();
	}
	
	void Update () {
		if (_secsRemaining >= 0.0f) {
			_secsRemaining = Mathf.Max(0.0f, _secsRemaining - Time.deltaTime);
			float prop = 1.0f - _secsRemaining / AnimationSeconds;
			_curProgress = Mathf.Lerp(_lastProgress, _targetProgress, prop);
		}
		else {
			_curProgress = _targetProgress;
			_lastProgress = _targetProgress;
		}
		
		float widthProportion = (float)Screen.width / (float)BaseWidth;
		float initialDeviceXOffset = InitialXOffset * widthProportion;
		float finalDeviceXOffset = FinalXOffset * widthProportion;
		
		Vector3 pos = this.transform.localPosition;
		// Offsets are authored for a BaseWidth-wide screen. At 1920 px with BaseWidth 960 and
		// offsets 10 to 110, progress 0.5 gives x = 20 + 200·0.5 = 120.
		pos.x = initialDeviceXOffset + (finalDeviceXOffset-initialDeviceXOffset) * _curProgress;
		this.transform.localPosition = pos;
	}
}
