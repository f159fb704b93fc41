/*
 * Draws an immediate-mode developer screen that edits shared BALF_Settings values (version
 * numbers, franchise text, network environment and master URL), shows the device ID and offers a
 * button that loads the Preloader scene. Start copies the version fields and franchise into
 * private fields, and each OnGUI pass draws them as text fields and writes them back to the
 * settings object.
 */
using UnityEngine;

public class DeveloperPanel : MonoBehaviour {

	private int _major;
	private int _minor;
	private int _patch;
	private int _build;
	private string _franquicia;

	public void Start () {
		_major = BALF_Settings.Instance.VersionMajor;
		_minor = BALF_Settings.Instance.VersionMinor;
		_patch = BALF_Settings.Instance.VersionPatchLevel;
		_build = BALF_Settings.Instance.BuildNumber;
		_franquicia = BALF_Settings.Instance.Franquicia;
	}

	/// <summary>
	/// MostrarHoriz and MostrarVert wrap a drawing callback between flexible spaces, centering it
	/// along a row or column; like all GUILayout calls they only work during OnGUI.
	/// </summary>
	public delegate void CBack();
	public void MostrarHoriz(CBack cback) {
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		cback ();
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	public void MostrarVert(CBack cback) {
		GUILayout.BeginVertical ();
		GUILayout.FlexibleSpace ();
		cback ();
		GUILayout.FlexibleSpace ();
		GUILayout.EndVertical ();
	}

	void MostrarVersion() {
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		GUILayout.Label ("BALF " + BALF_Settings.Instance.GetVersionString (false));
		GUILayout.Space (20);
		GUILayout.Label ("Franquicia ");
		_franquicia = GUILayout.TextField (_franquicia );

		GUILayout.FlexibleSpace ();
		GUILayout.Label ("VMajor ");
		// int.TryParse writes 0 when the text does not parse, so clearing a field or typing "12a"
		// turns that number into 0 on the same pass.
		int.TryParse (GUILayout.TextField (_major.ToString ()), out _major);

		GUILayout.FlexibleSpace ();
		GUILayout.Label ("VMinor ");
		int.TryParse (GUILayout.TextField (_minor.ToString ()), out _minor);

		GUILayout.FlexibleSpace ();
		GUILayout.Label ("VPatch ");
		int.TryParse (GUILayout.TextField (_patch.ToString ()), out _patch);

		GUILayout.FlexibleSpace ();
		GUILayout.Label ("VBuild ");
		int.TryParse (GUILayout.TextField (_build.ToString ()), out _build);

		GUILayout.FlexibleSpace ();

		// Settings are written back on every pass, so edits apply immediately with no confirm
		// step.
		BALF_Settings o = BALF_Settings.Instance;
		o.VersionMajor = _major;
		o.VersionMinor = _minor;
		o.VersionPatchLevel = _patch;
		o.BuildNumber = _build;
		o.Franquicia = _franquicia;

		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	void MostrarEntorno () {
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		GUILayout.Label ("Entorno :" + BALF_Settings.Instance.NetEnviron.ToUpper());

		string [] e = new string [] { "dev", "qa", "pre-prod", "release"};
		GUILayout.Space (20);
		foreach (string c in e) {
			GUILayout.FlexibleSpace ();
			if (GUILayout.Button (c.ToUpper())) {
				// Stores the lowercase name; the label above shows it uppercased.
				BALF_Settings.Instance.NetEnviron = c;
			}
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	void MostrarJugar() {
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button ("JUGAR!")) {
			Application.LoadLevel ("Preloader");
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	void MostrarDevice() {
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		GUILayout.Label ("DEVICE ID:    ");
		GUILayout.FlexibleSpace ();
		// The returned text is discarded, so the ID can be viewed and selected but any typed edit
		// is lost on the next pass.
		GUILayout.TextField (SystemInfo.deviceUniqueIdentifier);
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	void MostrarURL() {
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		GUILayout.Label ("URL:  ");
		BALF_Settings.Instance.MasterURL = GUILayout.TextArea (BALF_Settings.Instance.MasterURL);
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
    }

    /// <summary>
    /// Wraps all rows in a 20-pixel left and top margin, with flexible space between rows spreading
    /// them over the screen height.
    /// </summary>
    public void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(20);
        GUILayout.BeginVertical();
        GUILayout.Space(20);

        MostrarVersion ();
		GUILayout.FlexibleSpace ();

		MostrarEntorno ();
		GUILayout.FlexibleSpace ();
	
		MostrarDevice();
		GUILayout.FlexibleSpace ();
	
		MostrarURL();
		GUILayout.FlexibleSpace ();

		MostrarJugar ();
		GUILayout.FlexibleSpace ();
		
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal(); 
    }
}
