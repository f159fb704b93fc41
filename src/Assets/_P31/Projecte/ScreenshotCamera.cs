/*
 * Orbits a camera around a target, or around a named bone inside it, and captures single frames
 * into a texture on request. Update recomputes the camera position from Rotation, Elevation and
 * Distance each frame, easing toward them when SmoothMovement is set. RequestScreenshot only
 * records the size. A coroutine started in Start sees the flag, renders once and reads the pixels
 * after the frame ends, and ScreenShotReady turns true when that is done.
 */
using UnityEngine;
using System.Collections;

public class ScreenshotCamera : MonoBehaviour {

	public Texture2D LastScreenShot { get;set; }

	public float Rotation = 0.0f;
	public float Elevation = 0.0f;
	public float Distance = 5.0f;
	public Vector3 TargetOffset = Vector3.zero;
	public Transform Target;
	private Transform _targetBone = null;
	public string InitialBoneName = string.Empty;
	public bool SmoothMovement = false;
	public float SmoothSpeed = 0.1f;
	
	private bool _screenshotRequested = false;
	private float _lastRotation = 0.0f;
	private float _lastElevation = 0.0f;
	private float _lastDistance = 0.0f;

	public bool ScreenShotReady { get{ return LastScreenShot != null && ! _screenshotRequested; } }

	private int _requestedWidth = 0;
	private int _requestedHeight = 0;

	private string _bone = string.Empty;

	/// <summary>
	/// Setting a name that is not found under Target keeps the bone found before.
	/// </summary>
	public string TargetBoneName { 
		get{
			return _bone;
		} set{
			_bone = value;
			Transform hueso = FindBone(Target, _bone);
			if(hueso != null){
				_targetBone = hueso;
			}
		}
	}
	
	/// <summary>
	/// Returns the first descendant of root, excluding root itself, whose name matches exactly, or
	/// null if there is none.
	/// </summary>
	private Transform FindBone(Transform root, string name){
		Transform[] hijos = root.GetComponentsInChildren<Transform>();
		foreach(Transform hijo in hijos){
			if(hijo != root){
				if(hijo.name == name){
					return hijo;
				}else{
					Transform findInChild = FindBone(hijo, name);
					if(findInChild != null){
						return findInChild;
					}
				}
			}
		}
		return null;
	}
	
	protected void Start () {
		// The camera stays disabled and renders only while a capture runs. The aspect of 1 makes
		// the shots square.
		camera.enabled = false;
		camera.aspect = 1.0f;
		_lastRotation = Rotation;
		_lastElevation = Elevation;
		_lastDistance = Distance;

		StartCoroutine(CorutinaCaptura());
	}
	
	private IEnumerator CorutinaCaptura(){
		while(true){
			if(_screenshotRequested){
				camera.enabled = true;
				LastScreenShot = new Texture2D(_requestedWidth, _requestedHeight, TextureFormat.ARGB32, false, false);
				LastScreenShot.filterMode = FilterMode.Trilinear;
				
				camera.Render ();
				// Waits for the end of the frame, then reads the pixels from the camera's target
				// texture into a texture of the requested size.
				yield return new WaitForEndOfFrame ();
				RenderTexture.active = camera.targetTexture;
				LastScreenShot.ReadPixels (new Rect (0, 0, _requestedWidth, _requestedHeight), 0, 0);
				LastScreenShot.Apply ();
				RenderTexture.active = null;
				camera.enabled = false;
				_screenshotRequested = false;
			}else{
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	private void CallbackCaptura(ErrorRedBase error, string nousar){
	}

	public void RequestScreenshot(int w, int h) {
		_screenshotRequested = true;
		_requestedWidth = w;
		_requestedHeight = h;
	}

	private void UpdateCameraTargets() {
		if(SmoothMovement){
			// Each frame closes a SmoothSpeed share of the remaining gap. With 0.1, a Distance
			// change from 5 to 10 gives 5.5, then 5.95.
			_lastDistance = Mathf.Lerp(_lastDistance, Distance, SmoothSpeed);
			_lastRotation = Mathf.Lerp(_lastRotation, Rotation, SmoothSpeed);
			_lastElevation = Mathf.Lerp(_lastElevation, Elevation, SmoothSpeed);
		}else{
			_lastDistance = Distance;
			_lastRotation = Rotation;
			_lastElevation = Elevation;
		}
		
		Vector3 targetpos = Target.position;
		if(_targetBone != null){
			targetpos = _targetBone.position;
		}
		targetpos += TargetOffset;
		
		transform.rotation = Quaternion.Euler (_lastElevation, _lastRotation, 0);
		// Places the camera _lastDistance units back along its own forward axis from the target,
		// so it faces the target. An Elevation of 30 looks down from 30 degrees.
		transform.position = transform.rotation * new Vector3 (0, 0, -_lastDistance) + targetpos;
	}
	
	private void RequestScreenShot(int w, int h){
		_screenshotRequested = true;
		_requestedWidth = w;
		_requestedHeight = h;
	}

	protected void Update() {
		UpdateCameraTargets();
	}
}
