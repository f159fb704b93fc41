/*
 * Drives the pre-match screen that shows the player's character and the chosen rival side by side
 * before a challenge starts. BeginState turns both preview cameras on, fills in the rival and
 * button state, starts a coroutine that fills the player's name, level and skills, sets the title
 * from the challenge type and may dress the player in the team's official kit. All of this reads
 * shared static state in Retos (RivalSeleccionado, DetallesRival, IdTrabajo, IdLiga,
 * TipoRetoActual). Update watches for a selected rival whose details are not loaded and requests
 * them once. The reply refreshes the rival panel, which rebuilds the rival character and then
 * shows the play button. EndState turns the cameras off and restores the player's own look.
 */
using UnityEngine;
using System.Collections;

public class GUISeleccionarRival : GUIEstadoBase
{
    /// <summary>
    /// Each camera renders one character preview. Awake and EndState disable both and BeginState
    /// enables both. Camera 2 is also switched off while the rival character is being rebuilt or
    /// its details are being requested.
    /// </summary>
    public Camera CamaraJugador1;
    public Camera CamaraJugador2;

    /// <summary>
    /// Each root needs a ControlesJugador component and a Character somewhere in its children;
    /// BeginState and the dressing and rival-building code look them up here.
    /// </summary>
    public Transform Jugador1;
    public Transform Jugador2;

    public UILabel LabelTitulo;
    public UILabel LabelEquipoJugador;
    public UILabel LabelEquipoOponente;
    public GameObject LabelJugador;
    public GameObject LabelOponente;
    public GameObject LabelNivelJugador;
    public GameObject LabelNivelOponente;
    /// <summary>
    /// Each skill poster is filled by MostrarHabilidad, which writes into any child UILabel named
    /// "Valor Jugador" and toggles an optional direct child named "Candado".
    /// </summary>
    public GameObject CartelAtaque;
    public GameObject CartelDefensa;
    public GameObject CartelMoral;
    public GameObject CartelTecnica;
    public GameObject CartelVelocidad;
    public GameObject BotonJugar;
    public GameObject BotonSeleccionar;
    public GameObject LabelSeleccionarOponente;
    public GameObject ContenedorInferior;
    public GameObject EscudoOponente;
    public GameObject EscudoJugador;

    public GameObject SpinnerCargandoRival;

    /// <summary>
    /// Label colours for the rival's challenge level. Any level value that is not FACIL, NORMAL or
    /// DESAFIANTE uses ColorImbatible.
    /// </summary>
    public Color ColorFacil;
    public Color ColorNormal;
    public Color ColorDesafiante;
    public Color ColorImbatible;

    private ControlesJugador _rotarJugador1;
    private ControlesJugador _rotarJugador2;

    /// <summary>
    /// Guards Update so that only one details request is made per entry into the state. It is not
    /// cleared on a failed reply, so a failure gets no retry until BeginState runs again.
    /// </summary>
    private bool _detallesPedidos = false;

    /// <summary>
    /// Player 1's character configuration saved before the official kit is applied. A non-empty
    /// value tells DesvestirJugadorEquipo that there is a look to restore.
    /// </summary>
    private string _configJugador = string.Empty;

    //============================================================================
    public override void Start()
    {
        base.Start();
    }

    //============================================================================
    public override void Awake()
    {
        base.Awake();

        // The cameras start disabled, so nothing is rendered into the previews until the state
        // becomes active.
        CamaraJugador1.enabled = false;
        CamaraJugador2.enabled = false;
    }

