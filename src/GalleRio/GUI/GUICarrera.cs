using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// World map state: one NodoMapa per visible country and city under PanelGUI, a scrollable map, and
/// a camera eased between the near and far anchors.
/// </summary>
public class GUICarrera : GUIEstadoBase {
	
	public Camera CamaraMapamundi;
	public float MinimoFOVCamara = 25f;
	private Transform _transCamMapaMundi;
	
	public GameObject MapaMundi;

	private Transform _transMapaMundi;

	//Prefab Nodo ciudad
	public GameObject PrefabCiudad; 
	
	//Nombre de ciudad. Usado para pintar la malla.
	public GameObject CiudadesParent;
	
	//Materiales NodoMapa
	public Material MaterialCompleto;
	public Material MaterialIncompleto;
	public Material MaterialBloqueado;
	public Material MaterialActivo;

	//Anclas para las camaras
	public Transform AnclaCamaraCerca;
	public Transform AnclaCamaraLejos;
	
	//Panel con los nodos
	public UIPanel PanelCiudades;
	
	//Tï¿½tulo
	public UILabel Titulo;
	
	public GameObject ElementosCarrera;
	
	//Variables de clase
	public DatosCiudadCarrera ciudadActual;
	
	//Gestion de scroll
	public Vector2 Limites;
	public Vector2 LimitesZoom;
	
	private Vector3 target3dPos;
	
	//Un Pais seleccionado
	private DatosPaisCarrera paisEnZoom; 

	private Vector2 _scroll;
	
	//Indica si ya ha pasado por codigo la primera vez tras recibir los datos
	private bool cargaInicialRealizada;

	public bool _firstTimeZoom = true;
	
	public float VelocidadScrollConZoom = 0.000008f;
	public float VelocidadScrollSinZoom = 0.00008f;
	//Delta minimo entre dos toques con dos dedos para que se active el zoom
	private float minPinchSpeed = 0.5f;
	
	public override void Awake()
	{
		base.Awake ();
		
		_transCamMapaMundi = CamaraMapamundi.transform;
		_transMapaMundi = MapaMundi.transform;
		
		NGUITools.SetActive (ElementosCarrera, false);
	}
	
	public override void Start ()
	{
		base.Start ();
		
		//Inicializamos los vectores a 0
		_scroll=new Vector2();
		target3dPos = new Vector3();
	}
	
	public override void BeginState ()
	{
		base.BeginState ();

		Retos.LimpiarDatos ();
		
		MapaMundi.transform.position = Vector3.zero;
		
		// paisEnZoom outlives EndState, so on return the camera snaps to the near anchor instead
		// of easing.
		if (this.paisEnZoom != null) {
			//Si le lleg escena con parï¿½metro de estar en zoom,en elZoom a la posicion
			CamaraMapamundi.transform.position = AnclaCamaraCerca.position;
			CamaraMapamundi.transform.rotation = AnclaCamaraCerca.rotation;
			
		} else if (DatosJugador.Jugador!=null && DatosJugador.Jugador.carrera!=null && DatosJugador.Jugador.carrera._ultimoPaisZoom!=null) {
			//Si no llega parï¿½metro de nada, pero tenemos mï¿½rca pongo zoom a ese pais
			this.ActivarPais(DatosJugador.Jugador.carrera._ultimoPaisZoom);
		
		} else {
			//Sino, lejos origen
			CamaraMapamundi.transform.position = AnclaCamaraLejos.position;
			CamaraMapamundi.transform.rotation = AnclaCamaraLejos.rotation;
			
		}

		
		//Forzamos datos actualizados
		if(DatosJugador.Jugador.carrera == null) DatosJugador.ActualizarCarreraCompleta();
		else {
			// Set first so Update does not initialize a second time.
			this.cargaInicialRealizada = true;  
			this.InicializarCiudadesYPaises();
		}
		
		NGUITools.SetActive (ElementosCarrera, true);
	}
	
