/*
 * Runs the avatar-creation screen as a GUI state. It keeps the chosen head, hair, skin,
 * hair-colour and clothing-set indices and applies them to the Character found under Jugador. On
 * the first BeginState it fills the selection grids from the texture arrays and starts
 * FirstTimeConfig, which chains into CargarSetsIniciales and ConfigInicial so that OnRandom runs
 * only once both the character and the starting sets exist. Coroutines poll once per frame with
 * WaitForEndOfFrame. The flags _mostrandoEquipamiento, _aceptandoJugador and _saliendo stop
 * equipment loads, accept and exit from overlapping or repeating.
 */
using UnityEngine;
using System.Collections;

public class GUICreadorPersonajes : GUIEstadoBase {

	public Transform Jugador;
	private Character _characterJugador;
	private ControlesJugador _controlesJugador;
	
	/// <summary>
	/// Each non-null texture array must hold at least as many entries as its matching Total count,
	/// because LimpiarPageController reads texture_list[i] for every i below that count.
	/// </summary>
	public Texture2D[] TexturasPiel;
	public Texture2D[] TexturasCabeza;
	public Texture2D[] TexturasPelo;
	public Texture2D[] TexturasColorPelo;

    public int TotalVellos = 0;
	public Texture2D[] TexturasVellos;

    public ScreenshotCamera CamaraScreenshots;	
	public Camera CamaraJugador;

    public Texture2D IconoPorDefecto;

    public UITexture RenderTexturaJugador;

    public GameObject SpinnerCargando;

    /// <summary>
    /// These counts size the grids and are the exclusive upper bounds passed to Random.Range in
    /// OnRandom, so TotalCabezas = 4 yields head indices 0 to 3.
    /// </summary>
    public int TotalPieles = 3;
    public int TotalCabezas = 4;
    public int TotalPelos = 1;
    public int TotalColoresPelo = 1;
    /// <summary>
    /// Stays true until FirstTimeConfig starts, so a BeginState that returns early on a missing
    /// Character or controls retries the full setup on the next entry.
    /// </summary>
    private bool _firstTime = true;
	private bool _aceptandoJugador;
    private bool _saliendo;
    /// <summary>
    /// Makes MostrarEquipamiento runs wait for one another, so two quick clothing changes cannot
    /// interleave camera and spinner toggling.
    /// </summary>
    private bool _mostrandoEquipamiento;

	private int _cabezaSeleccionada;
	private int _pielSeleccionada;
	private int _peloSeleccionado;
	private int _colorPeloSeleccionado;
    private int _conjuntoRopaSeleccionado;

    public GameObject PrefabElemento;
    public UIPanelPageController PanelCabeza;
    public UIPanelPageController PanelPelo;
    public UIPanelPageController PanelVello;
    public UIPanelPageController PanelColorPiel;
    public UIPanelPageController PanelColorPelo;
    public UIPanelPageController PanelRopa;

    public int CabezaSeleccionada
	{
		get{return _cabezaSeleccionada;}
	}
	public int PielSeleccionada
	{
		get{return _pielSeleccionada;}
	}
	
	public int PeloSeleccionado
	{
		get{return _peloSeleccionado;}
	}
	
	public int ColorPeloSeleccionado
	{
		get{return _colorPeloSeleccionado;}
	}
	
	public int RopaSeleccionada
	{
        get { return _conjuntoRopaSeleccionado; }
	}
	
    public int VelloSeleccionado
	{
		get{return 0;}
	}

    [System.Serializable]
    public class ConjuntoRopa
	{
		public string camisa;
		public string medias;
		public string botas;
		public string pantalon;
	}


    private void CargarSetsIniciales()
    {

        //Limpia remoto
        StartCoroutine(LimpiarPageControllerRemote(PanelRopa));

    }

