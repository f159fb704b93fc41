/*
 * Drives one marker on the race map, standing for either a city or a country depending on which of
 * SetCiudad or SetPais ran last, and draws the path from it to the following marker. The
 * controller calls a setter first, then SetSiguienteNodoDesdeCiudad or SetSiguienteNodoDesdePais,
 * which build chains of SegmentoCamino children. Update then shows or hides those chains and
 * re-aims them every frame. The On* callbacks recompute the hidden and maximized flags when a
 * country or city is expanded, collapsed or entered, and each ends in AsignarControles to refresh
 * the buttons. Lock and activity status are measured against the controller's current city.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using JsonFx.Json;
using P31.ExtensionMethods;

/// <summary>
/// 
	/// Nodo para modelar las ciudades de los mapas
	/// 
/// </summary>
public class NodoMapa : MonoBehaviour
{

#region PARAMETROS

    #region Minimizado
    /// <summary>
    /// Compact button, shown while the node is neither hidden nor maximized; its icon and name
    /// label follow.
    /// </summary>
    public GameObject btnMinimizado;
		public UISprite spIcono; 
		public UILabel lbNombreIcono;
    #endregion

    #region Maximizado
    /// <summary>
    /// Expanded button with progress details, shown only while the node is maximized and not
    /// hidden; country nodes leave its progress widgets untouched.
    /// </summary>
    public GameObject btnMaximizado;
		public UISlider slProgreso;
		public UIFilledSprite spProgreso;
		public UILabel lbProgreso;
		public UILabel lbNombre;
		public UISprite spProgresoIcono;
	#endregion

	/// <summary>
	/// Font swapped onto the compact name label for country nodes.
	/// </summary>
	public UIFont fuentePaises;

    /// <summary>
    /// Segments leading to the next city; filled by either path builder and null until one runs.
    /// </summary>
    private List<SegmentoCamino> segmentosCaminoCiudad;
    /// <summary>
    /// Segments leading to the next country; only SetSiguienteNodoDesdePais fills it, and the
    /// city-side builder resets it to null.
    /// </summary>
    private List<SegmentoCamino> segmentosCaminoPais;

    public GUICarrera Controlador;

    /// <summary>
    /// Country mesh recolored and lifted by this node; stays null for city nodes or when SetPais
    /// got no mesh, and every mesh step checks for that.
    /// </summary>
    private GameObject paisMesh = null;

	public GameObject segmentoCiudadCaminoCarreraPrefab;
	public GameObject segmentoPaisCaminoCarreraPrefab;

    /// <summary>
    /// Vertical lift, in local units, that the country mesh tweens up by when its country is
    /// maximized.
    /// </summary>
    private float _derivaContinental = 0.0007f;

    /// <summary>
    /// Tween on the country mesh, fetched or added in SetPais; null for city nodes.
    /// </summary>
    private TweenPosition posiciones;

    #endregion

#region PROPIEDADES

    /// <summary>
    /// Each setter clears the other field, so later branches test which one is non-null to know the
    /// kind of node.
    /// </summary>
    private DatosCiudadCarrera ciudad;
    private DatosPaisCarrera pais;

    /// <summary>
    /// True when this node is the current city or, for a country node, the country holding the
    /// current city; needs Controlador.ciudadActual set.
    /// </summary>
    private bool _activo
    {
        get
        {
            if (pais != null)
            {
                return pais.idpais == Controlador.ciudadActual.pais.idpais;
            }
            return ciudad.idciudad == Controlador.ciudadActual.idciudad;
        }
    }

    /// <summary>
    /// Locked means indexed past the current position. Example: current country index 2 and this
    /// country index 3, so it is locked; city nodes compare city indices the same way.
    /// </summary>
    private bool _bloqueado
    {
        get
        {
            if (pais != null)
            {
                return pais.indice > Controlador.ciudadActual.pais.indice;
            }

            return ciudad.indice > Controlador.ciudadActual.indice;
        }

    }

    /// <summary>
    /// Changed only by the On* callbacks; together they decide which button is visible and whether
    /// paths are drawn.
    /// </summary>
    private bool _maximizado;
    private bool _oculto;

    /// <summary>
    /// Targets of the two path chains; Update does nothing while both are null.
    /// </summary>
    private NodoMapa siguienteNodoPais;
    private NodoMapa siguienteNodoCiudad;


#endregion

#region AUXILIARES

	#region Movimiento Continente
		/// <summary>
		/// Shared by every NodoMapa, so successive completed or incomplete countries take the next
		/// shade of their palette in call order, wrapping after the fifth.
		/// </summary>
		private static int indiceColorIncompleto = 0;
		private static int indiceColorCompleto = 0;
		private static Color[] coloresIncompletos = {new Color(0.816f, 0.582f, 0.074f), new Color(0.843f, 0.636f, 0.125f), new Color(0.855f, 0.664f, 0.191f), new Color(0.863f, 0.691f, 0.265f), new Color(0.886f, 0.714f, 0.289f)};
		private static Color[] coloresCompletos = {new Color(0.3f, 0.472f, 0.101f), new Color(0.347f, 0.519f, 0.152f), new Color(0.394f, 0.542f, 0.222f), new Color(0.421f, 0.57f, 0.25f), new Color(0.445f, 0.593f, 0.277f)};
		
	#endregion
#endregion

#region INIT
	/// <summary>
	/// Makes this node a city marker; the UnitHUD on this object follows nodo, so the marker tracks
	/// that map point. Controlador is set before AsignarControles because it reads the current
	/// city.
	/// </summary>
	public void SetCiudad(DatosCiudadCarrera _ciudad, GameObject nodo, GUICarrera controller)
    {
	        Controlador = controller;

        ciudad = _ciudad;
        pais = null;

        gameObject.name = ciudad.nombre;

        AsignarControles();
    	
		UnitHUD hud = gameObject.GetComponent<UnitHUD>();
		hud.target = nodo.transform;
		
    }

    /// <summary>
    /// Makes this node a country marker and colors its mesh by status. A missing mesh is only
    /// logged, and the tween setup is then skipped.
    /// </summary>
    public void SetPais(DatosPaisCarrera _pais, GameObject nodo, GameObject _paisMesh, GUICarrera controller, 
                        Material mActivo, Material mCompleto, Material mIncompleto, Material mBloqueado )
    {

        if (_paisMesh == null)
        {
            Debug.Log("No se encontró el nodo de pais para el pais " +  _pais.clave);
        }
        else
        {
            paisMesh = _paisMesh;
        }
        

        Controlador = controller;

        ciudad = null;
        pais = _pais;
	
		gameObject.name = pais.clave.ToUpper();
		
		AsignarControles();
    	
		UnitHUD hud = gameObject.GetComponent<UnitHUD>();
		hud.target = nodo.transform;
		
        // Runs after pais and Controlador are set, because the material choice reads both.
        ActualizarMesh( mActivo, mCompleto, mIncompleto, mBloqueado );

        if (paisMesh == null)
        {
            return;
        }

        // Animaciones
        posiciones = paisMesh.GetComponent<TweenPosition>();
        // A tween added here starts disabled, so it only plays when a maximize or minimize
        // callback enables it; an existing tween is reused unchanged.
        if (posiciones == null)
        {
            posiciones = paisMesh.AddComponent<TweenPosition>();
            posiciones.method = UITweener.Method.BounceIn;
            posiciones.duration = 0.3f;
            posiciones.delay = 0.2f;
            posiciones.enabled = false;
        }
    }


    /// <summary>
    /// Builds the path from a city to the next node, one segment per waypoint plus one anchored on
    /// the city itself; SetCiudad must have run first. Example: two waypoints give three segments
    /// with offsets zero, myCoords minus waypoint 0 and myCoords minus waypoint 1; each aims at the
    /// next, and the last at the next node.
    /// </summary>
    public void SetSiguienteNodoDesdeCiudad(NodoMapa _nodo, bool SiguienteEsPais)
    {
        
		UnitHUD hud = gameObject.GetComponent<UnitHUD>();

        // The city path replaces any previous list, and a city never keeps a country path.
        segmentosCaminoCiudad = new List<SegmentoCamino>();
        segmentosCaminoPais = null;
		
        if (SiguienteEsPais)
        {
            siguienteNodoPais = _nodo;
        }
        else 
        {
            siguienteNodoCiudad = _nodo;
        }
            
        int longitud = 1;
        longitud += ciudad.camino != null? ciudad.camino.Count : 0;

        SegmentoCamino segmento = null;

        Coordenada myCoords = ciudad.coordenadas;

        for (int i = 0; i < longitud; i++)
        {
            // Each segment is parented to this node, so its position is local to it.
            GameObject segmentoTransform = NGUITools.AddChild(gameObject, SiguienteEsPais ? segmentoPaisCaminoCarreraPrefab : segmentoCiudadCaminoCarreraPrefab);
            segmentoTransform.name = "Segmento " + gameObject.name + " " + i;
            SegmentoCamino segmentoCamino = segmentoTransform.GetComponent<SegmentoCamino>();


            segmentosCaminoCiudad.Add( segmentoCamino );
            
            if (i != 0)
            {
                Coordenada offsetC = ciudad.camino[i - 1];
                // The difference between the node's coordinates and the waypoint becomes the
                // segment's offset from the followed marker point.
                offsetC = myCoords - offsetC;
                segmentoCamino.SetReferenciasOrigen(hud.target, offsetC.CoordenadasToPosition());
            }
            else
            {
                segmentoCamino.SetReferenciasOrigen(hud.target, Vector3.zero);
            }

            if (segmento != null)
            {
                // Inner links need no local reference because both ends are children of this node.
                segmento.SetReferenciasDestino(segmentoCamino.transform, null);
            }

            segmento = segmentoCamino;

        }
        if (segmento != null)
        {
            
            // The last link aims at the next node and takes this node's transform as reference, so
            // the target's position is measured relative to this node.
            segmento.SetReferenciasDestino( SiguienteEsPais ? siguienteNodoPais.transform : siguienteNodoCiudad.transform, transform );
        }

    }

    /// <summary>
    /// Country version of the path builder; it always uses the country prefab and picks the country
    /// or city waypoint list by SiguienteEsPais. Each target fills its own list, so one call per
    /// kind gives a country both paths, and Update decides which to show.
    /// </summary>
    public void SetSiguienteNodoDesdePais(NodoMapa _nodo, bool SiguienteEsPais)
    {
            
		UnitHUD hud = gameObject.GetComponent<UnitHUD>();


        if (SiguienteEsPais)
        {
            segmentosCaminoPais = new List<SegmentoCamino>();
        }
        else
        {
            segmentosCaminoCiudad = new List<SegmentoCamino>();
        }
            
        if (SiguienteEsPais)
        {
            siguienteNodoPais = _nodo;
        }
        else 
        {
            siguienteNodoCiudad = _nodo;
        }


        int longitud = 1;
        longitud += SiguienteEsPais ? (pais.caminopais != null ? pais.caminopais.Count : 0) : ( pais.caminociudad != null ? pais.caminociudad.Count : 0);



        SegmentoCamino segmento = null;

        Coordenada myCoords = pais.coordenadas;

        for (int i = 0; i < longitud; i++)
        {
            GameObject segmentoTransform = NGUITools.AddChild(gameObject, segmentoPaisCaminoCarreraPrefab);
            segmentoTransform.name = "Segmento" + (SiguienteEsPais ? "aPais" : "aCiudad") + " " + gameObject.name + " " + i;
            SegmentoCamino segmentoCamino = segmentoTransform.GetComponent<SegmentoCamino>();

            if (SiguienteEsPais)
            {
                segmentosCaminoPais.Add(segmentoCamino);
            }
            else
            {
                segmentosCaminoCiudad.Add(segmentoCamino);
            }
            
            if (i != 0)
            {
                Coordenada offsetC = SiguienteEsPais ? pais.caminopais[i - 1] : pais.caminociudad[i - 1];
                offsetC = myCoords - offsetC;
                segmentoCamino.SetReferenciasOrigen(hud.target, offsetC.CoordenadasToPosition());
            }
            else
            {
                segmentoCamino.SetReferenciasOrigen(hud.target, Vector3.zero);
            }

            if (segmento != null)
            {
                segmento.SetReferenciasDestino(segmentoCamino.transform, null);
            }

            segmento = segmentoCamino;

        }
        if (segmento != null)
        {
            segmento.SetReferenciasDestino( SiguienteEsPais ? siguienteNodoPais.transform : siguienteNodoCiudad.transform, transform );
        }

    }

#endregion

#region MONOBEHAVIOUR

    /// <summary>
    /// Unity calls these when the object's renderers stop or start being seen by any camera;
    /// disabling the component stops Update from re-aiming paths that are not on screen.
    /// </summary>
    void OnBecameInvisible() {
        enabled = false;
    }
	
	void OnBecameVisible() {
		enabled = true;
	}

    void Update()
    {
        if (siguienteNodoPais == null && siguienteNodoCiudad == null)
        {
            return;
        }

        // Pais
        if (pais != null)
        {
            // A country shows its city path only when the next country is the maximized one;
            // otherwise it shows its country path if the next country is visible. The two never
            // show together, and neither shows while this country is hidden or maximized.
            bool mostrarCaminoCiudad = !_oculto && !_maximizado && siguienteNodoCiudad != null && siguienteNodoPais != null && siguienteNodoPais._maximizado;
            bool mostrarCaminoPais = !mostrarCaminoCiudad &&!_oculto && !_maximizado && siguienteNodoPais != null && !siguienteNodoPais._oculto;

            MostrarCaminosCiudad(mostrarCaminoCiudad);

            // Only the chain being shown is re-aimed each frame.
            if (segmentosCaminoCiudad != null && mostrarCaminoCiudad)
            {
                foreach (SegmentoCamino segmento in segmentosCaminoCiudad)
                {
                    segmento.ActualizarCoordenadas();
                }
            }
            
            MostrarCaminosPais(mostrarCaminoPais);

            if (segmentosCaminoPais != null && mostrarCaminoPais)
            {
                foreach (SegmentoCamino segmento in segmentosCaminoPais)
                {
                    segmento.ActualizarCoordenadas();
                }
            }
        }
        else // Ciudad
        {
            // City nodes show their path whenever they are not hidden, and re-aim every segment of
            // it.
            MostrarCaminosCiudad(!_oculto);

            foreach (SegmentoCamino segmento in segmentosCaminoCiudad)
            {
                segmento.ActualizarCoordenadas();
            }
        }

    }

#endregion

#region METODOS

		
		/// <summary>
		/// Refreshes labels and icons from the node's data and status, then picks the visible
		/// button. For a city the icon precedence is current, locked, completed, in progress, and
		/// the percentage label truncates, so 66.7 shows as 66%. Country nodes set only the icon
		/// and name. A hidden node shows neither button.
		/// </summary>
		private void AsignarControles()
		{

            if (ciudad != null)
            {
                spIcono.spriteName = Controlador.ciudadActual.idciudad == ciudad.idciudad ? "mini-bocadillo-actual" : _bloqueado ? "mini-bocadillo-bloqueado" : ciudad.IsCompletada() ? "mini-bocadillo-completado" : "mini-bocadillo-encurso";
                slProgreso.sliderValue = ciudad.GetPorcentaje() / 100f;
                spProgreso.spriteName = ciudad.IsCompletada() ? "barra-completado-big-bocadillo" : "barra-encurso-big-bocadillo";
                lbProgreso.text = ((int)ciudad.GetPorcentaje()).ToString() + "%";
                spProgresoIcono.spriteName = ciudad.IsCompletada() ? "icon-completado-big-bocadillo" : "icon-encurso-big-bocadillo";
                lbNombre.text = ciudad.nombre.ToUpper();
                lbNombreIcono.text = ciudad.nombre;
            }
            else if (pais != null)
            {
                spIcono.spriteName = Controlador.ciudadActual.pais.idpais == pais.idpais ? "mini-bocadillo-actual" : _bloqueado ? "mini-bocadillo-bloqueado" : pais.IsCompletada() ? "mini-bocadillo-completado" : "mini-bocadillo-encurso";
                lbNombreIcono.text = pais.nombre.ToUpper();
                lbNombreIcono.font = fuentePaises;
            }
            
			NGUITools.SetActive(btnMinimizado, !_oculto && !_maximizado );
			NGUITools.SetActive(btnMaximizado, !_oculto && _maximizado); 
		}

        /// <summary>
        /// Material precedence is active, then locked, then completed, then incomplete; only
        /// completed or incomplete countries also take the next shared palette shade as the tint of
        /// the renderer's material.
        /// </summary>
        public void ActualizarMesh( Material mActivo, Material mCompleto, Material mIncompleto, Material mBloqueado )
        {
            if (paisMesh != null)
            {
                paisMesh.renderer.material = (_activo ? mActivo : (_bloqueado ? mBloqueado : (pais.IsCompletada() ? mCompleto : mIncompleto)));

                if (!_activo && !_bloqueado && pais.IsCompletada())
                {
                    SetNextColorCompleto();
                }

                if (!_activo && !_bloqueado && !pais.IsCompletada())
                {
                    SetNextColorIncompleto();
                }

            }
        }

        /// <summary>
        /// Click handler. A locked country queues its unlock message when the previous country is
        /// complete apart from bosses; a locked city does nothing. An unlocked country is activated
        /// at once, while a city is maximized on the first click and activated on the next.
        /// </summary>
        public void Maximizar()
        {
			if (_bloqueado)
			{

                if (pais != null)
                {   
                    DatosPaisCarrera _paisAnterior = pais.carrera.GetAnteriorPais(pais);
                    if (_paisAnterior != null && _paisAnterior.isCompletadaSinBosses())
                    {
                        ErrorRedBase m = pais.GetMensajeDesbloqueo(_paisAnterior);
                        if (m != null)
                        {
                            ColaMensajes.EncolarMensajeBasicoServerConfirmacion(m, pais.MensajeDesbloqueoCallback);
                        }
                    }

                }

				return;
			}

            if (pais != null)
            {
                Controlador.ActivarPais(pais);
            }
            
            
            if (ciudad != null)
            {
                if (_maximizado)
                {
                    Controlador.ActivarCiudad(ciudad);
				}
				else
				{
					Controlador.MaximizarCiudad(ciudad);
				}
			}
        }
        
        /// <summary>
        /// Called when a country is expanded. That country is maximized but hidden; other countries
        /// hide only when more than one index past the current country, so with current index 2,
        /// index 3 stays visible and 4 hides. Cities stay visible only inside the expanded country
        /// and are never maximized.
        /// </summary>
        public void OnMaximizarPais(DatosPaisCarrera _pais)
        {
                        
			if (pais != null)
            {

                bool mAntes = _maximizado;
                _maximizado = _pais.idpais == pais.idpais;
                _oculto = _pais.idpais == pais.idpais ? true : (pais.indice > Controlador.ciudadActual.pais.indice + 1);

                // The mesh tweens only when the maximized flag flips: up by _derivaContinental
                // from y 0 when maximized, and back toward y 0 otherwise.
                if ( mAntes != _maximizado && posiciones != null)
                {
                    if (_maximizado)
                    {
                        posiciones.from = paisMesh.transform.localPosition;
                        posiciones.from.y = 0f;
                        posiciones.to = posiciones.from + new Vector3(0f, _derivaContinental, 0f);
                        posiciones.Reset();
                        posiciones.enabled = true;
                        posiciones.Play(true);
                    }
                    else
                    {
                        posiciones.to = paisMesh.transform.localPosition;
                        posiciones.to.y = 0f;
                        posiciones.from = posiciones.from + new Vector3(0f, _derivaContinental, 0f);                    
                        posiciones.enabled = true;
                        posiciones.Reset();
                        posiciones.Play(true);
                    }
                }

            }
			
			if (ciudad != null)
            {
                _oculto = ciudad.pais.idpais != _pais.idpais;
                _maximizado = false;
            }
            
            AsignarControles();
        }


        /// <summary>
        /// Called when countries are collapsed: countries lose maximization and follow the index
        /// visibility rule, and cities are hidden.
        /// </summary>
        public void OnMinimizarPaises()
        {
            if (pais != null)
            {
                bool mAntes = _maximizado;
                _maximizado = false;
				_oculto = pais.indice > Controlador.ciudadActual.pais.indice + 1;

                TweenPosition p = paisMesh != null ? paisMesh.GetComponent<TweenPosition>() : null;
                // The flag was just cleared, so a tween runs here only for a country that was
                // maximized, lowering its mesh by 0.0007 from where it stands.
                if (mAntes != _maximizado && p != null)
                {
                        if (_maximizado)
                    {
                        p.from = paisMesh.transform.localPosition;
                        p.to = paisMesh.transform.localPosition + new Vector3(0f,0.0007f,0f);
                        p.Reset();
                        p.enabled = true;
						p.Play(true);
                    }
                    else
                    {
                        p.to = new Vector3(0f, 0.01f, 0f);
                        p.to = paisMesh.transform.localPosition - new Vector3(0f, 0.0007f, 0f);
                        p.from = paisMesh.transform.localPosition;
                        p.enabled = true;
                        p.Reset();
                        p.Play(true);
                    }
                }

            }

            if (ciudad != null)
            {
				_oculto = true;
                _maximizado = false;
            }

            AsignarControles();
        }

		/// <summary>
		/// Called when a city is expanded: its country hides, other countries follow the index
		/// rule, cities outside that country hide and only the chosen city is maximized.
		/// </summary>
		public void OnMaximizarCiudad(DatosCiudadCarrera _ciudad)
		{
			if (pais != null)
			{
                _oculto = _ciudad.pais.idpais == pais.idpais? true : pais.indice > Controlador.ciudadActual.pais.indice + 1;	
			}
			
	        if (ciudad != null)
	        {
	            _oculto = ciudad.pais.idpais != _ciudad.pais.idpais;	
                _maximizado = ciudad.idciudad == _ciudad.idciudad;
	        }
			
			AsignarControles();
		}
		
		/// <summary>
		/// Entering a city hides and collapses this node whatever city is passed.
		/// </summary>
		public void OnActivarCiudad(DatosCiudadCarrera ciudad)
        {
            _oculto = true;
            _maximizado = false;
            AsignarControles();
        }

        /// <summary>
        /// Toggles the GameObjects of the city path; a null list, before any path is built, is
        /// skipped.
        /// </summary>
        public void MostrarCaminosCiudad(bool mostrar)
        {
           if (segmentosCaminoCiudad != null)
            {
                foreach (SegmentoCamino segmento in segmentosCaminoCiudad)
                {
                    NGUITools.SetActive( segmento.gameObject,  mostrar);   
                }
            }
        }

        /// <summary>
        /// Same as MostrarCaminosCiudad for the country path list.
        /// </summary>
        public void MostrarCaminosPais(bool mostrar)
        {
           if (segmentosCaminoPais != null)
            {
                foreach (SegmentoCamino segmento in segmentosCaminoPais)
                {
                    NGUITools.SetActive( segmento.gameObject,  mostrar);  
                }
            }
        }

        /// <summary>
        /// Reads back the map position of the followed point, using x and z as the two map axes; y
        /// is not kept.
        /// </summary>
        public Coordenada GetCoordenadasNodoMapa()
        {
            UnitHUD hud = gameObject.GetComponent<UnitHUD>();
            return new Coordenada(hud.target.localPosition.x, hud.target.localPosition.z);
        }
        
        /// <summary>
        /// Needs one of the setters to have run, otherwise ciudad is null here.
        /// </summary>
        public string GetNombre()
        {
            return pais != null ? pais.nombre : ciudad.nombre;
        }

		/// <summary>
		/// Applies the current shade and advances the shared index, wrapping to 0 at the palette
		/// length: with five shades, the sixth completed country reuses the first.
		/// </summary>
		private void SetNextColorCompleto()
		{
			paisMesh.renderer.material.color = coloresCompletos[indiceColorCompleto++];
			if (indiceColorCompleto >= coloresCompletos.Length)
			{
				indiceColorCompleto = 0;
			}
		}
		private void SetNextColorIncompleto()
		{
			paisMesh.renderer.material.color = coloresIncompletos[indiceColorIncompleto++];
			if (indiceColorIncompleto >= coloresIncompletos.Length)
			{
				indiceColorIncompleto = 0;
			}
		}
		

#endregion

}