	private void InicializarCiudadesYPaises() {
			
		float time = Time.time;

		//Elementos de tutorial
		if (DatosJugador.Jugador.carrera.primeracceso) {
			// Cleared before queuing so the tutorial appears only on first access.
			DatosJugador.Jugador.carrera.primeracceso=false;
			ColaMensajes.EncolarMensajeTutorial("", I18N.GetString("tutorial_carrera_1").ToUpper(),"tutorialcarrera");
		}
		
		//Valor de ciudad y pais actual
		this.RecalcularCiudadActual();

		//Miramos los paises
		bool creardTransform = false;
		
		//Si hay que crear la malla (la primera vez)
		this.CrearNodosMapa();
		creardTransform = true;
		
		NodoMapa anterior=null;
		NodoMapa anteriorCiudad=null;
		foreach (var p in DatosJugador.Jugador.carrera.paises) {
			
			//Comprobamos que no han llegado mï¿½s paises de los que puede ver el jugador
			if(p.indice>this.ciudadActual.pais.indice+1) break;
			
			// Existing nodes are found by upper-case clave (cities by nombre below), so running
			// this again reuses nodes instead of adding duplicates.
			var t =this.PanelGUI.transform.FindChild(p.clave.ToUpper());
			NodoMapa pais = t!=null?t.GetComponent<NodoMapa>():null;
			if(pais==null)
			{
				// CrearNodosMapa ran first and made a holder for every nombre, so this lookup
				// finds one.
				GameObject pcity = this.CiudadesParent.transform.FindChild(p.nombre).gameObject;
			
				//Aï¿½adimos el panel de la ciudad
				pais = NGUITools.AddChild(this.PanelGUI,this.PrefabCiudad).GetComponent<NodoMapa>();
				
				//Buscamos el nodo del mapa
				
				Transform pelem = this.MapaMundi.transform.FindChild(p.clave.ToString());
				if(pelem==null)
				{
					Debug.Log("No encuentro el nodo de pais dentro de la malla del mapa ["+p.clave.ToString()+"]");
				}
				var nodopais = pelem.gameObject;
				
				//Inicializamos todos los paï¿½ses
				pais.SetPais(p,pcity,nodopais,this,this.MaterialActivo,this.MaterialCompleto,this.MaterialIncompleto,this.MaterialBloqueado);
				
				//Creamos la union
				if(anterior!=null) {
					// Chains the previous country, and below it the last city of that country, to
					// this country node.
					anterior.SetSiguienteNodoDesdePais(pais,true);
				}
				if(anteriorCiudad!=null) anteriorCiudad.SetSiguienteNodoDesdeCiudad(pais,true);
			}
			
			// Only countries up to the current one get city nodes; the next country shows as a
			// single node.
			if(p.indice <= this.ciudadActual.pais.indice){
				
				// Cleared so the first city links from its country node in the else branch below.
				anteriorCiudad = null;
				//Recorremos las ciudades de ese dï¿½a
				foreach (DatosCiudadCarrera c in p.ciudades) {
					
					var t2 =this.PanelGUI.transform.FindChild(c.nombre);
					NodoMapa ciudad = t2!=null?t2.GetComponent<NodoMapa>():null;
					if(ciudad==null)
					{ 
						GameObject ciudad_model = this.CiudadesParent.transform.FindChild(c.nombre).gameObject;

						//Aï¿½adimos el panel de la ciudad
						ciudad = NGUITools.AddChild(this.PanelGUI, this.PrefabCiudad).GetComponent<NodoMapa>();

						//Inicializamos la ciudad
						ciudad.SetCiudad(c,ciudad_model,this);

						//Creamos la union
						if(anteriorCiudad!=null) anteriorCiudad.SetSiguienteNodoDesdeCiudad(ciudad,false);
						else if(anterior!=null) anterior.SetSiguienteNodoDesdePais(ciudad,false);
					}
					
					//Guardamos la anterior
					anteriorCiudad=ciudad;
				}
			}
			
			//Guardamos el anterior pais para unir
			anterior=pais;
		}
		
		//Centramos en el pais actual
		if (paisEnZoom == null) this.CentrarEnPais (this.ciudadActual.pais);


		this.ActivarPais (this.paisEnZoom);
		
		//Activamos el mesh
		if (creardTransform) {
			var lst=new List<GameObject>();
			foreach(Transform child in this.PanelGUI.transform) {lst.Add(child.gameObject);}
			lst.ForEach((GameObject child) => {
				child.GetComponent<NodoMapa>().ActualizarMesh(this.MaterialActivo,this.MaterialCompleto,this.MaterialIncompleto,this.MaterialBloqueado);
			});
		}
		Debug.Log ("Ciudades creadas en " + (Time.time - time));
	}
	
