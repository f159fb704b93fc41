/*
 * Loads a Texture2D from a named asset bundle through AssetBundleManager and assigns it to the
 * UITexture on the same object. It keeps the bundle and texture names of the last successful load,
 * so Release unloads the held texture only when a different pair is requested. Start loads the
 * inspector-set pair when both names are filled in. OnDestroy releases the texture, but only in
 * play mode.
 */
using UnityEngine;
using System.Collections;
using PRINOTRA;

public class UIAssetBundleTexture : MonoBehaviour {

    public string BundleName;
    public string TextureName;

    private Texture2D _loadedTexture;

    private string _lastBundle;
    private string _lastTexture;

    void Start() {
        if (!string.IsNullOrEmpty(BundleName) && !string.IsNullOrEmpty(TextureName)) {
            Load(BundleName, TextureName);
        }
    }

    public void Load(string assetbundle, string texture) {
        Release(assetbundle, texture);
        AssetBundle bundle = AssetBundleManager.Instance.GetAssetBundle(assetbundle);
        if (bundle != null) {
            _loadedTexture = (Texture2D)bundle.Load(texture,typeof(Texture2D));
            if (_loadedTexture != null) {
                UITexture tex = GetComponent<UITexture>();
                // A UITexture component must be present on this object.
                tex.mainTexture = _loadedTexture;
                _lastBundle = assetbundle;
                _lastTexture = texture;
            } else {
                Debug.LogWarning("UIAssetBundleTexture: Could not load texture " + texture);
            }
        } else {
            Debug.LogWarning("UIAssetBundleTexture: Could not load bundle " + assetbundle);
        }
    }

    private void Release(string bundle, string texture) {
        if (_loadedTexture) {
            // Asking for the same bundle and texture again keeps the current texture rather than
            // unloading it.
            if ((_lastBundle != bundle) || (_lastTexture != texture)) {
                Resources.UnloadAsset(_loadedTexture);
                _loadedTexture = null;
                _lastBundle = null;
                _lastTexture = null;
            }
        }
    }

    void OnDestroy() {
        if (!Application.isPlaying) {
            return;
        }
        Release(string.Empty, string.Empty);
    }

    private IEnumerator Refresh(UITexture tex) {
        tex.enabled = false;
        yield return new WaitForEndOfFrame();
        tex.enabled = true;
    }
}
