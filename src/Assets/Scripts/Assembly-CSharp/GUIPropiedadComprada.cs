/*
 * Purchase-confirmation screen that shows a 3D detail model of PropiedadSeleccionada, circled by a
 * dedicated orbit camera. BeginState starts LoadPropiedadComprada, which swaps cameras, turns fog
 * off and shows a loading overlay. It then reloads the kind's bundle, instantiates its
 * PrefabDetalle under AnclaPropiedad and frames it with CamaraAutoOrbit, using per-kind settings
 * from PrefabsPropiedad, before showing the bonus labels. EndState reverts the cameras, the
 * overlay, the instance and the saved fog setting. PropiedadSeleccionada must be set before the
 * state begins.
 */
using System;
using System.Collections;
using PRINOTRA;
using UnityEngine;

public class GUIPropiedadComprada : GUIEstadoBase
{
	/// <summary>
	/// Inspector-set camera framing for one property kind, matched by Tipo in GetPrefabPropiedad.
	/// </summary>
	[Serializable]
	public class PrefabPropiedad
	{
		public ETiposPropiedad Tipo;

		public Vector3 OffsetCamara;

		public float DistanciaCamara;

		public float AnguloCamara;
	}

	public UILabel LabelPropiedad;

	public GameObject ContenedorTickets;

	public GameObject ContenedorMoral;

	public Texture2D FondoAMostrar;

	public Camera CamaraPropiedades;

	public Camera CamaraPrincipal;

	public Propiedad PropiedadSeleccionada;

	public Transform AnclaPropiedad;

	public AudioClip AudioExito;

	public PrefabPropiedad[] PrefabsPropiedad;

	private GameObject _propiedadInstanciada;

	private CamaraAutoOrbit _orbitCam;

	private bool _fogEnabled;

	/// <summary>
	/// Takes the first entry whose Tipo matches; when none matches, the defaults apply: no offset,
	/// distance 1 and 15 degrees.
	/// </summary>
	private void GetPrefabPropiedad(Propiedad prop_sel, out Vector3 offset, out float distancia, out float angulo)
	{
		offset = Vector3.zero;
		distancia = 1f;
		angulo = 15f;
		PrefabPropiedad[] prefabsPropiedad = PrefabsPropiedad;
		foreach (PrefabPropiedad prefabPropiedad in prefabsPropiedad)
		{
			if (prefabPropiedad.Tipo == prop_sel.tipo)
			{
				offset = prefabPropiedad.OffsetCamara;
				distancia = prefabPropiedad.DistanciaCamara;
				angulo = prefabPropiedad.AnguloCamara;
				break;
			}
		}
	}

