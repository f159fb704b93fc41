/*
 * Loads PrefabName from an asset bundle fetched through AssetBundleManager and places one instance
 * under this object; Reload destroys the previous prefab and instance, then queues a request whose
 * callback SetPrefab builds the replacement.
 */
using UnityEngine;
using PRINOTRA;

public class BundlePrefabInstancer : MonoBehaviour
{
	public string BundleName;
	public string BundleFile;
	public string PrefabName;
	public bool UseCache=true;
	public int Version;

	public string CDN;

	GameObject _prefab;
	GameObject _prefabInstance;

	// Use this for initialization
	void Start ()
	{
		Reload();
	}

	public void Reload()
	{
		if( _prefabInstance != null)
		{
			Destroy(_prefabInstance);
		}

		if( _prefab != null)
		{
			Destroy(_prefab);
		}

		AssetBundleManager.Instance.LoadAssetBundle(BundleName, BundleFile, CDN, Version, UseCache, SetPrefab);
	}

	/// <summary>
	/// A null bundle covers both download errors and no network, with status telling which.
	/// </summary>
	void SetPrefab(AssetBundleManager.RequestStatus status, AssetBundle bundle)
	{
		if (bundle != null) {
			_prefab = bundle.Load (PrefabName, typeof(GameObject)) as GameObject;

			if(_prefab != null)
			{
				_prefabInstance = Instantiate(_prefab) as GameObject;
				// Local values are reset after parenting so the instance sits at this object's
				// origin, unrotated, at unit scale.
				_prefabInstance.transform.parent = transform;
				_prefabInstance.transform.localPosition = Vector3.zero;
				_prefabInstance.transform.localRotation = Quaternion.identity;
				_prefabInstance.transform.localScale = Vector3.one;

			}else{
				Debug.LogWarning("Error loading prefab for bundle " + bundle.name);
			}

		} else {
			Debug.LogWarning("Error loading asset bundle " + status);
		}
	}
}