	/// <summary>
	/// Adds an empty holder at each country's and city's coordinates, only for names not yet under
	/// CiudadesParent. A country and a city with the same nombre share one holder.
	/// </summary>
	private void CrearNodosMapa() {
		foreach (var p in DatosJugador.Jugador.carrera.paises) {
			Transform t = CiudadesParent.transform.FindChild(p.nombre);
			if(t==null) {
				CrearNodoMapa(p.coordenadas,p.nombre);
			}
			if(p.ciudades==null) continue;
			foreach (var c in p.ciudades) {
				Transform t2 = CiudadesParent.transform.FindChild(c.nombre);
				if(t2==null) {
					CrearNodoMapa(c.coordenadas,c.nombre);
				}
			}
			
		}
	}
	
	private GameObject CrearNodoMapa(Coordenada coordenadas,String nombre) {
		Vector3 pos = coordenadas.CoordenadasToPosition();
		
		GameObject t = new GameObject ();
		t.transform.parent = CiudadesParent.transform;
		t.transform.localPosition = pos;
		t.name = nombre;
		
		return t;
	}
	
	
	private void RecalcularCiudadActual() {
		ciudadActual = DatosJugador.Jugador.carrera.GetCiudadActual ();
	}
	
	private void CentrarEnCiudadActual() {
		this.target3dPos = ciudadActual.coordenadas.CoordenadasToPosition ();
		
		//Reseteamos scroll
		this._scroll = new Vector2 ();
	}
	
	private void CentrarEnPais(DatosPaisCarrera pais) {
		
		//Calculamos el centro
		Vector3 refvct = Vector3.zero;
		int i = 0;

		foreach (var c in pais.ciudades) {
			refvct += c.coordenadas.CoordenadasToPosition();
			i++;
		}
		
		// Guard for a country without cities: the centre stays at the origin. Example: cities at
		// (0,0) and (4,2) give (2,0,1).
		if (i != 0) refvct *=  1.0f/((float)i);
		
		//Asiua no usamos el lerp para ir rï¿½pido
		
		this.target3dPos = refvct;
		// Set directly rather than left to the Lerp in Update, so the jump is immediate.
		this.MapaMundi.transform.localPosition = this.target3dPos;
		
		//Reseteamos scroll
		this._scroll=new Vector2();
	}
	
	
	#region Scroll / zoom
	
	public void OnDrag (Vector2 delta)
	{
		
		// Only the latest delta is kept; Update applies it once and zeroes it.
		this._scroll = delta;
	}
	