	public IEnumerator LoadPropiedadComprada()
	{
		CamaraPrincipal.enabled = false;
		CamaraPropiedades.enabled = true;
		// Saves the fog setting so EndState can restore it.
		_fogEnabled = RenderSettings.fog;
		RenderSettings.fog = false;
		pnFullScreen.MostrarFondo(FondoAMostrar);
		pnFullScreen.MostrarLoading(true);
		pnFullScreen.MostrarLabelLoading(I18N.GetString("propiedades_descarga").ToUpper());
		pnFullScreen.MostrarProgresoLoading(0f);
		Vector3 offset = Vector3.zero;
		float distancia = 1f;
		float angulo = 1f;
		GameObject prefab = null;
		GetPrefabPropiedad(PropiedadSeleccionada, out offset, out distancia, out angulo);
		string bundle_name = string.Empty;
		switch (PropiedadSeleccionada.tipo)
		{
		case ETiposPropiedad.casa:
			bundle_name = "CargarPropiedad:Casa";
			break;
		case ETiposPropiedad.jardin:
			bundle_name = "CargarPropiedad:Jardin";
			break;
		case ETiposPropiedad.patio:
			bundle_name = "CargarPropiedad:Patio";
			break;
		case ETiposPropiedad.vehiculo:
			bundle_name = "CargarPropiedad:Coche";
			break;
		}
		// Uses the same bundle names as CargarPropiedades, so this unloads whatever that loader
		// holds for the kind before loading the bought property under that name.
		AssetBundleManager.Instance.UnloadAssetBundle(bundle_name, true);
		AssetBundle bundle = null;
		bool downloaded = false;
		AssetBundleManager.Instance.LoadAssetBundle(bundle_name, PropiedadSeleccionada.bundle.fichero, Config.CDN, PropiedadSeleccionada.bundle.version, true, delegate(AssetBundleManager.RequestStatus status, AssetBundle down_bundle)
		{
			downloaded = true;
			if (status == AssetBundleManager.RequestStatus.DONE)
			{
				bundle = down_bundle;
			}
		});
		// Polls each frame until the callback fires and feeds the manager's progress to the
		// loading bar; a failed load leaves bundle null, and then no model is shown.
		while (!downloaded)
		{
			yield return new WaitForEndOfFrame();
			pnFullScreen.MostrarProgresoLoading(AssetBundleManager.Instance.CurrentProgres);
		}
		if ((bool)bundle)
		{
			prefab = bundle.Load("PrefabDetalle", typeof(GameObject)) as GameObject;
		}
		_orbitCam = CamaraPropiedades.GetComponent<CamaraAutoOrbit>();
		// Without the orbit camera the coroutine stops here, and the loading overlay stays
		// visible.
		if (!_orbitCam)
		{
			Debug.LogError("GUIPropiedadComprada: no pude obtener OrbitCam");
			yield break;
		}
		if ((bool)prefab)
		{
			_propiedadInstanciada = (GameObject)UnityEngine.Object.Instantiate(prefab);
			// Bounds grow only from renderers on layer 15. The larger of the x and z sizes, times
			// three, becomes the orbit distance; for example, x 4 and z 2 give 12.
			Bounds limites = new Bounds(Vector3.zero, Vector3.zero);
			Renderer[] renderers = _propiedadInstanciada.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in renderers)
			{
				if (renderer.gameObject.layer == 15)
				{
					limites.Encapsulate(renderer.bounds);
				}
			}
			float tamanoMaximo = Mathf.Max(limites.size.z, Mathf.Max(limites.size.x, limites.size.z));
			_orbitCam.AlturaGrados = angulo;
			_orbitCam.Distancia = tamanoMaximo * 3f;
			_orbitCam.Offset = offset;
			_propiedadInstanciada.transform.parent = AnclaPropiedad;
			_propiedadInstanciada.transform.localPosition = Vector3.zero;
			_propiedadInstanciada.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
			_propiedadInstanciada.transform.localScale = Vector3.one;
		}
		pnFullScreen.MostrarLoading(false);
		pnFullScreen.ActivarDestello(true);
		LabelPropiedad.text = I18N.GetString("mensaje_prop_comprada_" + PropiedadSeleccionada.tipo).ToUpper();
		// Each bonus row is shown, as "+N", only when its value is positive.
		if (PropiedadSeleccionada.energia > 0)
		{
			NGUITools.SetActive(ContenedorTickets, true);
			ContenedorTickets.GetComponentInChildren<UILabel>().text = "+" + PropiedadSeleccionada.energia;
		}
		else
		{
			NGUITools.SetActive(ContenedorTickets, false);
		}
		if (PropiedadSeleccionada.moral > 0)
		{
			NGUITools.SetActive(ContenedorMoral, true);
			ContenedorMoral.GetComponentInChildren<UILabel>().text = "+" + PropiedadSeleccionada.moral;
		}
		else
		{
			NGUITools.SetActive(ContenedorMoral, false);
		}
		NGUITools.PlaySound(AudioExito);
	}

	public override void BeginState()
	{
		base.BeginState();
		StartCoroutine("LoadPropiedadComprada");
	}

	/// <summary>
	/// Reverses LoadPropiedadComprada: it restores the main camera and the saved fog setting, and
	/// destroys the shown model.
	/// </summary>
	public override void EndState()
	{
		pnFullScreen.OcultarFondo();
		pnFullScreen.ActivarDestello(false);
		CamaraPropiedades.enabled = false;
		CamaraPrincipal.enabled = true;
		if ((bool)_propiedadInstanciada)
		{
			UnityEngine.Object.Destroy(_propiedadInstanciada);
			_propiedadInstanciada = null;
		}
		RenderSettings.fog = _fogEnabled;
		base.EndState();
	}

	private void OnContinuar()
	{
		StateManager.Instance.currentState = "GUIPropiedades";
	}
}
