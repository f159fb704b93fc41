// Replaces NGUI 2.x NGUITools; written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	static float mSoundVolume = 1f;

	public static float soundVolume { get { return mSoundVolume; } set { mSoundVolume = value; } }

	// No audio here: nothing is played.
	public static AudioSource PlaySound (AudioClip clip) { return PlaySound(clip, 1f, 1f); }
	public static AudioSource PlaySound (AudioClip clip, float volume) { return PlaySound(clip, volume, 1f); }
	public static AudioSource PlaySound (AudioClip clip, float volume, float pitch) { return null; }

	public static GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null) Attach(go, parent);
		return go;
	}

	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null) Attach(go, parent);
		return go;
	}

	static void Attach (GameObject go, GameObject parent)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// A child named after the widget type, one depth above the widgets already under go, 100x100 like NGUI.
	public static T AddWidget<T> (GameObject go) where T : UIWidget
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth);
		GameObject child = AddChild(go);
		child.name = typeof(T).Name.StartsWith("UI") ? typeof(T).Name.Substring(2) : typeof(T).Name;
		T widget = child.AddComponent<T>();
		widget.depth = depth + 1;
		child.transform.localScale = new Vector3(100f, 100f, 1f);
		return widget;
	}

	public static void Destroy (Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// Cameras have no culling masks here: the camera on that layer, else the first camera.
	public static Camera FindCameraForLayer (int layer)
	{
		Camera first = null;
		foreach (Object obj in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = (Camera)obj;
			if (cam.gameObject.layer == layer) return cam;
			if (first == null) first = cam;
		}
		return first;
	}

	// NGUI 2.7: deactivating only turns go off; activating turns go on and, when none of its
	// children is active yet, activates the children the same way.
	public static void SetActive (GameObject go, bool state)
	{
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate (Transform t)
	{
		t.gameObject.SetActive(true);
		List<Transform> children = Children(t);
		foreach (Transform child in children) if (child.gameObject.activeSelf) return;
		foreach (Transform child in children) Activate(child);
	}

	public static void SetActiveChildren (GameObject go, bool state)
	{
		foreach (Transform child in Children(go.transform))
		{
			if (state) Activate(child);
			else child.gameObject.SetActive(false);
		}
	}

	static List<Transform> Children (Transform t)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in t) list.Add(child);
		return list;
	}

	internal static List<Transform> ActiveChildren (Transform t)
	{
		return Children(t).FindAll(c => c.gameObject.activeSelf);
	}
}