	public override void Update ()
	{
		
		base.Update();
		
		//Si aï¿½n no hemos archivado la carga inicial, devolvemos el render si no ha acabado de resolver
		//la peticiï¿½n de carreraconpuerta(),login()
		if(!this.cargaInicialRealizada) {
			if(!DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones) {
				this.cargaInicialRealizada = true;
				this.InicializarCiudadesYPaises();
			} else return;
			
		}

		// With two fingers the pending drag is dropped so a pinch does not also scroll.
		if(Input.touchCount == 2) {
			this._scroll=new Vector2();
		}

		//Comprobamos gestos para zoomIn-Out
		
		if(Input.touchCount==2) {
						
			var touchZero = Input.GetTouch (0);
			var touchOne = Input.GetTouch (1);
			
			if(touchZero.phase == TouchPhase.Moved)
			{
				if(touchOne.phase == TouchPhase.Moved)
				{
					var v3= Input.GetTouch(0).position - Input.GetTouch(1).position;
					var v32 = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition - (Input.GetTouch(1).position-Input.GetTouch(1).deltaPosition);
					Vector2 ncords = UtilidadesGUI.GetCoordenadasNormalizadas(new Vector2(v3.x,v3.y));
					Vector2 ncords2 = UtilidadesGUI.GetCoordenadasNormalizadas(new Vector2(v32.x,v32.y));
					// Rate of change of the normalized finger distance per second. Example: 0.30
					// to 0.32 over 0.02 s gives 1.0, above 0.5, so zoom in. Zooming in always
					// targets the current city's country.
					var currMagnitude = (ncords.magnitude-ncords2.magnitude)/ Input.GetTouch(0).deltaTime;
					if (currMagnitude<-this.minPinchSpeed) { //Zoom out
						this.ActivarPais(null);
						
					}
					
					if (currMagnitude>this.minPinchSpeed) { //Zoom in
						this.ActivarPais(this.ciudadActual.pais);
						
					}	
					
				}
			}
		}
		
		//Scroll propio
		if (this._scroll != Vector2.zero) {
			
			target3dPos += new Vector3(
				this._scroll.x *(this.paisEnZoom!=null?this.VelocidadScrollConZoom:this.VelocidadScrollSinZoom) * Time.deltaTime
				,
				0,
				this._scroll.y* (this.paisEnZoom!=null?this.VelocidadScrollConZoom:this.VelocidadScrollSinZoom) * Time.deltaTime
				);
			
			//Controlamos bordes y ponemos valores mï¿½nimos si es el caso
			Vector2 tempLimites  = (paisEnZoom!=null) ? LimitesZoom : Limites;
			// Clamps x to ±limits.x and z to ±limits.y, using the tighter LimitesZoom when zoomed.
			target3dPos.x = Mathf.Min(Mathf.Max(target3dPos.x, -tempLimites.x), tempLimites.x);
			target3dPos.z = Mathf.Min(Mathf.Max(target3dPos.z, -tempLimites.y), tempLimites.y);
			
			this._scroll = Vector2.zero;
		}
		
		//mover a nueva posiciï¿½n objetivo
		_transMapaMundi.localPosition = Vector3.Lerp(_transMapaMundi.localPosition, target3dPos, 0.2f);
		
		//MOVER CAMARA
		if(paisEnZoom!=null) {
			_transCamMapaMundi.position = Vector3.Lerp(_transCamMapaMundi.position, AnclaCamaraCerca.position , 0.1f );
			_transCamMapaMundi.rotation = Quaternion.Lerp(_transCamMapaMundi.rotation, AnclaCamaraCerca.rotation , 0.1f );
		}
		else {
			_transCamMapaMundi.position = Vector3.Lerp(_transCamMapaMundi.position, AnclaCamaraLejos.position , 0.1f );
			_transCamMapaMundi.rotation = Quaternion.Lerp(_transCamMapaMundi.rotation, AnclaCamaraLejos.rotation , 0.1f );
		}
	}
	

	#endregion
	
	#region Control Camara
	
	
	/// <summary>
	/// Largest angle in degrees over the country's cities, never below MinimoFOVCamara; with no
	/// cities it returns MinimoFOVCamara.
	/// </summary>
	public float CalcularFOVPais(DatosPaisCarrera pais) {
		
		//Calculamos el centro del pais
		//Calculamos la distancia
		var rEye = AnclaCamaraCerca.TransformDirection(new Vector3(0,0,1));
		
		var center = pais.coordenadas.CoordenadasToPosition();
		
		float maxFOV = MinimoFOVCamara;
		
		//Recorremos los vertex buscando el maximo fov necesario
		foreach (var city in pais.ciudades) {
			
			var pos = city.coordenadas.CoordenadasToPosition();
			
			var diff = pos- center;
			
			var diff2= diff - AnclaCamaraCerca.position;
			
			diff2.Normalize();
			
			var cos  = Vector3.Dot(diff2,rEye);
			
			var alpha = Mathf.Acos(cos) * Mathf.Rad2Deg;
			
			//CALCULATE FOV
			maxFOV = Mathf.Max (maxFOV,Mathf.Abs(alpha));
		}
		
		return maxFOV;
	}
	
