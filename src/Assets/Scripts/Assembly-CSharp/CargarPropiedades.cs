/*
 * Loads the scene objects for the player's four equipped property kinds: house, patio, garden and
 * vehicle. Cargar starts one CargarElemento coroutine per kind, or only one when a kind is given.
 * Each coroutine waits for player property data, looks up the equipped id in skins and resolves it
 * to a Propiedad. It then drives CargarBundlePropiedad to fetch that property's bundle, falling
 * back to a default prefab, and instantiates the result with a per-kind name and tag. Each Cargada
 * flag is cleared before its load and set after it, so other code can poll progress. Recargar
 * destroys the tagged instances and unloads the named bundle before loading that kind again, so
 * its names and tags must match those in CargarElemento.
 */
using System.Collections;
using PRINOTRA;
using UnityEngine;

public class CargarPropiedades : MonoBehaviour
{
	public bool CasaCargada;

	public bool PatioCargado;

	public bool JardinCargado;

	public bool VehiculoCargado;

	public GameObject PrefabPiscinaPorDefecto;

	public GameObject PrefabCochePorDefecto;

	public GameObject SpinnerCasa;

	public GameObject SpinnerPatio;

	public GameObject SpinnerJardin;

	public GameObject SpinnerCoche;

	private void Start()
	{
		Cargar();
	}

	/// <summary>
	/// Reuses a bundle of the property's version when the manager already has one; otherwise it
	/// requests the bundle and waits frame by frame until the callback sets downloaded. A null prop
	/// or a prop without bundle info skips straight to DefaultPrefab, and a failed download leaves
	/// downloadedBundle null and also falls back. When both are null nothing is instantiated, but
	/// the spinner is still hidden at the end.
	/// </summary>
	private IEnumerator CargarBundlePropiedad(string name, string tag, Propiedad prop, GameObject DefaultPrefab, GameObject Spinner)
	{
		AssetBundle downloadedBundle = null;
		bool downloaded = false;
		NGUITools.SetActive(Spinner, true);
		if (prop != null && prop.bundle != null)
		{
			downloadedBundle = AssetBundleManager.Instance.GetAssetBundle(name, prop.bundle.version);
			if ((bool)downloadedBundle)
			{
				downloaded = true;
			}
			else
			{
				// The callback sets downloaded for every status, success or not, so the wait loop
				// below can end even when the download fails.
				AssetBundleManager.Instance.LoadAssetBundle(name, prop.bundle.fichero, Config.CDN, prop.bundle.version, true, delegate(AssetBundleManager.RequestStatus status, AssetBundle bundle)
				{
					downloaded = true;
					if (status == AssetBundleManager.RequestStatus.DONE)
					{
						downloadedBundle = bundle;
					}
					else
					{
						Debug.LogWarning(name + ": Error descargando bundle " + status);
					}
				});
			}
		}
		else
		{
			downloaded = true;
		}
		while (!downloaded)
		{
			yield return new WaitForEndOfFrame();
		}
		GameObject prefab = null;
		if ((bool)downloadedBundle)
		{
			// The bundle must hold the scene prefab under the asset name PrefabEscena.
			prefab = downloadedBundle.Load("PrefabEscena", typeof(GameObject)) as GameObject;
		}
		else
		{
			prefab = DefaultPrefab;
		}
		if ((bool)prefab)
		{
			GameObject instancia = Object.Instantiate(prefab) as GameObject;
			if ((bool)instancia)
			{
				instancia.name = name;
				// Recargar uses this tag to find and destroy the instance.
				instancia.tag = tag;
			}
			else
			{
				Debug.LogWarning(name + ": Error instanciando prefab");
			}
		}
		NGUITools.SetActive(Spinner, false);
	}