    //============================================================================
    public override void BeginState()
    {
        base.BeginState();

        CamaraJugador1.enabled = true;
        CamaraJugador2.enabled = true;

        // Also starts the ActualizarImagenRival coroutine, which builds the rival character or a
        // neutral placeholder.
        ActualizarDetallesRival();
        
        // Passing true also replays the tweens on ContenedorInferior, which the later refresh
        // after the rival is built skips.
        ActualizarBotones(true);

        // Cleared on each entry so that a rival selected elsewhere, still without details,
        // triggers a new request from Update.
        _detallesPedidos = false;

        _rotarJugador1 = Jugador1.GetComponent<ControlesJugador>();
        _rotarJugador2 = Jugador2.GetComponent<ControlesJugador>();

        _rotarJugador1.CambiarZoom(EInventarioSlot.Camiseta.ToPosicionCamara(), true);
        _rotarJugador2.CambiarZoom(EInventarioSlot.Camiseta.ToPosicionCamara(), true);
        
        pnFullScreen.OcultarFondo();

        StartCoroutine(ActualizarDatosJugador());

        // The default key covers RETO and any type not listed in the switch.
        string clave_titulo = "retos_reto";
        switch (Retos.TipoRetoActual)
        {
            case Retos.TipoReto.BOSS: clave_titulo = "retos_boss"; break;
            case Retos.TipoReto.LIGA: clave_titulo = "retos_liga"; break;
            case Retos.TipoReto.COPA: clave_titulo = "retos_copa"; break;
            case Retos.TipoReto.TORNEO: clave_titulo = "retos_torneo"; break;
        }

        LabelTitulo.text = I18N.GetString(clave_titulo).ToUpper();;

        NGUITools.SetActive(SpinnerCargandoRival, false);

        VestirJugadorEquipo();
    }

    //============================================================================
    public override void EndState()
    {
        base.EndState();
        
        CamaraJugador1.enabled = false;
        CamaraJugador2.enabled = false;

        // Puts player 1's saved configuration back, so the league kit shown here does not carry
        // over to other screens.
        DesvestirJugadorEquipo();
    }

    //============================================================================
    private void VestirJugadorEquipo()
    {
        // Cleared first, so that DesvestirJugadorEquipo does nothing unless the kit is actually
        // applied below.
        _configJugador = string.Empty;
        // Only league challenges outside the "balf" franchise show the player in the current
        // team's official kit. The previous configuration string is captured before it is
        // replaced.
        if (BALF_Settings.Instance.Franquicia != "balf" && Retos.TipoRetoActual == Retos.TipoReto.LIGA)
        {
            Character jugador = Jugador1.GetComponentInChildren<Character>();
            if (jugador != null)
            {
                _configJugador = jugador.GetConfigString();
                jugador.ShowFromEquipo(Config.Cuenta.equipoactual.equipacionoficial);
            }
        }
    }

    //============================================================================
    private void DesvestirJugadorEquipo()
    {
        // If the character cannot be found, the saved string is kept, so a later call can still
        // restore it.
        if (!string.IsNullOrEmpty(_configJugador))
        {
            Character jugador = Jugador1.GetComponentInChildren<Character>();
            if (jugador != null)
            {
                jugador.ShowFromConfig(_configJugador);
                _configJugador = string.Empty;
            }
        }
    }

    //============================================================================
    private void GoPlayChallenge()
    {
        // Nothing starts until the rival details have arrived; without them only an error is
        // logged.
        if (Retos.DetallesRival != null)
        {
            // A job challenge (IdTrabajo > 0) costs escudosTrabajo shields. For example, with 1
            // shield and a cost of 2, a purchase prompt is queued unless another message is
            // pending, and the level is not loaded.
            if (Retos.IdTrabajo > 0 && DatosJugador.Jugador.recursos.escudos < Retos.escudosTrabajo)
            {
                if (!ColaMensajes.TieneMensajesPendientes())
                    ColaMensajes.EncolarMensajeCompraEscudos();
            }
            else
            {
                // Only BOSS challenges deduct the shields locally and send an analytics design
                // event with the amount spent. Every other type goes straight to the match scene.
                switch (Retos.TipoRetoActual)
                {
                    case Retos.TipoReto.BOSS:
                        GA.API.Design.NewEvent("EscudosGastados:RetarBoss", Retos.escudosTrabajo);
                        DatosJugador.Jugador.recursos.escudos -= Retos.escudosTrabajo;
                        break;
                    case Retos.TipoReto.LIGA:
                    case Retos.TipoReto.COPA:
                        break;
                    case Retos.TipoReto.TORNEO:
                    case Retos.TipoReto.RETO:
                        break;
                }

                StateManager.Instance.LoadLevel("JugarReto");
            }
        }
        else
        {
            PRINOTRADebug.LogError("No hay rival seleccionado !");
        }
    }

