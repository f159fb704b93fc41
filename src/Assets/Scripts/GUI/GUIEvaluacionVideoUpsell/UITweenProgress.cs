/*
 * Drives NGUI tweens on a row of objects from an integer progress: objects whose index is at most
 * the progress get state true, and the rest get false. UpdateStates replays tweens only where a
 * state changed, unless AlwaysActivate is set. Each object set true also runs PlayRotate, which
 * plays its tweens with true and then with false, waiting the returned time after each. Start
 * passes -1, so every object begins false.
 */
using UnityEngine;
using System.Collections;

public class UITweenProgress : MonoBehaviour {

	public bool AlwaysActivate = true;
	public GameObject[] Objects;
	public bool ResetObjects;
	
	bool[] _objectStates;
	bool[] _newStates;
	
	int _progress;
	
	IEnumerator PlayRotate(GameObject obj) {
		float timer = UtilidadesNGUI.PlayAllTweens(obj, true, false, 1);
		yield return new WaitForSeconds(timer);
		timer = UtilidadesNGUI.PlayAllTweens(obj, false, false, 1);
		yield return new WaitForSeconds(timer);
	}

	void UpdateStates() {
		for (int i = 0; i < Objects.Length; i++) {
			if (AlwaysActivate || _objectStates[i] != _newStates[i]) {
				UtilidadesNGUI.PlayAllTweens(Objects[i], _newStates[i], ResetObjects);
				if (_newStates[i] == true) {
					Debug.Log("Activating flash");
					StartCoroutine(PlayRotate(Objects[i]));
				}
				_objectStates[i] = _newStates[i];
			}
		}
	}

	void Awake() {
		_newStates = new bool[Objects.Length];
		_objectStates = new bool[Objects.Length];
		_progress = 0;
	}
	
	public int Progress {
		get {
			return _progress;
		}
	}
	
	public void SetProgress(int prog) {
		_progress = prog;
		for (int i = 0; i < Objects.Length; i++) {
			_newStates[i] = (i <= _progress);
		}
		UpdateStates();
	}
	
	void Start() {
		SetProgress(-1);
	}

}