	private IEnumerator CargarElemento(ETiposPropiedad elemento)
	{
		// Every branch below reads skins from this data, so it must have arrived first.
		while (DatosJugador.Jugador.propiedades == null)
		{
			yield return new WaitForEndOfFrame();
		}
		if (elemento == ETiposPropiedad.casa)
		{
			int idcasa = DatosJugador.Jugador.propiedades.skins.idcasa;
			Propiedad prop = DatosJugador.Jugador.propiedades.ObtenerPorId(idcasa);
			NGUITools.SetActive(SpinnerCasa, false);
			IEnumerator rutina = CargarBundlePropiedad("CargarPropiedad:Casa", "propiedades_casa", prop, null, SpinnerCasa);
			if (rutina != null)
			{
				// Steps the inner coroutine by hand and yields each value it produces, so the flag
				// below is set only after the prefab has been instantiated.
				yield return rutina.Current;
				while (rutina.MoveNext())
				{
					yield return rutina.Current;
				}
			}
			CasaCargada = true;
		}
		if (elemento == ETiposPropiedad.patio)
		{
			int idpatio = DatosJugador.Jugador.propiedades.skins.idpatio;
			Propiedad prop = DatosJugador.Jugador.propiedades.ObtenerPorId(idpatio);
			NGUITools.SetActive(SpinnerPatio, false);
			IEnumerator rutina = CargarBundlePropiedad("CargarPropiedad:Patio", "propiedades_patio", prop, PrefabPiscinaPorDefecto, SpinnerPatio);
			if (rutina != null)
			{
				yield return rutina.Current;
				while (rutina.MoveNext())
				{
					yield return rutina.Current;
				}
			}
			PatioCargado = true;
		}
		if (elemento == ETiposPropiedad.jardin)
		{
			int idjardin = DatosJugador.Jugador.propiedades.skins.idjardin;
			Propiedad prop = DatosJugador.Jugador.propiedades.ObtenerPorId(idjardin);
			NGUITools.SetActive(SpinnerJardin, false);
			IEnumerator rutina = CargarBundlePropiedad("CargarPropiedad:Jardin", "propiedades_jardin", prop, null, SpinnerJardin);
			if (rutina != null)
			{
				yield return rutina.Current;
				while (rutina.MoveNext())
				{
					yield return rutina.Current;
				}
			}
			JardinCargado = true;
		}
		if (elemento == ETiposPropiedad.vehiculo)
		{
			int idcoche = DatosJugador.Jugador.propiedades.skins.idvehiculo;
			Propiedad prop = DatosJugador.Jugador.propiedades.ObtenerPorId(idcoche);
			NGUITools.SetActive(SpinnerCoche, false);
			IEnumerator rutina = CargarBundlePropiedad("CargarPropiedad:Coche", "propiedades_coche", prop, PrefabCochePorDefecto, SpinnerCoche);
			if (rutina != null)
			{
				yield return rutina.Current;
				while (rutina.MoveNext())
				{
					yield return rutina.Current;
				}
			}
			VehiculoCargado = true;
		}
		yield return null;
	}

	private void Cargar()
	{
		// With no kind given, all four kinds start loading in parallel.
		Cargar(null);
	}

	private void Cargar(ETiposPropiedad? tipo)
	{
		// A value matching none of the four cases falls through and reloads all four kinds.
		if (tipo.HasValue)
		{
			switch (tipo.Value)
			{
			case ETiposPropiedad.casa:
				CasaCargada = false;
				StartCoroutine(CargarElemento(ETiposPropiedad.casa));
				return;
			case ETiposPropiedad.patio:
				PatioCargado = false;
				StartCoroutine(CargarElemento(ETiposPropiedad.patio));
				return;
			case ETiposPropiedad.jardin:
				JardinCargado = false;
				StartCoroutine(CargarElemento(ETiposPropiedad.jardin));
				return;
			case ETiposPropiedad.vehiculo:
				VehiculoCargado = false;
				StartCoroutine(CargarElemento(ETiposPropiedad.vehiculo));
				return;
			}
		}
		CasaCargada = false;
		StartCoroutine(CargarElemento(ETiposPropiedad.casa));
		PatioCargado = false;
		StartCoroutine(CargarElemento(ETiposPropiedad.patio));
		JardinCargado = false;
		StartCoroutine(CargarElemento(ETiposPropiedad.jardin));
		VehiculoCargado = false;
		StartCoroutine(CargarElemento(ETiposPropiedad.vehiculo));
	}

	public void Recargar(ETiposPropiedad tipo)
	{
		string etiqueta = string.Empty;
		string nombreBundle = string.Empty;
		switch (tipo)
		{
		case ETiposPropiedad.casa:
			etiqueta = "propiedades_casa";
			nombreBundle = "CargarPropiedad:Casa";
			break;
		case ETiposPropiedad.jardin:
			etiqueta = "propiedades_jardin";
			nombreBundle = "CargarPropiedad:Jardin";
			break;
		case ETiposPropiedad.patio:
			etiqueta = "propiedades_patio";
			nombreBundle = "CargarPropiedad:Patio";
			break;
		case ETiposPropiedad.vehiculo:
			etiqueta = "propiedades_coche";
			nombreBundle = "CargarPropiedad:Coche";
			break;
		}
		// Removes the old instances of this kind and unloads its bundle name before Cargar loads
		// the newly equipped property under the same name and tag.
		GameObject[] objetos = GameObject.FindGameObjectsWithTag(etiqueta);
		foreach (GameObject obj in objetos)
		{
			Object.DestroyImmediate(obj);
		}
		AssetBundleManager.Instance.UnloadAssetBundle(nombreBundle, true);
		Cargar(tipo);
	}
}