    //============================================================================
    private void MostrarHabilidad(GameObject container, string jugador, bool hay_rival)
    {
        // Labels with any other name inside the poster are left untouched.
        UILabel[] etiquetas = container.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in etiquetas)
        {
            if (label.name == "Valor Jugador")
                label.text = jugador;
        }

        // The lock is shown only while a rival is selected and hidden otherwise.
        Transform candado = container.transform.Find("Candado");
        if (candado)
            NGUITools.SetActive(candado.gameObject, hay_rival);
    }

    //============================================================================
    private IEnumerator ActualizarDatosJugador()
    {
        // Skills are read before the wait below, so the posters show the values from when the
        // coroutine started.
        Jugador_Habilidades habilidades = DatosJugador.Jugador.GetHabilidadesConEquipoActual();

        // Checks once per frame, at the end of the frame, until the player data has no requests
        // still being resolved.
        while (DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
            yield return new WaitForEndOfFrame();

        if (LabelJugador != null && DatosJugador.Jugador != null)
        {
            // Falls back to "NONAME" when there is no current account configuration.
            string nombre = "noname".ToUpper();
            if (Config.ConfigActual != null && Config.ConfigActual.cuenta != null)
                nombre = Config.ConfigActual.cuenta.nombreusuario.ToUpper();

            string level = string.Format("{0}", DatosJugador.Jugador.recursos.nivel);

            LabelJugador.GetComponent<UILabel>().text = nombre;
            LabelNivelJugador.GetComponent<UILabel>().text = level;
            LabelEquipoJugador.text = Config.ConfigActual.cuenta.equipoactual.nombreequipo;
        }

        bool hay_rival = false;
        if (Retos.RivalSeleccionado != null)
            hay_rival = true;

        MostrarHabilidad(CartelAtaque, habilidades.ataque.ToString(), hay_rival);
        MostrarHabilidad(CartelDefensa, habilidades.defensa.ToString(), hay_rival);
        MostrarHabilidad(CartelMoral, habilidades.moral.ToString(), hay_rival);
        MostrarHabilidad(CartelTecnica, habilidades.tecnica.ToString(), hay_rival);
        MostrarHabilidad(CartelVelocidad, habilidades.velocidad.ToString(), hay_rival);

        // The player's own shield is configured from the player's data rather than from a value
        // passed in.
        UIEscudoConfigurable MiEscudo = EscudoJugador.GetComponentInChildren<UIEscudoConfigurable>();
        if (MiEscudo != null)
        {
            MiEscudo.ConfigurarMiEscudo();
        }
    }

    //============================================================================
    private IEnumerator ActualizarImagenRival()
    {
        // With details loaded, the rival's real look is built. Without them, the preview gets a
        // zeroed skin with the override material.
        if (Retos.DetallesRival != null)
        {
            UIEscudoConfigurable ImagenEscudo = EscudoOponente.GetComponentInChildren<UIEscudoConfigurable>();
            if (ImagenEscudo != null)
            {
                // An image shield is preferred over a JSON shield. If neither exists, only a
                // warning is logged and the shield is left as it is.
                if (Retos.RivalSeleccionado.imagenescudo != null)
                {
                    ImagenEscudo.Configurar(Retos.RivalSeleccionado.imagenescudo);
                }
                else if (Retos.RivalSeleccionado.jsonescudo != null)
                {
                    ImagenEscudo.Configurar(Retos.RivalSeleccionado.jsonescudo);
                }
                else
                {
                    Debug.LogWarning("GUISeleccionarRival: Me falta un escudo de un rival");
                }
            }

            // apago camara
            CamaraJugador2.enabled = false;
            // From here until the end of this branch, camera 2 stays off and the spinner stays on,
            // including while waiting for the character to be ready.
            NGUITools.SetActive(SpinnerCargandoRival, true);

            // contruye el personaje
            Character char_oponente = Jugador2.GetComponentInChildren<Character>();
            if (char_oponente!=null)
            {
                // Changes are applied only after the character reports ready.
                while(!char_oponente.IsCharacterReady)
                {
                    yield return new WaitForEndOfFrame();
                }
                
                Retos.FisicoRival fisico = Retos.DetallesRival.fisico;
                Equipo equipacion = Retos.DetallesRival.equipacion;

                // si es una liga, vemos si mostramos la oficial
                if (BALF_Settings.Instance.Franquicia != "balf" && Retos.TipoRetoActual == Retos.TipoReto.LIGA)
                {
                    Equipo oficial = Retos.DetallesRival.equipacionoficial;
                    equipacion = new Equipo()
                    {
                        camiseta = oficial.camiseta,
                        pantalon = oficial.pantalon,
                        medias = oficial.medias,
                        amuleto = equipacion.amuleto,
                        botas = equipacion.botas,
                        balon = equipacion.balon,
                    };
                }
                // The physique fields are passed one lower as indexes; for example, cabeza 3
                // becomes index 2. A rival with no physique gets a random skin from a seed in [0,
                // int.MaxValue).
                if (fisico != null)
                {
                    // switch body and head
                    char_oponente.SetSkinOptions(fisico.cabeza - 1, fisico.pelo - 1, fisico.piel - 1, fisico.colorpelo - 1, 0, 0, fisico.chinegro);
                }
                else
                {
                    Debug.LogWarning("El oponente no tiene fisico");
                    char_oponente.ShowRandomWithSkin(UnityEngine.Random.Range(0, int.MaxValue));
                }

                if (equipacion != null)
                {
                    char_oponente.ShowFromEquipo(equipacion, Config.CDN);
                }
                else
                {
                    Debug.LogWarning("El oponente no tiene equipo");
                }

                // Waits again until the character reports ready after the skin and equipment
                // changes, before saving its configuration.
                while(!char_oponente.IsCharacterReady)
                {
                    yield return new WaitForEndOfFrame();
                }
                
                char_oponente.SaveConfig();

                // DetallesRival is set at this point, so this refresh shows the play button.
                // Passing false leaves the bottom container's tweens alone.
                ActualizarBotones(false);
            }

            // Runs even when no Character was found, so the spinner and camera 2 are always
            // restored in this branch.
            NGUITools.SetActive(SpinnerCargandoRival, false);
            CamaraJugador2.enabled = true;
        }
        else
        {
            // Without details, the preview waits for the character, then gets zero skin options,
            // the override material and its part groups hidden or shown.
            Character char_rival = Jugador2.GetComponentInChildren<Character>();
            if (char_rival != null)
            {
                while (!char_rival.IsCharacterReady)
                {
                    yield return new WaitForEndOfFrame();
                }
                char_rival.SetSkinOptions(0, 0, 0, 0, 0, 0, false);
                char_rival.SetOverrideMaterial();
                char_rival.HideShowPartGroups();
            }
        }
    }

    //============================================================================
    private void ActualizarDetallesRival()
    {
        // With no rival, the name label is left empty and the rival's shield is hidden.
        string nombre = string.Empty;
        if (Retos.RivalSeleccionado != null)
        {
            nombre = Retos.RivalSeleccionado.nombre;
            NGUITools.SetActive(EscudoOponente, true);
        }
        else
        {
            NGUITools.SetActive(EscudoOponente, false);
        }

        UILabel label_nom_oponente = LabelOponente.GetComponent<UILabel>();
        label_nom_oponente.text = nombre.ToUpper();

        if (Retos.RivalSeleccionado != null)
        {
            LabelEquipoOponente.text = Retos.RivalSeleccionado.nombreequipo;
        }
        else
        {
            LabelEquipoOponente.text = string.Empty;
        }

        if (Retos.RivalSeleccionado != null)
        {
            NGUITools.SetActive(LabelNivelOponente, true);
            UILabel label_level_oponente = LabelNivelOponente.GetComponent<UILabel>();

            // El nivel de desafío que tengo aquí es el valor de Retos.RivalSeleccionado.niveldesafio
            // siempre que esto no sea un desafío de un trabajo.
            // Si es un desafío de un trabajo, desafiar a un trabajador es siempre 1 escudo y desafiar a 
            // su jefe es siempre dos. Por lo que el nivel de desafío de la plantilla no tiene sentido.
            Retos.NivelDesafio nivel_desafio = Retos.NivelDesafio.FACIL;
            // IdTrabajo < 0 takes the level from the selected rival. Any other value takes it from
            // the loaded details, and if those are missing the level label is hidden while still
            // holding the FACIL text.
            if (Retos.IdTrabajo < 0)
            {
                nivel_desafio = (Retos.NivelDesafio)(Retos.RivalSeleccionado.niveldesafio);
            }
            else
            {
                if (Retos.DetallesRival != null)
                    nivel_desafio = (Retos.NivelDesafio)(Retos.DetallesRival.niveldesafio);
                else
                    NGUITools.SetActive(LabelNivelOponente, false);
            }

            // Set color and text of level
            switch (nivel_desafio)
            {
                case Retos.NivelDesafio.FACIL:
                    label_level_oponente.text = I18N.GetString("nivel_facil");
                    label_level_oponente.color = ColorFacil;
                    break;
                case Retos.NivelDesafio.NORMAL:
                    label_level_oponente.text = I18N.GetString("nivel_normal");
                    label_level_oponente.color = ColorNormal;
                    break;
                case Retos.NivelDesafio.DESAFIANTE:
                    label_level_oponente.text = I18N.GetString("nivel_desafiante");
                    label_level_oponente.color = ColorDesafiante;
                    break;
                default:
                    label_level_oponente.text = I18N.GetString("nivel_imbatible");
                    label_level_oponente.color = ColorImbatible;
                    break;
            }                
        }
        else
        {
            NGUITools.SetActive(LabelNivelOponente, false);
        }

        // Restarted on every refresh, so the rival preview is rebuilt once
        // ObtenerDetallesPersonaje stores the details.
        StartCoroutine(ActualizarImagenRival());
    }

    //============================================================================
    private void ObtenerDetallesPersonaje(ErrorRedBase error, Retos.DetalleRival status)
    {
        // On success, the full rival refresh runs again; that refresh hides the spinner and
        // re-enables camera 2 through ActualizarImagenRival. On failure, those two are restored
        // here and the server error is queued.
        if (error.isOK)
        {
            Retos.DetallesRival = status;
            ActualizarDetallesRival();
        }
        else
        {
            NGUITools.SetActive(SpinnerCargandoRival, false);
            CamaraJugador2.enabled = true;
            ColaMensajes.EncolarMensajeBasicoServer(error);
        }
    }

    //============================================================================
    private void ActualizarBotones(bool reset_container)
    {
        // hay que seleccionar?
        if (BotonSeleccionar != null)
        {
            // The select-rival button appears only for free challenges: not a job, no tournament
            // and no league.
            bool debe_mostrar_seleccionar = ((Retos.IdTrabajo < 0 && Torneos.GetId() == null && Retos.IdLiga <= 0));
            NGUITools.SetActive(BotonSeleccionar.gameObject, debe_mostrar_seleccionar);
            if (debe_mostrar_seleccionar)
            {
                UISprite sprite = BotonSeleccionar.GetComponentInChildren<UISprite>();
                if (sprite != null)
                    sprite.alpha = (Retos.RivalSeleccionado == null) ? 255 : 0;
            }
        }

        if (BotonJugar != null)
        {
            // The play button depends only on the rival details having loaded.
            bool debe_mostrar_jugar = (Retos.DetallesRival != null);
            NGUITools.SetActive(BotonJugar.gameObject, debe_mostrar_jugar);

            if (debe_mostrar_jugar)
            {
                UtilidadesNGUI.PlayAllTweens(BotonJugar, true, true);

                Transform ticket = BotonJugar.transform.Find("IconoTicket");
                Transform coste = BotonJugar.transform.Find("IconoCosteCarrera");
                Transform etiqueta = BotonJugar.transform.Find("LabelTickets");

                // With mostrar_ticket false, the ticket icon stays hidden and the cost label shows
                // only for job challenges.
                bool mostrar_ticket = false;
                
                bool es_trabajo = (Retos.IdTrabajo > 0);

                if (ticket != null)
                    NGUITools.SetActive(ticket.gameObject, mostrar_ticket);
                
                if (etiqueta != null)
                {
                    NGUITools.SetActive(etiqueta.gameObject, (mostrar_ticket || es_trabajo));
                    // The cost text is the shield cost for jobs, ticketsPartidoLiga when IdLiga >
                    // 0, and otherwise the configured ticket cost for challenges.
                    etiqueta.GetComponent<UILabel>().text = es_trabajo ? Retos.escudosTrabajo.ToString() : (Retos.IdLiga > 0) ? Retos.ticketsPartidoLiga.ToString() : Config.Configuracion.costeticketsretos.ToString();
                }

                if (coste != null)
                {
                    NGUITools.SetActive(coste.gameObject, es_trabajo);
                }
            }
        }

        if (ContenedorInferior != null && reset_container)
            UtilidadesNGUI.PlayAllTweens(ContenedorInferior, true, true);

        if (LabelSeleccionarOponente != null)
        {
            // The prompt to pick an opponent appears only for a non-job challenge with no rival
            // selected yet.
            bool debe_mostrar_seleccion = (Retos.IdTrabajo < 0 && Retos.RivalSeleccionado == null);
            NGUITools.SetActive(LabelSeleccionarOponente, debe_mostrar_seleccion);
        }
    }
    
    //============================================================================
    override public void Update()
    {
        base.Update();

        // si tenemos rival seleccionado, pero no tenemos detalles, hay que preguntarlos
		      if (!_detallesPedidos && Retos.RivalSeleccionado != null && Retos.DetallesRival == null)
        {
            _detallesPedidos = true;
            CamaraJugador2.enabled = false;
            NGUITools.SetActive(SpinnerCargandoRival, true);
            
            // A non-job challenge asks for the rival's details by character and game id. A job
            // asks for the boss by character id. Both replies go to ObtenerDetallesPersonaje.
            if (Retos.IdTrabajo < 0)
            {
                // petición de detalles de oponente
                StartCoroutine(UtilidadesRedRetos.GetDetalleRival(Retos.RivalSeleccionado.idpersonaje, Retos.RivalSeleccionado.idjuego, ObtenerDetallesPersonaje));
            }
            else
            {
                // petición de jefe final
                StartCoroutine(UtilidadesRedRetos.GetDetalleBoss(Retos.RivalSeleccionado.idpersonaje, ObtenerDetallesPersonaje));
            }
        }
    }
    
    //============================================================================
    private void BackButtonPressed()
    {
        // Outside jobs, the back button returns to the rival menu when a tournament is selected,
        // otherwise to leagues when IdLiga > 0, otherwise to the challenge list. A job goes back
        // by loading the "Carrera" scene.
        if (Retos.IdTrabajo < 0)
        {
            string estado = "GUIRetos";
            if (Torneos.TorneoSeleccionado != null)
                estado = "GUIMenuRival";
            else if (Retos.IdLiga > 0)
                estado = "GUILigas";

            StateManager.Instance.currentState = estado;
        }
        else
        {
            StateManager.Instance.LoadLevel("Carrera");
        }
    }

    //============================================================================
    private void GoSelectRival()
    {
        StateManager.Instance.currentState = "GUIMenuRival";
    }

    //============================================================================
    private void GetPartidoFinal(ErrorRedBase error, Retos.StatusGetPartido partido)
    {
        // Stores the played match. DetallesRival is replaced only when the reply carries updated
        // details, and errors are queued as a server message.
        if (error.isOK)
        {
            Retos.PartidoJugado = partido;
            if (partido.detallesactualizados != null)
                Retos.DetallesRival = partido.detallesactualizados;
        }
        else
        {
            ColaMensajes.EncolarMensajeBasicoServer(error);
        }
    }

    //============================================================================
    // Reinicia los valores de las etiquetas de habilidades del jugador poniendo los anteriores reparaciones a partido
    private void OnRepararTodo()
    {
        // Rewrites the five skill posters from the current equipped skills, the same way
        // ActualizarDatosJugador does, but without waiting for pending player requests.
        Jugador_Habilidades habilidades = DatosJugador.Jugador.GetHabilidadesConEquipoActual();

        bool hay_rival = false;
        if (Retos.RivalSeleccionado != null)
            hay_rival = true;

        MostrarHabilidad(CartelAtaque, habilidades.ataque.ToString(), hay_rival);
        MostrarHabilidad(CartelDefensa, habilidades.defensa.ToString(), hay_rival);
        MostrarHabilidad(CartelMoral, habilidades.moral.ToString(), hay_rival);
        MostrarHabilidad(CartelTecnica, habilidades.tecnica.ToString(), hay_rival);
        MostrarHabilidad(CartelVelocidad, habilidades.velocidad.ToString(), hay_rival);
    }

}