    /// <summary>
    /// Rebuilds the clothing grid from the starting sets, which may not have arrived yet: it clears
    /// the grid, waits until Config.SetsIniciales is non-null, then adds one element per set, named
    /// with the set id, with a CDN image or the default icon.
    /// </summary>
    private IEnumerator LimpiarPageControllerRemote(UIPanelPageController page_controller) 
    {
        Debug.Log("Limpiando panel page remoto " + page_controller.name);
        foreach (UIPanelPageElement element in page_controller.Grid.GetComponentsInChildren<UIPanelPageElement>())
        {
            // DestroyImmediate removes the old elements at once, so they are gone before the new
            // ones are parented and the grid repositions in the same frame.
            DestroyImmediate(element.gameObject);
        }

        while (Config.SetsIniciales == null)
        {
            yield return new WaitForEndOfFrame();
        }

        foreach (Config.IdSet setInicial in Config.SetsIniciales)
        {
            GameObject inst = (GameObject)Instantiate(PrefabElemento);
            inst.name = PrefabElemento.name + "_" + setInicial.id;
            inst.PlayAllTweens(false, true);

            if (setInicial.imagen != null)
            {
                UITexture tex = inst.GetComponentInChildren<UITexture>();
                UIRemoteTexture rtex = inst.GetComponentInChildren<UIRemoteTexture>();
                tex.material = null;
                rtex.LoadTexture(Config.CDN, setInicial.imagen);
            }
            else
            {
                UITexture tex = inst.GetComponentInChildren<UITexture>();
                tex.material = null;
                tex.mainTexture = IconoPorDefecto;
            }

            inst.transform.parent = page_controller.Grid.transform;
            inst.transform.localPosition = new Vector3(0, 0, -5);
        }
        page_controller.Grid.repositionNow = true;
        // Elements in the panel that handle Reactivar are told to refresh after the rebuild; the
        // option means missing receivers raise no error.
        page_controller.BroadcastMessage("Reactivar", SendMessageOptions.DontRequireReceiver);
    }


    /// <summary>
    /// Rebuilds a grid synchronously with num_elementos entries, where element i shows
    /// texture_list[i]; a null list gives every element the default icon, and a count of 0 leaves
    /// the grid empty.
    /// </summary>
    private void LimpiarPageController(UIPanelPageController page_controller, int num_elementos, Texture2D[] texture_list)
    {
        foreach (UIPanelPageElement element in page_controller.Grid.GetComponentsInChildren<UIPanelPageElement>())
        {
            DestroyImmediate(element.gameObject);
        }

        for (int i = 0; i < num_elementos; i++)
        {
            GameObject inst = (GameObject)Instantiate(PrefabElemento);
            inst.name = PrefabElemento.name + "_" + i;
            inst.PlayAllTweens(false, true);
            UITexture tex = inst.GetComponentInChildren<UITexture>();
            tex.material = null;
            if (texture_list != null)
            {
                tex.mainTexture = null;
                tex.mainTexture = texture_list[i];
            }
            else
            {
                tex.mainTexture = IconoPorDefecto;
            }


            inst.transform.parent = page_controller.Grid.transform;
            inst.transform.localPosition = new Vector3(0, 0, -5);



        }
        page_controller.Grid.repositionNow = true;
    }

    /// <summary>
    /// Hides the player camera and render texture behind the spinner while the set at
    /// _conjuntoRopaSeleccionado is applied, then waits for IsCharacterReady before showing them
    /// again. The index must lie within Config.Configuracion.setsiniciales; an empty array only
    /// logs an error.
    /// </summary>
    private IEnumerator MostrarEquipamiento()
    {
        while (_mostrandoEquipamiento) { yield return new WaitForEndOfFrame(); }
        _mostrandoEquipamiento = true;

        CamaraJugador.enabled = false;
        RenderTexturaJugador.enabled = false;
        NGUITools.SetActive(SpinnerCargando, true);

        Debug.Log("Mostrando equipamiento ...");


        if (Config.Configuracion.setsiniciales.Length > 0)
        {
            _characterJugador.ShowFromEquipo(Config.Configuracion.setsiniciales[_conjuntoRopaSeleccionado].objetos);
            while (!_characterJugador.IsCharacterReady) 
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            PRINOTRADebug.LogError("MostrarEquipamientos: No pude recibir los sets iniciales de equipación");
        }
        // The ball part is hidden after every equipment load, including the empty-set path.
        _characterJugador.HidePartType("balon");
        NGUITools.SetActive(SpinnerCargando, false);
        RenderTexturaJugador.enabled = true;
        CamaraJugador.enabled = true;
        _mostrandoEquipamiento = false;
    }
	
	private void ActualizarAspectoJugador()
	{
        _characterJugador.SetSkinOptions(_cabezaSeleccionada, _peloSeleccionado, _pielSeleccionada, _colorPeloSeleccionado, 0, 0, false);
    }

	
	private void ActualizarRopaJugador()
	{
        StartCoroutine(MostrarEquipamiento());
	}
	