	#endregion
	
	public void ActivarPais(DatosPaisCarrera pais) {
		ActivarPais (pais, true);
	}
	public void ActivarPais(DatosPaisCarrera pais,bool centrar) {
		
		//Guardamos pais de navegaciï¿½n
		this.paisEnZoom=pais;
		DatosJugador.Jugador.carrera._ultimoPaisZoom= pais;
		
		//Buscamos todas las ciudades y le informamos de que todos los paises lo pasan a modo zoom
		foreach (Transform child in PanelGUI.transform) {
			
			NodoMapa t = child.gameObject.GetComponent<NodoMapa>();
			
			if(paisEnZoom!=null) t.OnMaximizarPais(paisEnZoom);
			else t.OnMinimizarPaises();
		}
		
			//Desplazamos la camara al centro
			if(paisEnZoom!=null) 
			{
				//Centramos scroll
				if(centrar) CentrarEnPais(paisEnZoom);
			
				//Calculamos Fov
				CamaraMapamundi.camera.fieldOfView = CalcularFOVPais(paisEnZoom);
			}
			else {
				CamaraMapamundi.camera.fieldOfView = MinimoFOVCamara;
			}
		
		//Cambiamos tï¿½tulo
		Titulo.text = (paisEnZoom != null) ? paisEnZoom.nombre.ToUpper () : "";
	}

	public void MaximizarCiudad(DatosCiudadCarrera ciudad) {
		foreach (Transform child in PanelGUI.transform) {
			NodoMapa t = child.gameObject.GetComponent<NodoMapa>();
			t.OnMaximizarCiudad(ciudad);
		}

	}
	
	public void MinimizarCiudad() {
		if (paisEnZoom == null)
			return;

		foreach (Transform child in PanelGUI.transform) {
			NodoMapa t = child.gameObject.GetComponent<NodoMapa>();
			t.OnMaximizarPais(paisEnZoom);
		}
	}

	public void ActivarCiudad(DatosCiudadCarrera ciudad) {
		foreach (Transform child in PanelGUI.transform) {
			NodoMapa t = child.gameObject.GetComponent<NodoMapa>();
			t.OnActivarCiudad(ciudad);
		}
		// The city is handed over before the state switch so GUICiudad.BeginState sees it.
		GUICiudad guiCiudad = (GUICiudad)StateManager.Instance.GetStateObject("GUICiudad");
		guiCiudad.ciudadActual = ciudad;
		StateManager.Instance.currentState = "GUICiudad";
	}

	#region visibilidad

	public override void EndState() {
		base.EndState();

		NGUITools.SetActive(ElementosCarrera,false);
	}
	#endregion
	
	/// <summary>
	/// Solo pruebas, muestra por consola las posiciones
	/// </summary>
	public void DebugPrintPosiciones() {
		
		string output = "";
		
		foreach (Transform a in PanelGUI.transform) {
			
			NodoMapa child = a.GetComponent<NodoMapa> ();
			
			output +=  child.GetNombre() + "->";
			output +=  child.GetCoordenadasNodoMapa() + "\n";
		}
		
		Debug.Log (output);
		
	}



	public void SeleccionarCiudadActual() {
		ActivarPais (ciudadActual.pais, false);
		CentrarEnCiudadActual ();
	}

}

public static class CoordenadasExtension
{ 
	public static Vector3 CoordenadasToPosition(this Coordenada coord) {
		// Coordenada.y maps to world z; height is always 0.
		return new Vector3 (coord.x, 0, coord.y); //Z y Y estï¿½n intercambiados
	}

}
