/*
 * Builds short staged plays on a pitch from scene prefabs. Each scene prefab's child transforms
 * are markers, and a marker's name picks what is attached there: the player, the opponent, a
 * camera, a ball or a pooled extra character. Awake indexes player prefabs by lowercased name, and
 * indexes scene prefabs by the category and scene parsed from their names. LoadEscena clears the
 * previous scene, instantiates the chosen prefab under an anchor, fills its markers through
 * PoblarEscena and mounts the shared camera on one of its camera markers. Pooled characters,
 * Jugador, Oponente and the camera are detached before each scene is destroyed, so they carry over
 * between scenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RetosPlayer : MonoBehaviour {
	/// <summary>
	/// Anchor positions on the pitch, each mapped to a transform field by GetAncla. TOTAL_ANCLAS
	/// equals the count of real anchors (9), so GetAnclaRandom picks a value from 0 to 8. NONE maps
	/// to no transform.
	/// </summary>
	public enum AnclasJugada {
		LOCAL_DERECHA,
		LOCAL,
		LOCAL_IZQUIERDA,
		DERECHA,
		CENTRO,
		IZQUIERDA,
		VISIT_DERECHA,
		VISIT,
		VISIT_IZQUIERDA,
		TOTAL_ANCLAS,
		NONE = -1
	}
	
	/// <summary>
	/// Field of view for a camera marker whose pose part does not parse as a float.
	/// </summary>
	public float DefaultCameraFOV = 45;
	public float DefaultAnimDuration = 3.5f;

	// prefabs

	public GameObject[] PrefabsEscena;
	public GameObject[] PrefabsJugadores;

	public Transform Jugador;
	public Transform Oponente;

	public GameObject PrefabBalon;
	public GameObject PrefabSombraJugador;
	public GameObject PrefabSombraBalon;
	public GameObject PrefabSombraJugadorDinamica;

	public bool UsarEquipoOficial;

	/// <summary>
	/// Set once the dynamic shadow has been attached to Jugador (or to Oponente, for the next
	/// field). These flags stay set across scenes, so each character gets that shadow only once.
	/// </summary>
	private bool _sombraAJugador = false;
	private bool _sombraAOponente = false;

	// scene objects

	public Transform Camara;
	public Transform CentroCampoJuego; 
	
	public Transform BandaDerecha;
	public Transform BandaIzquierda;

	public Transform AreaLocal;
	public Transform AreaLocalDerecha;
	public Transform AreaLocalIzquierda;

	public Transform AreaVisit;
	public Transform AreaVisitDerecha;
	public Transform AreaVisitIzquierda;

	// internal
	private GameObject _escenaActual = null;
	private List<GameObject> _balones = null; // Array para destruirlos en tiempo real y evitar crash de iOS.
	/// <summary>
	/// Texture overrides keyed by prefab name. The unlit materials built from them are created
	/// lazily by GetMaterialOverride and cached per name in the next field.
	/// </summary>
	private Dictionary<string, Texture2D> _textureOverride = null;
	private Dictionary<string, Material> _materialOverride = null;
	/// <summary>
	/// A pool slot holds the string hash of a lowercased model name and the character instantiated
	/// for it. GetFromPool fills slots in index order.
	/// </summary>
	private struct PoolEntry{
		public int hashcode;
		public GameObject obj;
	}
	/// <summary>
	/// Fixed capacity: once all 100 slots hold characters that are active or belong to other names,
	/// GetFromPool returns null.
	/// </summary>
	private PoolEntry[] _prefabPool = new PoolEntry[100];

	public class CatalogoEscenas {
		public Dictionary<string, GameObject> escenas;
		
		public CatalogoEscenas() {
			escenas = new Dictionary<string, GameObject>();
		}
	}
	private Dictionary<string, CatalogoEscenas> _categoriasEscena = null;
	private Dictionary<string, GameObject> _diccionarioJugadores = null;

	// scene data
	private class EntradaPrefab {
		public string modelo;
		public string pose;
		public string variant;
	}

	private class EntradaCamara {
		public Transform tr;
		public float fov;
	}
	
	/// <summary>
	/// Camera markers collected while the current scene is populated. LimpiarEscenaActual clears
	/// this list.
	/// </summary>
	private List<EntradaCamara> _camarasEscenaActual;

	/// <summary>
	/// Replaces any existing texture for the key. GetFromPool looks materials up by lowercased
	/// model name, so keys need to be lowercase to match.
	/// </summary>
	public void SetTextureOverride(string prefab, Texture2D tex){
		if(_textureOverride == null){
			_textureOverride = new Dictionary<string, Texture2D>();
			_materialOverride = new Dictionary<string, Material>();
		}
		if(_textureOverride.ContainsKey(prefab)){
			_textureOverride.Remove(prefab);
		}
		_textureOverride.Add(prefab, tex); 
	}
	
	public Texture2D GetTextureOverride(string prefab){
		if(_textureOverride == null){
			_textureOverride = new Dictionary<string, Texture2D>();
		}
		Texture2D ret = null;
		_textureOverride.TryGetValue(prefab, out ret);
		return ret;
	}

	/// <summary>
	/// Builds an Unlit/Texture material on first request, and only when the name is a registered
	/// player prefab that has a texture override; the material is then cached. Otherwise it returns
	/// null and caches nothing, so a later call can still build the material once a texture is set.
	/// Requires Awake to have run, because the player dictionary is used directly.
	/// </summary>
	public Material GetMaterialOverride(string prefab){
		if(_materialOverride == null){
			_materialOverride = new Dictionary<string, Material>();
		}
		Material ret = null;
		if(! _materialOverride.TryGetValue(prefab, out ret)){
			GameObject gameObject = null;
			if(_diccionarioJugadores.TryGetValue(prefab, out gameObject)){
				Texture2D textureOverride = GetTextureOverride(prefab);
				if(textureOverride != null){
					Material retMaterial = new Material(Shader.Find("Unlit/Texture"));
					retMaterial.name = "material_"+prefab;
					retMaterial.mainTexture = textureOverride;				
					_materialOverride.Add(prefab, retMaterial);
					return retMaterial;
				}
			}
		}
		return ret;
	}
	
	public class EscenaReto {
		public string categoria;
		public string escena;
	}
	
	/// <summary>
	/// Splits the lowercased name on '-'. "Ataque-Pase1" gives categoria "ataque" and escena
	/// "pase1". "Pase1" gives escena "pase1" with an empty categoria. Any parts after the second
	/// are dropped.
	/// </summary>
	public EscenaReto GetEscenaReto(string nombre){
		EscenaReto escena = new EscenaReto();
		string[] subNombres = nombre.ToLower().Split('-');
		if(subNombres.Length > 1){
			escena.escena = subNombres[1];
			escena.categoria = subNombres[0];
		}else{
			escena.escena = subNombres[0];
			escena.categoria = string.Empty;
		}
		return escena;
	}
	
	private EntradaPrefab GetEntradaPrefab(string nombre) {
		EntradaPrefab ret = new EntradaPrefab();
		string[] poseVariant = nombre.ToLower().Split('@');
		string[] modelVariant = poseVariant[0].Split('-');
		ret.modelo = modelVariant[0];
		ret.pose = poseVariant.Length > 1 ? poseVariant[1] : string.Empty;
		ret.variant = modelVariant.Length > 1 ? modelVariant[1] : string.Empty;
		return ret;
	}

	private GameObject GetPrefabEscena(string categoria, string escena) {
		CatalogoEscenas catalogoCategoria = null;
		if(_categoriasEscena.TryGetValue(categoria, out catalogoCategoria)){
			GameObject escenaReturn = null;
			if(catalogoCategoria.escenas.TryGetValue(escena, out escenaReturn)){
				return escenaReturn;
			}
		}
		return null;
	}

	/// <summary>
	/// Scene prefabs without a '-' go into the empty-string category. Two prefabs with the same
	/// category and scene name make Dictionary.Add throw.
	/// </summary>
	private void AnyadirEscenaCatalogo(GameObject obj) {
		if(obj != null){
			EscenaReto escenaReto = GetEscenaReto(obj.name);
			CatalogoEscenas catalogoCategoria = null;
			if(! _categoriasEscena.TryGetValue(escenaReto.categoria, out catalogoCategoria)){
				catalogoCategoria = new CatalogoEscenas();
				_categoriasEscena.Add(escenaReto.categoria, catalogoCategoria);
			}
			catalogoCategoria.escenas.Add(escenaReto.escena, obj);
		}
	}

	/// <summary>
	/// Attaches an instance of the dynamic player shadow prefab under the first descendant whose
	/// name matches nombrehueso exactly. If no bone matches, the shadow goes under the character
	/// root. A null character gets nothing.
	/// </summary>
	private void AcoplarSombraAHueso(GameObject sombra, GameObject personaje, string nombrehueso){
		if(personaje != null){
			Transform[] trs = personaje.gameObject.GetComponentsInChildren<Transform>();
			foreach(Transform tr in trs){
				if(tr.name == nombrehueso){
					AcoplarSombra(PrefabSombraJugadorDinamica, tr.gameObject);
					return;
				}
			}
			AcoplarSombra(PrefabSombraJugadorDinamica, personaje);
		}
	}
	
	/// <summary>
	/// Builds the lookup tables once. Player prefab names that differ only in case make Add throw.
	/// </summary>
	private void Awake() {
		_camarasEscenaActual = new List<EntradaCamara>();
		_categoriasEscena = new Dictionary<string, CatalogoEscenas>();
		_diccionarioJugadores = new Dictionary<string, GameObject>();
		_balones = new List<GameObject>();
		
		for (int i = 0; i < PrefabsJugadores.Length; ++i) {
			GameObject prefab = PrefabsJugadores[i];
			_diccionarioJugadores.Add(prefab.name.ToLower(), prefab);
		}
		for (int i = 0; i < PrefabsEscena.Length; ++i) {
			AnyadirEscenaCatalogo(PrefabsEscena[i]);
		}
	}
	
	private GameObject GetPrefabJugador(string jugador) {
		GameObject retorno = null;
		_diccionarioJugadores.TryGetValue(jugador.ToLower(), out retorno);
		return retorno;
	}

	/// <summary>
	/// Detaching has to come before DestroyImmediate. Otherwise the pooled characters, Jugador,
	/// Oponente and the camera, which are still parented to the scene's markers, would be destroyed
	/// along with it.
	/// </summary>
	public void LimpiarEscenaActual() {
		if(_escenaActual != null){
			DesacoplarPersonajesYCamara();
			_camarasEscenaActual.Clear();
			DestroyImmediate(_escenaActual);
		}
	}

	private Transform GetAncla(AnclasJugada ancla) {
		switch(ancla){
			case AnclasJugada.CENTRO: return CentroCampoJuego;
			case AnclasJugada.DERECHA: return BandaDerecha;
			case AnclasJugada.IZQUIERDA: return BandaIzquierda;
			case AnclasJugada.LOCAL: return AreaLocal;
			case AnclasJugada.LOCAL_DERECHA: return AreaLocalDerecha;
			case AnclasJugada.LOCAL_IZQUIERDA: return AreaLocalIzquierda;
			case AnclasJugada.VISIT: return AreaVisit;
			case AnclasJugada.VISIT_DERECHA: return AreaVisitDerecha;
			case AnclasJugada.VISIT_IZQUIERDA: return AreaVisitIzquierda;
		}
		return null;
	}
	
	/// <summary>
	/// Clears the current scene first, even when the anchor or the scene turns out to be missing,
	/// so a failed load leaves nothing shown. Category and scene names are lowercased to match the
	/// catalog keys.
	/// </summary>
	public void LoadEscena(string categoria, string nombreEscena, AnclasJugada ancla, bool defensa, bool invertir, float duracion, bool randomStart){
		LimpiarEscenaActual();
		GameObject prefabescena = GetPrefabEscena(categoria.ToLower(), nombreEscena.ToLower());
		Transform anclaTransform = GetAncla(ancla);
		float startime = 0;
		// startime is a fraction of each clip's length: 0.25 on a 4 s clip starts it at 1 s. A
		// random start makes the scene animation loop; a normal start plays it once.
		if(randomStart){
			startime = Random.Range(0f, 1f);
		}
		if(anclaTransform == null){
			Debug.LogWarning("LoadEscena: No pude encontrar Transform para el ancla "+ancla);
			return;
		}
		if(prefabescena != null) {
			_escenaActual = (GameObject)Instantiate(prefabescena);
			float speedup = 1;
			if(_escenaActual.animation != null){
				AnimationClip clip = _escenaActual.animation.clip;
				if(clip != null){
					if(randomStart){
						clip.wrapMode = WrapMode.Loop;
					}else{
						clip.wrapMode = WrapMode.Once;
					}
					foreach(AnimationState astate in _escenaActual.animation){
						astate.time = astate.length * startime;
					}
				}
			}
			_escenaActual.transform.parent = anclaTransform;
			// Centres the scene on the anchor while keeping the prefab's own height offset.
			// invertir turns the scene 180 degrees about Y.
			_escenaActual.transform.localPosition = new Vector3(0, prefabescena.transform.localPosition.y, 0);
			_escenaActual.transform.localRotation = Quaternion.Euler(new Vector3(0,invertir ? 180 : 0,0));
			_escenaActual.transform.localScale = Vector3.one;
			PoblarEscena(_escenaActual, defensa, invertir, speedup, startime);
			// Picks a random camera marker collected by PoblarEscena. If there are none,
			// Random.Range(0, 0) returns 0, CambiarCamara's bounds check fails, and the camera
			// stays where it is.
			CambiarCamara(Random.Range(0, _camarasEscenaActual.Count));
		}else{
			Debug.LogWarning("LoadEscena: No pude encontrar escena Actual "+nombreEscena);
		}
	}
	
	/// <summary>
	/// Keys are looked up exactly as given, so names must already be lowercase to match the
	/// catalog.
	/// </summary>
	public bool ExisteEscena(string cat, string escena){
		if(_categoriasEscena.ContainsKey(cat)){
			return _categoriasEscena[cat].escenas.ContainsKey(escena);
		}
		return false;
	}

	/// <summary>
	/// The category is looked up without lowercasing, and an unknown category loads nothing. A
	/// catalog always holds at least one scene, because one is created only when a scene is added
	/// to it.
	/// </summary>
	public void LoadEscenaRandom(string categoria, AnclasJugada ancla) {
		CatalogoEscenas catalogo = null;
		if(_categoriasEscena.TryGetValue(categoria, out catalogo)){
			List<string> nombreEscenas = new List<string>(catalogo.escenas.Keys);
			string nombreEscena = nombreEscenas[Random.Range(0, nombreEscenas.Count)];
			LoadEscena(categoria, nombreEscena, ancla, false, false, DefaultAnimDuration, false);
		}
	}
	public void LoadEscenaRandom(string categoria, AnclasJugada ancla, bool defensa, bool invertir, float SegundosEscena){
		CatalogoEscenas catalogo = null;
		if(_categoriasEscena.TryGetValue(categoria, out catalogo)){
			List<string> nombreEscenas = new List<string>(catalogo.escenas.Keys);
			string nombreEscena = nombreEscenas[Random.Range(0, nombreEscenas.Count)];
			LoadEscena(categoria, nombreEscena, ancla, defensa, invertir, DefaultAnimDuration, false);
		}
	}

	public AnclasJugada GetAnclaRandom(){
		return (AnclasJugada)Random.Range(0, (int)AnclasJugada.TOTAL_ANCLAS);
	}
	
	/// <summary>
	/// Needs at least one registered category. With none, the list is empty and indexing it throws.
	/// </summary>
	public void LoadEscenaRandom(AnclasJugada ancla) {
		List<string> categorias = new List<string>(_categoriasEscena.Keys);
		string categoria = categorias[Random.Range(0, categorias.Count)];
		LoadEscenaRandom(categoria, ancla);
	}

	/// <summary>
	/// Scans the slots in order. An occupied slot with the same name hash and an inactive object is
	/// reactivated and reused. The first empty slot gets a new instance of the named player prefab,
	/// with its shadow and any material override. Returns null when the name is not a player
	/// prefab, or when no slot is free or reusable. Active instances are not reused, so two markers
	/// with the same model get two instances.
	/// </summary>
	private GameObject GetFromPool(string name){
		GameObject ret = null;
		int hash = name.GetHashCode();
		for(int i=0;i<_prefabPool.Length;i++){
			if(_prefabPool[i].obj != null){
				ret = _prefabPool[i].obj;
				if(_prefabPool[i].hashcode == hash && ! ret.activeInHierarchy){
					ret.SetActive(true);
					return ret;
				}
			} else {
				GameObject prefab = GetPrefabJugador(name);
				if(prefab != null){
					ret = (GameObject) Instantiate(prefab);
					AcoplarSombraAHueso(PrefabSombraJugador, ret, "Bip001");
					_prefabPool[i].hashcode = hash;
					_prefabPool[i].obj = ret;
					ret.SetActive(true);
					Material match = GetMaterialOverride(name);
					if(match != null){
						// Uses a skinned mesh renderer if there is one, otherwise any renderer in
						// the hierarchy.
						Renderer smrend = ret.GetComponentInChildren<SkinnedMeshRenderer>();
						if(smrend == null){
							smrend = ret.GetComponentInChildren<Renderer>();
						}
						if(smrend != null){
							smrend.material = match;
						}
					}
					return ret;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// In defence the two kits trade places: low swaps with low2, jugador with oponente, and the
	/// goalkeeper models likewise. Any other name passes through unchanged.
	/// </summary>
	private string GetNombreModeloJugador(string modelo, bool defensa){
		if(defensa){
			switch(modelo){
				case "low": return "low2";
				case "low2": return "low";
				case "low2portero": return "lowportero";
				case "lowportero": return "low2portero";
				case "jugador": return "oponente";
				case "oponente": return "jugador";
			}
		}
		return modelo;
	}
	
	/// <summary>
	/// Parents the character to the marker at zero local offset, and uses only the pose text before
	/// the first space. If there is an Animation with a clip of that name, the clip is cross-faded
	/// in and each state is moved to animationStart times its length. A positive start makes the
	/// clip loop; otherwise its last frame is held. With an empty pose or no Animation, the pose
	/// goes to a MeshSelector instead. Passing instantiate as false moves the given object itself.
	/// </summary>
	private GameObject Acoplar(Transform root, GameObject prefab, string pose, float animationSpeedup, float animationStart, bool instantiate) {
		pose = pose.Split(' ')[0];
		if(prefab != null) {
			GameObject personaje = null;
			if(instantiate){
				personaje = (GameObject)Instantiate(prefab);
			}else{
				personaje = prefab;
			}
			personaje.transform.parent = root;
			personaje.transform.localPosition = Vector3.zero;
			personaje.transform.localRotation = Quaternion.identity;
			SombraJugador sombrajug = personaje.GetComponentInChildren<SombraJugador>();
			if(sombrajug != null){
				sombrajug.ActualizarPos();
			}
			Animation panim = personaje.GetComponentInChildren<Animation>();
			if(! string.IsNullOrEmpty(pose) && panim != null){
				panim.enabled = true;
				AnimationClip clip = panim.GetClip(pose);
				if(clip != null){
					panim.Stop();
					if(animationStart > 0){
						clip.wrapMode = WrapMode.Loop;
					}else{
						clip.wrapMode = WrapMode.ClampForever;
					}
					panim.CrossFade(pose, 0.01f, PlayMode.StopAll);
					foreach(AnimationState state in panim) {
						state.time = state.length * animationStart;
					}
				}
			}else {
				MeshSelector poseSelector = personaje.GetComponentInChildren<MeshSelector>();
				if(poseSelector != null) {
					poseSelector.SetMesh(pose);
				}
			}
			return personaje;
		}
		return null;
	}
	
	/// <summary>
	/// Moves the persistent Jugador or Oponente to the marker, activates it and asks its Character
	/// component to play the pose.
	/// </summary>
	private void AcoplarPersonaje(Transform root, Transform perso, string pose, float animationSpeedup) {
		perso.parent = root;
		perso.localPosition = Vector3.zero;
		perso.localRotation = Quaternion.identity;
		perso.gameObject.SetActive(true);
		Character sc = perso.GetComponentInChildren<Character>();
		if (sc) {
			sc.PlayAnimation(pose,false,0,animationSpeedup,false);
		}else{
			Debug.LogWarning("AcoplarPersonaje: No pude encontrar script Character para el personaje "+perso.name);
		}
	}

	/// <summary>
	/// Pooled objects are deactivated so that GetFromPool can reuse them. DetachChildren unparents
	/// every child of that marker, not only the pooled object.
	/// </summary>
	private void DesacoplarPersonajesYCamara() {
		foreach (GameObject g in _balones) {
			Destroy(g);
		}
		_balones.Clear();

		for(int i=0;i<_prefabPool.Length;i++){
			GameObject obj = _prefabPool[i].obj;
			if(obj != null){
				obj.SetActive(false);
				if(obj.transform.parent != null){
					obj.transform.parent.DetachChildren();
				}
			}
		}
		if(Jugador.parent != null){
			Jugador.parent.DetachChildren();
			Jugador.gameObject.SetActive(false);
		}
		if(Oponente.parent != null){
			Oponente.parent.DetachChildren();
			Oponente.gameObject.SetActive(false);
		}
		if(Camara.parent != null){
			Camara.parent.DetachChildren();
		}
	}

	/// <summary>
	/// Applies the marker's field of view and mounts the shared camera on the marker, turned 180
	/// degrees about Y relative to it.
	/// </summary>
	private void CambiarCamara(int i) {
		if(_escenaActual != null && i >= 0 && i < _camarasEscenaActual.Count){
			Transform tr = _camarasEscenaActual[i].tr;
			Camara.camera.fieldOfView = _camarasEscenaActual[i].fov;
			Camara.transform.parent = tr;
			Camara.transform.localPosition = Vector3.zero;
			Camara.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
	}
	
	/// <summary>
	/// For camera markers, the pose part of the name holds the field of view: "camara@60" gives 60.
	/// Empty or unparseable text falls back to DefaultCameraFOV.
	/// </summary>
	private void AnyadirCamara(Transform tr, string fov, float animationSpeedup) {
		EntradaCamara entrada = new EntradaCamara();
		entrada.tr = tr;
		if(!float.TryParse(fov, out entrada.fov)){
			entrada.fov = DefaultCameraFOV;
		}
		_camarasEscenaActual.Add(entrada);
	}

	private GameObject AcoplarSombra(GameObject prefab, GameObject parent) {
		if(prefab != null) {
			GameObject sombra = (GameObject)Instantiate(prefab);
			sombra.transform.parent = parent.transform;
			sombra.transform.localPosition = Vector3.zero;
			sombra.transform.localRotation = Quaternion.identity;
			return sombra;
		}
		return null;
	}
	
	/// <summary>
	/// The list of descendants is taken before anything is attached, so characters, balls and
	/// shadows parented during the loop are not visited themselves. In defence, the player and the
	/// opponent swap markers.
	/// </summary>
	private void PoblarEscena(GameObject root, bool defensa, bool invertir, float animationSpeedup, float animationStart) {
		Transform[] trs = root.GetComponentsInChildren<Transform>();
		int length = trs.Length;
		for(int i = 0;i < length;i++){
			Transform tr = trs[i];
			GameObject instantiated = null;
			if(tr != root.transform){
				EntradaPrefab entradaPrefab = GetEntradaPrefab(tr.name.ToLower());
				switch(entradaPrefab.modelo){
					case "jugador":
						if(!defensa){
							NGUITools.SetActive(Jugador.gameObject, true);
							if(! _sombraAJugador){
								AcoplarSombraAHueso(PrefabSombraJugadorDinamica, Jugador.gameObject, "Bip001");
								_sombraAJugador = true;
							}
							AcoplarPersonaje(tr, Jugador, entradaPrefab.pose, animationSpeedup);
						}else{
							NGUITools.SetActive(Oponente.gameObject, true);
							if(! _sombraAOponente){
								AcoplarSombraAHueso(PrefabSombraJugadorDinamica, Oponente.gameObject, "Bip001");
								_sombraAOponente = true;
							}
							AcoplarPersonaje(tr, Oponente, entradaPrefab.pose, animationSpeedup);
						}
						break;
					case "oponente":
						if(!defensa){
							NGUITools.SetActive(Oponente.gameObject, true);
							if(! _sombraAOponente){
								AcoplarSombraAHueso(PrefabSombraJugadorDinamica, Oponente.gameObject, "Bip001");
								_sombraAOponente = true;
							}
							AcoplarPersonaje(tr, Oponente, entradaPrefab.pose, animationSpeedup);
						}else{
							if(! _sombraAJugador){
								AcoplarSombraAHueso(PrefabSombraJugadorDinamica, Jugador.gameObject, "Bip001");
								_sombraAJugador = true;
							}
							AcoplarPersonaje(tr, Jugador, entradaPrefab.pose, animationSpeedup);
						}
						break;
					case "camara":
						AnyadirCamara(tr, entradaPrefab.pose, animationSpeedup);
						break;
					case "balon":
						// Balls are new instances in each scene. They are kept in _balones so that
						// the next clear destroys them.
						instantiated = Acoplar(tr, PrefabBalon, string.Empty, animationSpeedup, animationStart, true);
						if (instantiated != null) {
							AcoplarSombra(PrefabSombraBalon, instantiated);
						}
						_balones.Add(instantiated);
						break;
					default:
						// Any other model name is treated as a pooled extra character, swapped for
						// its counterpart in defence.
						GameObject prefab = GetFromPool(GetNombreModeloJugador(entradaPrefab.modelo, defensa));
						if(prefab != null){
							instantiated = Acoplar(tr, prefab, entradaPrefab.pose, animationSpeedup, animationStart, false);
						}
						break;
				}
			}
		}
	}
}