	/// <summary>
	/// Waits for both the character and the starting sets, because OnRandom reads
	/// Config.SetsIniciales.Length.
	/// </summary>
	private IEnumerator ConfigInicial()
	{
        while (!_characterJugador.IsCharacterReady || Config.SetsIniciales == null)
        {
            yield return new WaitForEndOfFrame();
        }
        OnRandom();
    }

    /// <summary>
    /// Order matters here: the character must be ready before ClearConfig and ShowRandom. The
    /// clothing grid is then rebuilt in its own coroutine, and ConfigInicial waits on the same sets
    /// before randomising.
    /// </summary>
    public IEnumerator FirstTimeConfig()
    {
        _firstTime = false;
        while (!_characterJugador.IsCharacterReady)
        {
            yield return new WaitForEndOfFrame();
        }

        _characterJugador.ClearConfig();
        _characterJugador.ShowRandom();

        if (PanelGUI != null)
            PanelGUI.BroadcastMessage("Reactivar", SendMessageOptions.DontRequireReceiver);

        _characterJugador.GoIdle();

        CargarSetsIniciales();

        StartCoroutine(ConfigInicial());

    }

    /// <summary>
    /// Flags are reset on every entry, so an accept or exit left pending from an earlier visit no
    /// longer blocks input.
    /// </summary>
    public override void BeginState()
	{
        base.BeginState();

		CamaraJugador.enabled = true;
		
		_aceptandoJugador = false;
        _saliendo = false;
        _mostrandoEquipamiento = false;
		
		pnFullScreen.MostrarFondo("fondocrearavatar");
		
		_characterJugador = Jugador.GetComponentInChildren<Character>();
		
		if (_characterJugador == null) 
		{
			PRINOTRADebug.LogError("Invalid Player Character !");
			return;
		}
		
		_controlesJugador = _characterJugador.GetComponent<ControlesJugador>();
		if (_controlesJugador == null) 
		{
			PRINOTRADebug.LogError("Invalid Player Controls !");
			return;
		}
		
        // On later entries the grids and the chosen look are kept, and only the spinner, panel
        // refresh and idle animation are restored.
        if (_firstTime)
        {
            LimpiarPageController(PanelCabeza, TotalCabezas, TexturasCabeza);
            LimpiarPageController(PanelVello, TotalVellos, TexturasVellos);
            LimpiarPageController(PanelPelo, TotalPelos, TexturasPelo);
            LimpiarPageController(PanelColorPelo, TotalColoresPelo, TexturasColorPelo);
            LimpiarPageController(PanelColorPiel, TotalPieles, TexturasPiel);


            StartCoroutine(FirstTimeConfig());
        }
        else
        {
            NGUITools.SetActive(SpinnerCargando, false);

            if (PanelGUI != null)
                PanelGUI.BroadcastMessage("Reactivar", SendMessageOptions.DontRequireReceiver);

            _characterJugador.GoIdle();
        }
	}
	
	
	/// <summary>
	/// Does nothing while an accept or exit is in progress; _aceptandoJugador stays true until the
	/// next BeginState, so repeated presses are ignored. Before the 512x512 screenshot the config
	/// is saved and the character is posed and turned to rotation 0.
	/// </summary>
	public IEnumerator AceptarJugador()
    {
        if (!_aceptandoJugador && !_saliendo)
		{           
            CamaraJugador.enabled = false;
            _aceptandoJugador = true;

			_characterJugador.SaveConfig();
            _characterJugador.StopIdle();
			_characterJugador.StopAllAnims();
			_characterJugador.GetComponent<ControlesJugador>().SetRotacion(0);

			_characterJugador.PlayAnimation("posefoto",true,0f,1f,false);

			bool _franquicia = false;
			string config=string.Empty;
			// When a franchise offer exists, the current look is captured as a string, the
			// official kit is shown for the photo, and that string is restored with ShowFromConfig
			// afterwards.
			if(Config.ConfigActual!=null && Config.ConfigActual.config.ofertafranquicia!=null)
			{
				config = _characterJugador.GetConfigString();
				Debug.Log("Character config is "+config);
				_characterJugador.ShowFromEquipo(Config.ConfigActual.config.ofertafranquicia.datosequipo.equipacionoficial);
				_franquicia = true;
			}
			
			while (!_characterJugador.IsCharacterReady) 
			{
				yield return new WaitForEndOfFrame();
			}
			
			CamaraScreenshots.RequestScreenshot(512,512);
			
			while (!CamaraScreenshots.ScreenShotReady) 
			{
				yield return new WaitForEndOfFrame();
			}
			
			_characterJugador.GoIdle();
			
			if(_franquicia)
			{
				_characterJugador.ShowFromConfig(config);
			}

			CamaraJugador.enabled = true;
			
			_controlesJugador.CambiarZoom (EPosicionesCamaraJugador.Amuleto, true);
			
            StateManager.Instance.currentState = "GUIDatosPersonaje";

		}
        yield return null;
	}
	
	public void OnAceptar()
	{
        StartCoroutine (AceptarJugador());
	}
	
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so every index stays within its grid,
	/// including the clothing index drawn from the loaded sets.
	/// </summary>
	public void OnRandom()
	{
        _cabezaSeleccionada = Random.Range(0, TotalCabezas);
        _peloSeleccionado = Random.Range(0, TotalPelos);
        _pielSeleccionada = Random.Range(0, TotalPieles);
        _colorPeloSeleccionado = Random.Range(0, TotalColoresPelo);
        _conjuntoRopaSeleccionado = Random.Range(0, Config.SetsIniciales.Length);
		
		ActualizarAspectoJugador ();
		ActualizarRopaJugador ();
	}
	
	/// <summary>
	/// The slot arrives boxed as object from the panel element and is unboxed to int; any other
	/// type throws.
	/// </summary>
	public void OnCambiarCabeza (object slot)
	{
		_cabezaSeleccionada = (int)slot;
		ActualizarAspectoJugador ();
	}
	
	public void OnCambiarPelo (object slot)
	{
		_peloSeleccionado = (int)slot;
		ActualizarAspectoJugador ();
	}

    public void OnCambiarVello(object slot)
    {
        ActualizarAspectoJugador();
    }
	
	public void OnCambiarColorPiel (object slot)
	{
		_pielSeleccionada = (int)slot;
		ActualizarAspectoJugador ();
	}
	
	public void OnCambiarColorPelo (object slot)
	{
		_colorPeloSeleccionado = (int)slot;
		ActualizarAspectoJugador ();
	}
	
	public void OnCambiarRopa(object slot)
	{
        _conjuntoRopaSeleccionado = (int)slot;
		ActualizarRopaJugador ();
	}	

	public void OnActivarCuerpo (bool activ)
	{
		if (activ) 
		{
			_controlesJugador.CambiarZoom (EPosicionesCamaraJugador.Amuleto, true);
		}
	}
	
	public void OnActivarRopa (bool activ)
	{
		if (activ) 
		{
			_controlesJugador.CambiarZoom (EPosicionesCamaraJugador.General, true);
		}
	}

    /// <summary>
    /// _saliendo is set first so that further presses and AceptarJugador are ignored. A registered,
    /// non-anonymous account logs out over the network with LogOut as the callback, while other
    /// sessions clear local data and go straight to Login.
    /// </summary>
    public void OnAtras()
    {
        if (!_saliendo)
        {
            //Salir de sesion y borrar los datos de la cuenta
            if (Config.ConfigActual != null && Config.ConfigActual.cuenta != null && !Config.ConfigActual.cuenta.cuentaanonima)
            {
                _saliendo = true;
                StartCoroutine(UtilidadesRedRegistro.LogOut(LogOut));
                
            }
            else
            {
                _saliendo = true;
                Config.ClearDatosCuenta();
                DatosJugador.ClearDatosJugador();
                StateManager.Instance.LoadLevel("Login");
            }

        }
    }

    /// <summary>
    /// Clears _saliendo and continues even when the network logout failed, only logging a warning.
    /// It then clears the account data, ends any valid Facebook session and loads Login.
    /// </summary>
    public void LogOut(ErrorRedBase error, Config.DatosLocalizacion localizacion) 
    {
        _saliendo = false;
        if (!error.isOK)
        {
            Debug.LogWarning("GUICreadorPersonajes:Logout: Error saliendo cuenta " + error.mensaje);
        }
        Config.ClearDatosCuenta();
        PRINOTRAFacebookManager facebookManager = MonoSingleton<PRINOTRAFacebookManager>.Instance;
        if (PRINOTRAFacebookManager.Supported && facebookManager.IsSessionValid)
        {
            facebookManager.Logout();
        }
        DatosJugador.ClearDatosJugador();
        StateManager.Instance.LoadLevel("Login");
    }
}
