/*
 * Plays back a pre-computed match from Retos.PartidoJugado as a Unity GUI state, one match line at
 * a time: fixed narration, timed two-option actions, goals, tutorial tips and a final line that
 * can add a last-chance header and a penalty shootout. Update waits for the match data, counts its
 * action lines and starts the chain; each line runs as a coroutine started by name, and
 * SiguienteEvento advances _numeroEvento. Button handlers share _segundosEvento,
 * _desbloquearBotones and _estadoPenalti with Update's countdown. The final line sends the result,
 * and its network callback sets _partidoFinalizado so FinalPartido can load the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;

using JsonFx.Json;

/// <summary>
/// Overrides Start, Update and BeginState of GUIEstadoBase and calls each base version first. The
/// public fields below are scene references and tuning values; the private ones hold the state of
/// the match being played back.
/// </summary>
public class GUIJugarReto : GUIEstadoBase
{
    /// <summary>
    /// Parents of the two Character components that BeginState finds with GetComponentInChildren;
    /// their skins are saved and restored around the penalty shootout.
    /// </summary>
    public Transform PersoJugador;
    public Transform PersoOponente;
    public Camera Camara;

    /// <summary>
    /// Popup label driven by MostrarMensajePopup; RutinaAnimacionPopup plays its tweens in groups
    /// 0, 1 and 2.
    /// </summary>
    public GameObject LabelMensaje;
    public GameObject ContenedorNarracion;

    public GameObject LabelOpcion1;
    public GameObject LabelOpcion2;

    public GameObject FlechaIzquierda;
    public GameObject FlechaDerecha;

    public GameObject LabelJugador;
    public GameObject LabelOponente;

    public GameObject FotoJugador;
    public GameObject FotoOponente;

    public GameObject BotonOpcion1;
    public GameObject BotonOpcion2;

    public GameObject IconoOpcion1;
    public GameObject IconoOpcion2;

    /// <summary>
    /// BlackFaderBack is the fader behind the interface that most transitions go through FadeIn and
    /// FadeOut; WhiteFaderFront is used only for the white flash of a goal.
    /// </summary>
    public GameObject BlackFaderBack;
    public GameObject WhiteFaderFront;

    /// <summary>
    /// ContenedorSuperior and ContenedorInferior hold the top bar and the option buttons;
    /// ContenedorExito and ContenedorGol hold the narration and goal banners, whose tween times
    /// decide most waits in the routines.
    /// </summary>
    public GameObject ContenedorSuperior;
    public GameObject ContenedorInferior;
    public GameObject ContenedorExito;
    public GameObject ContenedorGol;
    public GameObject ContenedorReloj;

    /// <summary>
    /// Glow overlays faded in and out around the scoreboard update after a goal; only the scoring
    /// side's glow is left active.
    /// </summary>
    public GameObject BrilloGolJugador;
    public GameObject BrilloGolOponente;

    public GameObject EscudoJugador;
    public GameObject EscudoOponente;

    public GameObject VentanaCompra;

    /// <summary>
    /// Penalty panel shown only during the shootout; each ContenedorPenalti holds one indicator per
    /// regular kick plus a single MuerteSubita indicator reused for every sudden-death round.
    /// </summary>
    public GameObject ContenedorPenaltis;
    public ContenedorPenalti PenaltisJugador;
    public ContenedorPenalti PenaltisOponente;


    /// <summary>
    /// Minimum seconds an ordinary line stays on screen; RutinaSiguienteEvento divides it by
    /// FactorAnimacionGlobal, so 3.5 becomes about 2.63 seconds. SegundosEscenaInicial is used
    /// instead for the first and the last line.
    /// </summary>
    public float SegundosEscena = 3.5f;
    public float SegundosEscenaInicial = 5.0f;
    /// <summary>
    /// Vertical offset added to every tween in TweensModificadosAltura when the match has no
    /// precision bar (precision 0); a player's penalty kick removes it and adds it back.
    /// </summary>
    public float ModAlturaTweens = -30f;
    public float RetardoInicialInterfaz = 2.0f;
    public float RetardoFinalInterfaz = 2.0f;
    /// <summary>
    /// Wait after the result scene loads before its positive or negative message is shown.
    /// </summary>
    public float RetardoMensajeJugada = 2.5f;
    public float RetardoMensajeFinal = 2.0f;
    public float DuracionMensajeExito = 1.0f;
    public float IntervaloJugadas = 0.2f;
    public float IntervaloNarracion = 0.2f;
    public float TiempoFadeInicial = 0.5f;
    /// <summary>
    /// Bounds of the random pause between ambient sounds in RutinaSonidosAleatorios, passed as
    /// RandomSonidoMin then RandomSonidoMax.
    /// </summary>
    public float RandomSonidoMax = 10.0f;
    public float RandomSonidoMin = 20.0f;
    /// <summary>
    /// Seconds the player has to pick an option or a penalty side; it also sets the denominator of
    /// the average response value sent by EnviarDatosPartido.
    /// </summary>
    public float TiempoRespuestaEvento = 5.0f;
    /// <summary>
    /// Overwritten in BeginState with the config's base scoring percentage;
    /// ComprobarProbabilidadGol adds it again on top of each side's running percentage.
    /// </summary>
    public float ProbabilidadGolBase = 25.0f;
    public float TiempoMensajeFijo = 5f;
    public float TiempoMensajeInicial = 3f;
    /// <summary>
    /// FlashGolAtaque is the fade-in time of the white goal flash, FlashGolSostenido the hold and
    /// FlashGolDecay the fade-out, used in that order by each goal routine.
    /// </summary>
    public float FlashGolAtaque = 0.1f;
    public float FlashGolDecay = 0.25f;
    public float FlashGolSostenido = 0.2f;
    /// <summary>
    /// Pause after the goal banner appears before the top bar slides back in.
    /// </summary>
    public float RetardoGolMarcador = 1.0f;
    public float TiempoFadeBrillo = 0.25f;
    /// <summary>
    /// Seconds a tutorial panel shows its spinner before the continue button appears.
    /// </summary>
    public float TimeoutTutorial = 3.0f;

    /// <summary>
    /// TweensModificadosAltura are the tweens shifted by ModAlturaTweens; MarcadorPrecision is the
    /// moving marker whose x position GetPrecision turns into a percentage.
    /// </summary>
    public TweenPosition[] TweensModificadosAltura;
    public TweenPosition MarcadorPrecision;

    public UIPanel PanelTutorial;
    public UILabel TextoTutorial;
    public UIAssetBundleTexture TexturaTutorial;
    public GameObject BotonTutorial;
    public GameObject SpinnerTutorial;
    /// <summary>
    /// Speed factor passed to the scene loads and divisor of the minimum line times and of the
    /// penalty flight wait: with 1.33 the 2.8 second wait becomes about 2.1 seconds.
    /// </summary>
    public float FactorAnimacionGlobal = 1.33f;

    /// <summary>
    /// TemporizadorEvento shows the seconds spent on the current decision; TemporizadorPartido
    /// shows the match minute counted by ContadorRelojPartido.
    /// </summary>
    public UILabel TemporizadorEvento;
    public UILabel TemporizadorPartido;

    public UILabel  LabelGolesJugador;
    public UILabel  LabelGolesOponente;

    public ContenedorDestellos DestellosIzquierda;
    public ContenedorDestellos DestellosDerecha;

    /// <summary>
    /// Panel of the last-chance header offer, with its countdown label, radial fill, shield cost
    /// and button label.
    /// </summary>
    public UIBalonALaOlla BalonALaOlla;

    public Texture2D IconoPenaltyIzquierda;
    public Texture2D IconoPenaltyDerecha;

    /// <summary>
    /// LabelDebug starts with whatever state the scene gives it and is toggled with F10 in Update.
    /// </summary>
    public bool ActivarDebug = false;
    public UILabel LabelDebug;

    /// <summary>
    /// Labels under each option button where RutinaNumeros shows the scoring breakdown of the
    /// chosen action.
    /// </summary>
    public UILabel LabelNumerosOpcion1;
    public UILabel LabelNumerosOpcion2;

    /// <summary>
    /// ColorVictoria and ColorDerrota tint result and goal messages; ColorEmpate marks the decision
    /// timer once a choice is made.
    /// </summary>
    public Color ColorVictoria;
    public Color ColorDerrota;
    public Color ColorEmpate;

    public AudioClip SonidoAplausos;
    public AudioClip SonidoGol;
    public AudioClip SonidoPitoInicial;
    public AudioClip SonidoPitoFinal;
    public AudioClip SonidoTicTac;
    public AudioClip SonidoWoosh;
    public AudioClip SonidoBotonJugar;
    public AudioClip[] SonidosRandom;


    /// <summary>
    /// Set by either network callback whether or not the request succeeded; FinalPartido polls it
    /// before leaving the scene.
    /// </summary>
    bool _partidoFinalizado                             = false;
    /// <summary>
    /// Set when a choice is made for the player by Escape or by timeout; ComprobarGanadorAccion
    /// then counts the action as lost with zero scores, and SeleccionaOpcion clears it afterwards.
    /// </summary>
    bool _autoFail                                      = false;
    /// <summary>
    /// True once the shop has been opened during this state; it makes an accepted last-chance
    /// header always succeed.
    /// </summary>
    bool _seMostroTienda                                = false;
    /// <summary>
    /// Scoring breakdown of the last action, written by ComprobarGanadorAccion and shown by
    /// RutinaNumeros.
    /// </summary>
    int _puntuacionBase                                 = 0;
    int _puntuacionPrecision                            = 0;
    int _puntuacionBonusTiempo                          = 0;
    int _puntuacionRival                                = 0;
    /// <summary>
    /// Anchor for the result scene, taken from the action line's zona, which is counted from 1.
    /// </summary>
    RetosPlayer.AnclasJugada _anclaPrejugada            = RetosPlayer.AnclasJugada.NONE;
    Retos.StatusGetPartido _partido                     = null;
    /// <summary>
    /// Remaining decision time, counted down in Update while an action or a penalty waits; zero
    /// means no countdown is running.
    /// </summary>
    float _segundosEvento                               = 0.0f;
    /// <summary>
    /// False until Update has found the match data and started the first line.
    /// </summary>
    bool _eventosProcesados                             = false;
    /// <summary>
    /// Stops Escape from choosing twice on the same action; ReproducirEventoActual clears it at
    /// every line.
    /// </summary>
    bool _opcionEscogida                                = false;
    int _numeroEvento                                   = 0;
    /// <summary>
    /// _accionesTotales is the number of ACCION lines in the match; _accionesRestantes starts equal
    /// and drops by one per resolved action.
    /// </summary>
    int _accionesTotales                                = 0;
    int _accionesRestantes                              = 0;
    int _totalEventos                                   = 0;
    int _eventosGanados                                 = 0;
    int _eventosPerdidos                                = 0;
    /// <summary>
    /// Regular-time score; _golesAFavor also grows with a successful last-chance header.
    /// </summary>
    int _golesAFavor                                    = 0;
    int _golesEnContra                                  = 0;
    /// <summary>
    /// Shootout tallies: goals scored and kicks taken by each side, the inputs of
    /// ComprobarTandaPenaltis.
    /// </summary>
    int _penaltisAFavor                                 = 0;
    int _penaltisLanzadosFavor                          = 0;
    int _penaltisEnContra                               = 0;
    int _penaltisLanzadosContra                         = 0;
    /// <summary>
    /// _respuestaAcumulada sums the seconds taken per action; _puntosAcumulados sums the score
    /// differences, negative ones included.
    /// </summary>
    float _respuestaAcumulada                           = 0.0f;
    float _puntosAcumulados                             = 0.0f;
    /// <summary>
    /// Outcome of the last action: won or lost, and whether a goal came of it; GOL lines are only
    /// played when _ultimoGol is true.
    /// </summary>
    bool _ultimoGanado                                  = false;
    bool _ultimoGol                                     = false;
    /// <summary>
    /// The last won action scored with a play whose gol flag is 1; the goal is then shown right
    /// after the result, and SiguienteEvento skips the GOL line that follows.
    /// </summary>
    bool _golPropio                                     = false;
    /// <summary>
    /// True while ContadorRelojPartido is counting; the final line waits for it before hiding the
    /// interface.
    /// </summary>
    bool _cuentaMinutos                                 = false;
    /// <summary>
    /// Gate for the option buttons: opened once the options are on screen and closed by the first
    /// press, so later presses do nothing until new options appear.
    /// </summary>
    bool _desbloquearBotones                            = false;
    EstadoPenalti _estadoPenalti                        = EstadoPenalti.INVALIDO;
    /// <summary>
    /// Precision captured when the player picks a penalty side; _jugadorLanzoPenalti records that
    /// the player has taken a regular-time kick.
    /// </summary>
    float _precisionPenalti                             = 0f;
    bool _jugadorLanzoPenalti                           = false;
    bool _tutorialSkip                                  = false;
    /// <summary>
    /// Each side's running goal chance in percent; both start at the config base and grow after
    /// every action that side wins or loses.
    /// </summary>
    float _porcentajeGolJugador                         = 0.0f;
    float _porcentajeGolOponente                        = 0.0f;
    /// <summary>
    /// Seconds ContadorRelojPartido may spend stepping from the previous minute to the current one.
    /// </summary>
    float _tiempoReloj                                  = 0.0f;
    /// <summary>
    /// _balonALaOllaSeleccionado ends the header countdown; _compraActiva freezes it while the shop
    /// is open.
    /// </summary>
    bool _balonALaOllaSeleccionado                      = false;
    bool _compraActiva                                  = false;
    Character _characterJugador                         = null;
    Character _characterOponente                        = null;
    /// <summary>
    /// Plays from the config keyed by idjugada; the indexer lookups elsewhere throw
    /// KeyNotFoundException for an id that is not in the config.
    /// </summary>
    Dictionary<int, Config.Jugada> _jugadas             = null;
    Config.Jugada _ultimaJugada                         = null;
    /// <summary>
    /// True when the action line's accion is 0 or missing; it flips the side the pre-play and
    /// result scenes are played for.
    /// </summary>
    bool _ultimaAtaque                                  = false;
    RetosPlayer _retosPlayer                            = null;
    Retos.LineaPartido _lineaPartidoActual              = null;
    bool _fadePopup                                     = false;
    /// <summary>
    /// Match minutes of the current and previous non-tutorial lines, the range ContadorRelojPartido
    /// counts through.
    /// </summary>
    int _minutoActual                                   = 0;
    int _minutoAnterior                                 = 0;


    /// <summary>
    /// Penalty input state: INVALIDO outside a player kick, LISTO while waiting for a side,
    /// IZQUIERDA or DERECHA once chosen. LISTO also routes both option buttons and Update's
    /// countdown to the penalty handlers.
    /// </summary>
    private enum EstadoPenalti
    {
        INVALIDO,
        LISTO,
        IZQUIERDA,
        DERECHA
    }

    // Use this for initialization
    public override void Start ()
    {
                // Resets counters before any line plays; _minutoAnterior starts at 1 so the first
                // clock count begins at minute 1.
                base.Start ();

                _numeroEvento = 0;
                _eventosProcesados = false;

                _eventosGanados = 0;
                _eventosPerdidos = 0;
                _golesAFavor = 0;
                _golesEnContra = 0;
                _ultimoGanado = false;
                _accionesRestantes = 0;
                _respuestaAcumulada = 0.0f;
                _puntosAcumulados = 0.0f;
                _porcentajeGolJugador = 0.0f;
                _porcentajeGolOponente = 0.0f;
                _tiempoReloj = 0.0f;
                _minutoAnterior = 1;

                // Started by name and never stopped here, so ambient sounds keep playing for the
                // life of this component.
                StartCoroutine("RutinaSonidosAleatorios");
    }

    /// <summary>
    /// Shared by the Escape key and Update's timeout. With an action still waiting for a choice, or
    /// a penalty waiting for a side, it picks option 1 or 2 with equal chance and marks the pick as
    /// automatic; on any other line it skips to the next one. Before the first line starts it does
    /// nothing.
    /// </summary>
    void SeleccionaOpcionRandomOrNext()
    {
        Retos.LineaPartido linea = GetLineaActual();
        if (linea!=null)
        {
            if ((linea.tipo==Retos.TipoLinea.ACCION && !_opcionEscogida) || _estadoPenalti==EstadoPenalti.LISTO)
            {
                // Random.Range with int arguments excludes the upper bound, so this yields 0 or 1.
                if (UnityEngine.Random.Range(0, 2)!=0)
                {
                    _autoFail = true;
                    SeleccionarOpcion1();
                }    
                else
                {
                    _autoFail = true;
                    SeleccionarOpcion2();
                }

            }
            else
            {
                // ReproducirEventoActual stops the running line coroutine by name before starting
                // the next, so the skipped line stops playing.
                SiguienteEvento();
            }
        }
    }

    // Update is called once per frame
    public override void Update ()
    {
                base.Update();

                // Escape makes the choice for the player or skips the current line.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    SeleccionaOpcionRandomOrNext();
                }

                if (Input.GetKeyDown(KeyCode.F10) && LabelDebug!=null)
                {
                    NGUITools.SetActive(LabelDebug.gameObject, !LabelDebug.gameObject.activeInHierarchy);
                }

                if (!_eventosProcesados)
                {
                    if (Retos.PartidoJugado!=null)
                    {
                        _partido = Retos.PartidoJugado;
                        // Applied once, on the frame the data arrives, because it changes the
                        // tweens in place and a second call would shift them twice.
                        ModificarAlturaTweens();

                        _totalEventos = _partido.partido.Length;
                        foreach (Retos.LineaPartido linea in _partido.partido)
                        {
                            if (linea.tipo==Retos.TipoLinea.ACCION)
                            {
                                ++_accionesRestantes;
                            }
                        }
                        _accionesTotales = _accionesRestantes;
                        _eventosProcesados = true;
                        _numeroEvento = 0;
                        ReproducirEventoActual();
                    }
                }
                else
                {
                    // Read as (current line is ACCION) or (penalty waiting), so the countdown also
                    // runs during a player's kick, which happens inside the final FIJA line.
                    if (_lineaPartidoActual != null && _lineaPartidoActual.tipo == Retos.TipoLinea.ACCION || _estadoPenalti == EstadoPenalti.LISTO)
                    {
                        // The value stays at zero until RutinaEventoAccion or the penalty routine
                        // sets it, and SeleccionaOpcion sets it back to zero, which stops the
                        // count after a choice.
                        if (_segundosEvento > 0.0f)
                        {
                            int int_antes = Mathf.FloorToInt(_segundosEvento);
                            _segundosEvento -= Time.deltaTime;
                            int int_despues = Mathf.FloorToInt(_segundosEvento);
                            bool sonido = false;
                            // A tick plays each time a whole second is crossed: 3.02 to 2.98
                            // floors 3 to 2 and ticks, 2.98 to 2.95 does not.
                            if (int_antes>int_despues)
                            {
                                NGUITools.PlaySound(SonidoTicTac);
                                sonido = true;
                            }
                            ActualizarTemporizadorEvento(sonido);

                            // When time runs out the value is clamped at zero and an option is
                            // chosen for the player.
                            if (_segundosEvento <= 0.0f)
                            {
                                _segundosEvento = 0.0f;
                                SeleccionaOpcionRandomOrNext();
                            }
                        }
                    }
                }
    }

    /// <summary>
    /// Shifts from and to of each listed tween by ModAlturaTweens when the match has no precision
    /// bar; with the default -30 a tween from y 100 to 40 becomes 70 to 10. Each call adds the
    /// offset again.
    /// </summary>
    public void ModificarAlturaTweens()
    {
                if (_partido.precision == 0)
                {
                    foreach (TweenPosition tween in TweensModificadosAltura)
                    {
                        tween.from.y += ModAlturaTweens;
                        tween.to.y += ModAlturaTweens;
                    }
                }
    }

    /// <summary>
    /// Prepares the screen each time the state begins: finds both characters and the RetosPlayer
    /// child, stops idle animations, hides banners, buttons, tutorial and penalties, starts a fresh
    /// goal history and resets both goal chances to the config's base percentage.
    /// </summary>
    public override void BeginState()
    {
                base.BeginState();

                _seMostroTienda = false;

                _characterJugador = PersoJugador.GetComponentInChildren<Character>();
                _characterOponente = PersoOponente.GetComponentInChildren<Character>();

                _retosPlayer = GetComponentInChildren<RetosPlayer>();

                _characterJugador.StopIdle();
                _characterOponente.StopIdle();

                // Built only on the first BeginState; later states reuse the same table.
                if (_jugadas == null)
                {
                    _jugadas = new Dictionary<int, Config.Jugada>();
                    foreach (Config.Jugada jugada in Config.ConfigActual.config.jugadas)
                    {
                        // Repeated idjugada values keep the last entry of the config list.
                        _jugadas[jugada.idjugada] = jugada;
                    }
                }

                OcultarTutorial();
                ActivarInterfazBotones(false);
                OcultarExito(false);
                OcultarGol(false);

                // An empty text hides the popup without starting its animation.
                MostrarMensajePopup(string.Empty, 0.0f);

                NGUITools.SetActive(WhiteFaderFront, false);

                // A new history per match; the goal routines add each player and rival goal to it.
                Retos.HistorialGolesActual = new Retos.HistoriaGoles();

                NGUITools.SetActive(ContenedorPenaltis, false);
                _estadoPenalti = EstadoPenalti.INVALIDO;

                ProbabilidadGolBase = Config.ConfigActual.config.partido.porcentajebasemarcargol ;
                _porcentajeGolJugador = ProbabilidadGolBase;
                _porcentajeGolOponente = ProbabilidadGolBase;
    }

    /// <summary>
    /// Pulses the clock container's tweens in both directions while the fixed text of an action
    /// shows; turning them off sets the match timer's alpha back to 255 so it is not left at the
    /// value the stopped tween reached.
    /// </summary>
    void ActivarPulsosReloj(bool activ)
    {
                if(activ)
                {
                    int rec = 3; // 1 es hacia dentro, 2 es hacia fuera, 3 es ambas

                    UtilidadesNGUI.PlayAllTweens(ContenedorReloj, true, true, rec);
                }
                else
                {
                    UtilidadesNGUI.StopAllTweens(ContenedorReloj, true, 3);
                    TemporizadorPartido.alpha=255;
                }
    }

    /// <summary>
    /// Switches the top and bottom containers together and always turns off both skill flashes, so
    /// no flash from the previous choice stays visible.
    /// </summary>
    void ActivarInterfazBotones(bool activ)
    {
                NGUITools.SetActive(ContenedorSuperior, activ);
                NGUITools.SetActive(ContenedorInferior, activ);
                DestellosDerecha.Desactivar();
                DestellosIzquierda.Desactivar();
    }

    void ActivarInterfazSuperior(bool activ)
    {
                NGUITools.SetActive(ContenedorSuperior, activ);
    }

    /// <summary>
    /// Plays the top bar's tweens forward or back and returns their duration for the caller to wait
    /// on.
    /// </summary>
    float AnimarInterfazSuperior(bool dir, bool reset)
    {
                int rec = 2;
                return UtilidadesNGUI.PlayAllTweens(ContenedorSuperior, dir, reset, rec);
    }

    void ActivarInterfazInferior(bool activ)
    {
                NGUITools.SetActive(ContenedorInferior, activ);
                DestellosDerecha.Desactivar();
                DestellosIzquierda.Desactivar();
    }

    /// <summary>
    /// Plays the top and bottom containers out together; the bottom container's duration is
    /// returned as the wait.
    /// </summary>
    float OcultarInterfazBotones()
    {
                int rec = 2;

                UtilidadesNGUI.PlayAllTweens(ContenedorSuperior, false, false, rec);
                return UtilidadesNGUI.PlayAllTweens(ContenedorInferior, false, false, rec);
    }

    /// <summary>
    /// Slides the option buttons in or out and returns the tween time.
    /// </summary>
    float AnimarBotonesInferiores(bool direccion)
    {
                int rec=2; // 1 es hacia dentro, 2 es hacia fuera, 3 es ambas
                return UtilidadesNGUI.PlayAllTweens(ContenedorInferior, direccion, false, rec);
    }


    /// <summary>
    /// Activates the narration banner, sets its first child label's text and color, optionally
    /// replays tween group 1 from the start as a flash, and returns the length of the forward
    /// tweens so callers can yield exactly that long.
    /// </summary>
    float MostrarExito(string cadena, Color color, bool flash)
    {
                NGUITools.SetActive(ContenedorExito, true);

                UILabel label_exito = ContenedorExito.GetComponentInChildren<UILabel>();
                if (label_exito != null)
                {
                    label_exito.text = cadena;
                    label_exito.color = color;
                }

                if (flash)
                {
                    int rec = 1; // 1 es hacia dentro, 2 es hacia fuera, 3 es ambas
                    UtilidadesNGUI.PlayAllTweens(ContenedorExito, true, true, rec);
                }

                return UtilidadesNGUI.PlayAllTweens(ContenedorExito, true, false);
    }

    /// <summary>
    /// Colors every label in the goal banner; each label except LabelJugadorMinutoGol gets the
    /// message text. Returns the forward tween time like MostrarExito.
    /// </summary>
    float MostrarGol(string cadena, Color color, bool flash, int minuto, string jugador)
    {
                NGUITools.SetActive(ContenedorGol, true);

                UILabel[] labels = ContenedorGol.GetComponentsInChildren<UILabel>();
                foreach (UILabel label in labels)
                {
                    label.color = color;

                    switch (label.name)
                    {
                        default:
                            label.text = cadena;
                            break;
                        case "LabelJugadorMinutoGol":
                            break;
                    }
                }

                if (flash)
                {
                    int rec = 1; // 1 es hacia dentro, 2 es hacia fuera, 3 es ambas
                    UtilidadesNGUI.PlayAllTweens(ContenedorGol, true, true, rec);
                }

                return UtilidadesNGUI.PlayAllTweens(ContenedorGol, true, false);
    }

    /// <summary>
    /// With anim it plays the banner out and returns the time to wait; without it the banner is
    /// switched off at once and 0 is returned. Callers often do both in turn: animate, wait, then
    /// force it off.
    /// </summary>
    float OcultarExito(bool anim)
    {
                if (anim)
                {
                    return UtilidadesNGUI.PlayAllTweens(ContenedorExito, false, false);
                }
                else
                {
                    NGUITools.SetActive(ContenedorExito, false);
                    return 0.0f;
                }
    }

    float OcultarGol(bool anim)
    {
                if (anim)
                {
                    return UtilidadesNGUI.PlayAllTweens(ContenedorGol, false, false);
                }
                else 
                {
                    NGUITools.SetActive(ContenedorGol, false);
                    return 0.0f;
                }
    }

    /// <summary>
    /// Fades the black back fader from its present alpha to 0 in 0.3 s and switches it off at the
    /// end, revealing the scene.
    /// </summary>
    float FadeIn()
    {
                return FadeFromCurrent(BlackFaderBack, true, 0.0f, 0.3f, true);
    }

    /// <summary>
    /// Fades the black fader to opaque in 0.3 s and leaves it active, hiding the scene before a new
    /// one loads.
    /// </summary>
    float FadeOut()
    {
                return FadeFromCurrent(BlackFaderBack, true, 1.0f, 0.3f, false);
    }

    /// <summary>
    /// Called by name as the TweenAlpha finish callback set in Fade; it switches off the object of
    /// the component it receives.
    /// </summary>
    void DesactivarObjeto(Component comp)
    {
                NGUITools.SetActive(comp.gameObject, false);
    }

    /// <summary>
    /// Starts the fade from the widget's present alpha instead of a fixed value, so a fade begun
    /// before the previous one ended does not jump.
    /// </summary>
    float FadeFromCurrent(GameObject Fader, bool reset, float to, float time, bool deactivate)
    {
                NGUITools.SetActive(Fader, true);

                UIWidget widget_actual = Fader.GetComponentInChildren<UIWidget>();
                float from = widget_actual.alpha;

                return Fade(Fader, reset, from, to, time, deactivate);
    }

    /// <summary>
    /// Configures the fader's TweenAlpha from, to and duration and plays it, returning the tween
    /// time; without a TweenAlpha only the play call happens.
    /// </summary>
    float Fade(GameObject Fader, bool reset, float from, float to, float time, bool deactivate)
    {
                NGUITools.SetActive(Fader, true);

                // With reset the widget is set to the start alpha right away.
                if (reset)
                {
                    UIWidget widget = Fader.GetComponentInChildren<UIWidget>();
                    widget.alpha = from; 
                }

                TweenAlpha tween_alpha = Fader.GetComponent<TweenAlpha>();
                if (tween_alpha != null)
                {
                    tween_alpha.from = from;
                    tween_alpha.to = to;
                    tween_alpha.duration = time;

                    // Fades that end at 0.1 or less are handled like deactivating ones and switch
                    // the object off when the tween ends; otherwise the callback is cleared so one
                    // left by an earlier fade-out cannot hide a fader that should stay visible.
                    if (deactivate || to <= 0.1f)
                    {
                        tween_alpha.eventReceiver = base.gameObject;
                        tween_alpha.callWhenFinished = "DesactivarObjeto";
                    }
                    else
                    {
                        tween_alpha.eventReceiver = null;
                        tween_alpha.callWhenFinished = string.Empty;
                    }
                }
                
                return UtilidadesNGUI.PlayAllTweensNoRec(Fader, true, reset);
    }

    Retos.LineaPartido GetLineaActual()
    {
                return _lineaPartidoActual;
    }

    #region Rutinas

    /// <summary>
    /// Last-chance header offered by RutinaEventoFinal when the player is level or one goal down.
    /// It shows a countdown panel; the player accepts through OnBalonALaOlla, which needs enough
    /// shields or else opens the shop. An accepted attempt plays a header scene, a success adds a
    /// goal, and a random final scene loads in every case.
    /// </summary>
    IEnumerator RutinaBalonALaOlla()
    {
                // Espera que el objeto empiece a animar
                NGUITools.SetActive(BalonALaOlla.gameObject, true);

                _balonALaOllaSeleccionado = false;

                // Registramos el evento
                {
                    // Event name for this offer: the challenge type, plus the division level for
                    // league matches.
                    string feat = string.Format("BalonOlla:{0}", Retos.TipoRetoActual);
                    if(Retos.TipoRetoActual == Retos.TipoReto.LIGA)
                        feat += ":" + Config.Cuenta.equipoactual.niveldivision;

                    GA.API.Design.NewEvent(feat);
                }

                // Countdown state: restantes in seconds, restantes_total for the radial fill
                // ratio, restantes_int for the number on screen.
                float restantes = (float)_partido.segundosolla;
                float restantes_total = (float)_partido.segundosolla;
                int restantes_int = _partido.segundosolla;
                Vector3 punch_amount = new Vector3(50.0f, 50.0f, 0.0f);
                float punch_time = 0.5f;

                // Configuramos los botones
                ActualizarBotonOlla();

                // The shield cost is shown only when there is one; with cost 0 the count and the
                // shield icon are hidden.
                if (_partido.escudosolla > 0)
                {
                    BalonALaOlla.LabelCantidad.text = _partido.escudosolla.ToString();
                    BalonALaOlla.TextureEscudos.enabled = true;
                }
                else
                {
                    BalonALaOlla.LabelCantidad.enabled = false;
                    BalonALaOlla.TextureEscudos.enabled = false;
                }

                BalonALaOlla.LabelSegundos.text = restantes_int.ToString();

                // Waits for the panel's show tweens before the countdown starts.
                yield return new WaitForSeconds(UtilidadesNGUI.PlayAllTweens(BalonALaOlla.gameObject, true, true));
                NGUITools.PlaySound(SonidoWoosh, 0.5f);

                // Animamos el contador
                iTween.PunchScale(BalonALaOlla.LabelSegundos.gameObject, punch_amount, punch_time);
                NGUITools.PlaySound(SonidoTicTac);

                // Ends on timeout or acceptance. The number shown is the ceiling of the time left,
                // so with 5 seconds it reads 5 until 4.0 is reached and then changes to 4 with a
                // punch and a tick, while the fill goes from 1 down to 0.
                while (restantes >= 0.0f && !_balonALaOllaSeleccionado)
                {
                    BalonALaOlla.SpriteRadial.fillAmount = (restantes / restantes_total);
                    int res = Mathf.CeilToInt(restantes);
                    if (res != restantes_int)
                    {
                        restantes_int = res;
                        BalonALaOlla.LabelSegundos.text = restantes_int.ToString();
                        iTween.PunchScale(BalonALaOlla.LabelSegundos.gameObject, punch_amount, punch_time);
                        NGUITools.PlaySound(SonidoTicTac);
                    }

                    yield return new WaitForEndOfFrame();

                    // Time stands still while the shop window is open.
                    if (!_compraActiva)
                        restantes -= Time.deltaTime;
                }

                // The panel plays out and is switched off whether the offer was accepted or not.
                float t = UtilidadesNGUI.PlayAllTweens(BalonALaOlla.gameObject, false, false);
                yield return new WaitForSeconds(t);
                NGUITools.SetActive(BalonALaOlla.gameObject, false);

                // En caso de querer hacer un lanzamiento ....
                if (_balonALaOllaSeleccionado)
                {
                    // Ocultar interfaz
                    AnimarInterfazSuperior(false, false);

                    // Tirada para ver si la olla es acertada ...
                    float tirada = UnityEngine.Random.Range(0, 100);

                    // Si ha comprado escudos lo damos por bueno !
                    bool olla_acertada = tirada <= _partido.probabilidadolla || _seMostroTienda || !(_partido.escudosolla > 0);

                    // Gastando escudos ???
                    if(_partido.escudosolla > 0)
                        GA.API.Design.NewEvent ("EscudosGastados:BalonOlla:" + Retos.TipoRetoActual, (float)_partido.escudosolla);

                    
                    // Fade Out
                    yield return new WaitForSeconds(FadeOut());

                    // cargamos escena de olla acertada o fallida
                    _retosPlayer.LoadEscena("jugada", olla_acertada? "cabezazo" : "malcabezazo", RetosPlayer.AnclasJugada.VISIT, false, false, FactorAnimacionGlobal, false);
                    
                    // Fade In
                    yield return new WaitForSeconds(FadeIn());

                    yield return new WaitForSeconds(2.3f); // NOTA: Esto es un poco feo. La anim. clip_max_naranjito depende de este valor !!

                    // Mensaje + gol
                    if (olla_acertada)
                    {
                        // Registramos el evento
                        {
                            // Separate event names record a scored or missed header, with the same
                            // suffixes as the offer.
                            string feat = string.Format("BalonOllaGanado:{0}", Retos.TipoRetoActual);
                            if(Retos.TipoRetoActual == Retos.TipoReto.LIGA)
                                feat += ":" + Config.Cuenta.equipoactual.niveldivision;

                            GA.API.Design.NewEvent (feat);
                        }

                        // The goal is counted before the celebration so ActualizarMarcadorGol
                        // inside it shows the new score.
                        _golesAFavor += 1;
                        // Nested routines are pumped inline with MoveNext instead of
                        // StartCoroutine, so they run inside this coroutine and stop with it; the
                        // first Current is null before MoveNext, which only costs a frame.
                        IEnumerator rutina_gol = RutinaEventoGolOlla();
                        if (rutina_gol != null)
                        {
                            yield return rutina_gol.Current;
                            while (rutina_gol.MoveNext())
                            {
                                yield return rutina_gol.Current;
                            }
                        }

                    }
                    else
                    {
                        // Registramos el evento
                        {
                            string feat = string.Format("BalonOllaPerdido:{0}", Retos.TipoRetoActual);
                            if(Retos.TipoRetoActual == Retos.TipoReto.LIGA)
                                feat += ":" + Config.Cuenta.equipoactual.niveldivision;

                            GA.API.Design.NewEvent (feat);
                        }

                        // A missed header shows the fail text, holds for IntervaloNarracion and
                        // plays the banner out.
                        yield return new WaitForSeconds(MostrarExito(I18N.GetString("fallo_olla"), Color.white, false));
                        yield return new WaitForSeconds(IntervaloNarracion);
                        yield return new WaitForSeconds(OcultarExito(true));
                        OcultarExito(false);
                    }

                }

                // Cargamos evento final en la jugada

                // Fade Out
                yield return new WaitForSeconds(FadeOut());
                
                // cargamos escena final
                _retosPlayer.LoadEscenaRandom("final", RetosPlayer.AnclasJugada.CENTRO);

                // Fade In
                yield return new WaitForSeconds(FadeIn());

                // Control returns to RutinaEventoFinal, which goes on to penalties or to sending
                // the result.
                yield return null;

    }

    /// <summary>
    /// Shootout run when a cup match ends level. Kicks alternate, player on even numbers and rival
    /// on odd, five each; the player takes the kicks ComprobarLanzamientoPropio hands over and the
    /// rest are decided from skills by ComprobarMarcaPenalti. A level score after ten kicks adds
    /// rounds of two kicks until a round ends unequal.
    /// </summary>
    IEnumerator RutinaPenaltis()
    {
                // Skins are saved here and set back when the shootout ends;
                // RutinaLanzamientoPenaltis also puts the player's back after each of the player's
                // kicks.
                Character.SkinOptions skin_jugador = _characterJugador.GetSkinOptions();
                Character.SkinOptions skin_oponente = _characterOponente.GetSkinOptions();

                // Rival skills start empty and are filled, with the equipment increments, only
                // when rival details exist.
                Jugador_Habilidades habilidades_jugador = DatosJugador.Jugador.GetHabilidadesConEquipoActual();
                Jugador_Habilidades habilidades_rival = new Jugador_Habilidades();

                if (Retos.DetallesRival != null)
                {
                    habilidades_rival = new Jugador_Habilidades(Retos.DetallesRival.habilidades);

                    if (Retos.DetallesRival.equipacion != null)
                        Retos.DetallesRival.equipacion.AplicarIncrementos(ref habilidades_rival, Retos.DetallesRival.bonusequipo);
                }

                // Ocultar interfaz
                AnimarInterfazSuperior(true, false);

                NGUITools.SetActive(ContenedorPenaltis, true);
                NGUITools.SetActive(ContenedorReloj, false);

                // Narracion penalti, en X segundos !
                string texto = I18N.GetString("retos_penaltis").ToUpper();

                // Whistle at a fifth of the sound volume.
                NGUITools.PlaySound(SonidoPitoFinal, NGUITools.soundVolume * 0.2f);

                yield return new WaitForSeconds(MostrarExito(texto, Color.white, false));
                yield return new WaitForSeconds(IntervaloNarracion * 2.0f);
                yield return new WaitForSeconds(OcultarExito(true));

                // FadeOut is not awaited; the first kick's wait runs while the screen darkens.
                FadeOut();

                // total_penaltis grows by 2 for each sudden-death round, so the loop bound moves
                // while the loop runs.
                int total_penaltis = 10;
                int numero_penalti = 0;
                while (numero_penalti < total_penaltis)
                {
                    // Kicks 10 and up are sudden death.
                    bool muerte_subita = numero_penalti >= 10;

                    yield return new WaitForSeconds(IntervaloNarracion);

                    bool penalti_propio = (numero_penalti%2)==0;                        // Cada 2 penaltis marcados es del rival O del jugador
                    int indice_local_penalti = numero_penalti/2;                        // Para saber que penalti es local en si ...
                    // Example: kick 7 is the rival's (odd) fourth kick, local index 3, shown in
                    // PenaltisOponente.Penaltis[3].
                    ContenedorPenalti contenedor = penalti_propio?PenaltisJugador:PenaltisOponente;

                    // Jugador ? falla ?
                    bool lanzo_penalti = ComprobarLanzamientoPropio(penalti_propio, indice_local_penalti, muerte_subita);
                    // When the player takes the kick, the shot routine counts a goal and marks the
                    // indicator itself; otherwise the kick is simulated below.
                    if (lanzo_penalti)
                    {
                        IEnumerator rutina_lanzamiento = RutinaLanzamientoPenaltis(indice_local_penalti, skin_jugador, muerte_subita);
                        if (rutina_lanzamiento != null)
                        {
                            yield return rutina_lanzamiento.Current;
                            while (rutina_lanzamiento.MoveNext())
                            {
                                yield return rutina_lanzamiento.Current;
                            }
                        }
                    }
                    else
                    {
                        // Simulated kick: the indicator, the narration key and the goal tally are
                        // updated from the skill comparison.
                        bool marca = ComprobarMarcaPenalti(penalti_propio, indice_local_penalti, habilidades_jugador, habilidades_rival, muerte_subita);
                        string id_texto;

                        if (marca)
                        {
                            if(!muerte_subita)
                                contenedor.Penaltis[indice_local_penalti].Ganar();
                            else
                                contenedor.MuerteSubita.Ganar();

                            id_texto = penalti_propio ? "retos_penalti_jugador_marca" : "retos_penalti_oponente_marca";

                            if (penalti_propio)
                            {
                                NGUITools.PlaySound(SonidoAplausos);
                                // Only scored kicks raise the goal tallies; the taken-kick counts
                                // follow below for every kick.
                                ++_penaltisAFavor;
                            }
                            else
                            {
                                ++_penaltisEnContra;
                            }
                        }
                        else
                        {
                            if (!muerte_subita)
                                contenedor.Penaltis[indice_local_penalti].Perder();
                            else
                                contenedor.MuerteSubita.Perder();

                            id_texto = penalti_propio ? "retos_penalti_jugador_falla" : "retos_penalti_oponente_falla";
                            if (!penalti_propio)
                            {
                                NGUITools.PlaySound(SonidoAplausos);
                            }
                        }

                        // Resultado penalti ...
                        texto = I18N.GetString(id_texto).ToUpper();
                            
                        yield return new WaitForSeconds(MostrarExito(texto, Color.white, false));
                        yield return new WaitForSeconds(IntervaloNarracion);
                        yield return new WaitForSeconds(OcultarExito(true));
                    } 

                    // Taken-kick counts go up after every kick, whoever took it and whatever the
                    // result.
                    if (penalti_propio)
                    {
                        ++_penaltisLanzadosFavor;
                    }
                    else
                    {
                        ++_penaltisLanzadosContra;
                    }

                     //Comprobamos muerte subita
                    if (numero_penalti + 1 == total_penaltis && _penaltisAFavor == _penaltisEnContra)
                    {
                        // Reached after the last kick of the current bound with the score level.
                        // Example: 3-3 after ten kicks raises the bound to 12, shows one
                        // sudden-death indicator per side and clears them; the same happens after
                        // kicks 12, 14 and so on while still level.
                        Debug.Log("Ampliando por muerte súbita");

                        total_penaltis+=2;
                        // Activamos los contenedores para la muerte subita
                        NGUITools.SetActive(PenaltisJugador.MuerteSubita.gameObject, true);
                        NGUITools.SetActive(PenaltisOponente.MuerteSubita.gameObject, true);
                        PenaltisJugador.MuerteSubita.Reset();
                        PenaltisOponente.MuerteSubita.Reset();
                        
                    }

                    // Si estamos en una tanda normal comprobamos que no se ha terminado
                    if (total_penaltis <= 10)
                    {
                        // Regular phase: stop as soon as one side can no longer be caught, e.g.
                        // 3-0 after three kicks each, where the rival can reach only 2.
                        if (ComprobarTandaPenaltis(5, _penaltisAFavor, _penaltisLanzadosFavor, _penaltisEnContra, _penaltisLanzadosContra))
                            break;
                    }
                    else 
                    {
                        //Si estamos en tanda de muerte subita
                        if (muerte_subita && (_penaltisLanzadosContra == _penaltisLanzadosFavor))
                        {
                            //Comprobamos se la saca el jugador (en muerte ___subita___)
                            Debug.Log("Salimos de la muerte súbita al fin !");
                            // Sudden death ends after a round in which both sides have kicked and
                            // the scores differ.
                            if ((_penaltisAFavor != _penaltisEnContra))
                                break;
                        }
                    }
                   

                    numero_penalti++;
                } 

                // Restauramos el skin
                _characterJugador.SetSkinOptions(skin_jugador);
                // The rival's skin is restored as well as the player's before the final scene.
                _characterOponente.SetSkinOptions(skin_oponente);

                // Registramos el evento
                if (_penaltisAFavor > _penaltisEnContra)
                {
                    // The event value is the total number of kicks taken in the shootout.
                    GA.API.Design.NewEvent("TandaPenaltys:Ganada", (float)(_penaltisLanzadosFavor + _penaltisLanzadosContra));
                }
                else
                {
                    GA.API.Design.NewEvent("TandaPenaltys:Perdida", (float)(_penaltisLanzadosFavor + _penaltisLanzadosContra));
                }

                GA.API.Design.NewEvent("PenaltysEquipo:AFavor", (float)_penaltisAFavor);
                GA.API.Design.NewEvent("PenaltysEquipo:EnContra", (float)_penaltisEnContra);

                // Escena final del partido
                _retosPlayer.LoadEscenaRandom("final", RetosPlayer.AnclasJugada.CENTRO);
                // The final scene loads under the dark fader; FadeIn is started but not awaited.
                yield return new WaitForSeconds(0.5f);
                FadeIn();
                yield return null;
    }

    /// <summary>
    /// Lets the player take one kick: shows left and right options with the precision marker, waits
    /// for a side or the timeout, then draws the result. A precision below the match's
    /// precisionpenalty sends the ball wide; otherwise a coin flip decides goal or save. The scene
    /// is chosen from side and outcome, and the indicator for this kick is marked.
    /// </summary>
    IEnumerator RutinaLanzamientoPenaltis(int indice_local_penalti, Character.SkinOptions skin, bool muerte_subita)
    {
                // From here on ComprobarLanzamientoPropio hands no more regular-time kicks to the
                // player.
                _jugadorLanzoPenalti = true;
                _ultimoGanado = false;
                _ultimoGol = false;

                AnimarBotonesInferiores(false);

                MostrarOpcion1(string.Empty);
                MostrarOpcion2(string.Empty);
                MostrarMarcadorTiempo(false);

                ActualizarBotonesRadiales(BotonOpcion1, null, true);
                ActualizarBotonesRadiales(BotonOpcion2, null, true);


                // Takes back the ModificarAlturaTweens offset for the kick; it is added back at
                // the end of this routine.
                if (_partido.precision == 0)
                {
                    foreach (TweenPosition tween in TweensModificadosAltura)
                    {
                        tween.from.y -= ModAlturaTweens;
                        tween.to.y -= ModAlturaTweens;
                    }
                }

                // A negative tiempopenalty keeps the marker's current speed.
                if (_partido.tiempopenalty >= 0.0f)
                {
                    MarcadorPrecision.duration = _partido.tiempopenalty;
                }

                _retosPlayer.LoadEscena("prejugada", "penalty", RetosPlayer.AnclasJugada.VISIT, false, false, 1.0f, false);

                AnimarInterfazSuperior(false, false);
                yield return new WaitForSeconds(FadeIn());

                string id_texto = muerte_subita ? "retos_muerte_subita" : "retos_penalti_lanzamiento";
                string texto = I18N.GetString(id_texto).ToUpper();

                yield return new WaitForSeconds(MostrarExito(texto, Color.white, false));
                yield return new WaitForSeconds(IntervaloNarracion);
                yield return new WaitForSeconds(OcultarExito(true));
                yield return new WaitForSeconds(0.5f);

                ActivarInterfazBotones(true);
                OcultarIconosAccion();
                AnimarBotonesInferiores(true);
                yield return new WaitForSeconds(0.5f);

                MostrarOpcionPenaltiDerecho();
                MostrarOpcionPenaltiIzquierdo();
                yield return new WaitForSeconds(0.5f);

                // Opening the buttons, setting LISTO and starting the countdown together lets both
                // the buttons and Update's timeout reach PenaltiIzquierda or PenaltiDerecha.
                MostrarMarcadorTiempo(true);
                _desbloquearBotones = true;
                _estadoPenalti = EstadoPenalti.LISTO;
                _segundosEvento = TiempoRespuestaEvento;

                // Exits when a side is chosen or the time runs out; the timeout in Update normally
                // picks a random side first.
                while (_segundosEvento > 0.0f && _estadoPenalti == EstadoPenalti.LISTO)
                {
                    yield return new WaitForEndOfFrame();
                }

                // Timeout, le damos un valor al penalti random.
                if (_estadoPenalti == EstadoPenalti.LISTO)
                {
                    // Fallback with precision 0, which sends the ball wide whenever
                    // precisionpenalty is above 0.
                    _precisionPenalti = 0f;
                    _estadoPenalti = (UnityEngine.Random.Range(0, 2) > 0 ? EstadoPenalti.IZQUIERDA : EstadoPenalti.DERECHA);
                }

                // Fade Out
                yield return new WaitForSeconds(FadeOut());

                // Restauramos el skin si es nesario
                if (skin != null && skin != null)
                    _characterJugador.SetSkinOptions(skin);

                // La tirada es así de simple...
                bool marca = (UnityEngine.Random.Range(0, 2) > 0);

                // Vemos si ha resultado FUERA....
                float precision_penalti = _partido.precisionpenalty;
                // Example: precisionpenalty 40 and a captured precision of 35.2 give ceil 36 < 40,
                // so the kick goes wide whatever the coin flip said.
                bool fuera = Mathf.CeilToInt(_precisionPenalti) < precision_penalti;

                string id_ga = "Marca"; // esto se cambia a "Para" o "Fuera"....
                if (fuera)
                    id_ga = "Fuera";
                else if (!marca)
                    id_ga = "Para";

                // Event name joins the outcome and the chosen side; its value is the captured
                // precision.
                GA.API.Design.NewEvent("PenaltyPropio:" + id_ga + ":" + _estadoPenalti, _precisionPenalti);

                if (fuera)
                    marca = false;

                // Scene used if the state were neither side; the fallback above always sets one.
                string jugada = "penaltyfuerader";
                switch (_estadoPenalti)
                {
                    case EstadoPenalti.DERECHA:
                        if (fuera)
                            jugada = "penaltyfuerader";
                        else if (marca)
                            jugada = "penaltygolder";
                        else
                            jugada = "penaltyparadader";
                        break;
                    case EstadoPenalti.IZQUIERDA:
                        if (fuera)
                            jugada = "penaltyfueraizq";
                        else if (marca)
                            jugada = "penaltygolizq";
                        else
                            jugada = "penaltyparadaizq";
                        break;
                    default:
                        break;
                }

                if (marca)
                {
                    // A veces cambiamos el penalti por su equivalente al 50%
                    bool change_up = (UnityEngine.Random.Range(0, 2) > 0);
                    // Half of the scored kicks play the scene variant ending in alt.
                    if (change_up)
                        jugada = jugada + "alt";
                }

                // The kick scene loads under the dark fader and FadeIn reveals it without waiting.
                _retosPlayer.LoadEscena("jugada", jugada, RetosPlayer.AnclasJugada.VISIT, false, false, FactorAnimacionGlobal, false);
                FadeIn();

                yield return new WaitForSeconds(2.8f / FactorAnimacionGlobal);  // NOTA: Esto es una aberración, pero hay que esperar que el balón llegue a la portería.
                // NOTE: LA Anim de portero DEPENDE de este tiempo, si se cambia este valor, la anim no estara sincronizada

                if (marca)
                {
                    // The goal is counted before the celebration, which marks the indicator once
                    // the top bar is back.
                    _penaltisAFavor += 1;
                    IEnumerator rutina = RutinaEventoGolPenalty(indice_local_penalti, muerte_subita);
                    if (rutina != null)
                    {
                        yield return rutina.Current;
                        while (rutina.MoveNext())
                        {
                            yield return rutina.Current;
                        }
                    }
                }
                else
                {
                    // A wide or saved kick shows the fail text in the defeat color.
                    string texto_fallo = I18N.GetString("retos_penalti_propio_falla").ToUpper();

                    yield return new WaitForSeconds(MostrarExito(texto_fallo, ColorDerrota, false));
                    yield return new WaitForSeconds(IntervaloNarracion);
                    yield return new WaitForSeconds(OcultarExito(true));
                }

                MostrarMarcadorTiempo(false);
    
                AnimarBotonesInferiores(false);   

                // Lanzamiento penalti divertido

                // Fade Out
                yield return new WaitForSeconds(FadeOut());
                AnimarInterfazSuperior(true, false);

                // Misses are marked here, after the fade-out, so the indicator changes as the top
                // interface returns.
                if (!marca) 
                {
                    if (!muerte_subita)
                        PenaltisJugador.Penaltis[indice_local_penalti].Perder();
                    else
                        PenaltisJugador.MuerteSubita.Perder();
                }

                // Back to INVALIDO so the option buttons and Update stop treating input as a
                // penalty.
                _estadoPenalti = EstadoPenalti.INVALIDO;
                _desbloquearBotones = false;

                // Restore position
                if (_partido.precision == 0)
                {
                    foreach (TweenPosition tween in TweensModificadosAltura)
                    {
                        tween.from.y += ModAlturaTweens;
                        tween.to.y += ModAlturaTweens;
                    }
                }
    }

    /// <summary>
    /// Plays the popup in three stages, group 0 in, group 1 hold and group 2 out, each awaited with
    /// the time PlayAllTweens returns. Group 1 tweens get tiempo_sostenido as duration, so
    /// TiempoMensajeFijo 5 holds the text for 5 seconds.
    /// </summary>
    IEnumerator RutinaAnimacionPopup(float tiempo_sostenido)
    {
                foreach (UITweener pos in LabelMensaje.GetComponentsInChildren<UITweener>())
                {
                    if (pos.tweenGroup == 1)
                    {
                        pos.duration = tiempo_sostenido;
                    }
                }

                float t1 = UtilidadesNGUI.PlayAllTweens(LabelMensaje, true, true, 0);
                yield return new WaitForSeconds(t1);
                float t2 = UtilidadesNGUI.PlayAllTweens(LabelMensaje, true, true, 1);
                yield return new WaitForSeconds(t2);
                float t3 = UtilidadesNGUI.PlayAllTweens(LabelMensaje, true, true, 2);
                yield return new WaitForSeconds(t3);

    }

    /// <summary>
    /// Endless loop: plays a random clip from SonidosRandom when the list is not empty, then waits
    /// a random time between the two bounds.
    /// </summary>
    IEnumerator RutinaSonidosAleatorios()
    {
                while (true)
                {
                    if (SonidosRandom.Length > 0)
                    {
                        AudioClip clip = SonidosRandom[UnityEngine.Random.Range(0, SonidosRandom.Length)];
                        NGUITools.PlaySound(clip);
                    }
                    yield return new WaitForSeconds(UnityEngine.Random.Range(RandomSonidoMin, RandomSonidoMax));
                }
    }

    /// <summary>
    /// Clears both option labels, waits two seconds and fades the scene in.
    /// </summary>
    IEnumerator AnimacionInicioPartido()
    {
                MostrarOpcion1(string.Empty);
                MostrarOpcion2(string.Empty);
                yield return new WaitForSeconds(2.0f); // a calzón quitado ?
                FadeIn();
    }

    /// <summary>
    /// Shows a tip from a CONSEJO line. The panel plays in, a spinner shows for TimeoutTutorial
    /// seconds, then the continue button appears and the routine waits until
    /// OnBotonContinuarTutorial sets _tutorialSkip.
    /// </summary>
    IEnumerator RutinaEventoTutorial(Retos.LineaPartido linea)
    {
                _tutorialSkip = false;

                NGUITools.SetActive(PanelTutorial.gameObject, true);
                NGUITools.SetActive(BotonTutorial, false);
                NGUITools.SetActive(SpinnerTutorial, true);

                TextoTutorial.text = linea.texto;
                // Without an image name the text gets a visible marker appended instead of loading
                // a texture.
                if (!string.IsNullOrEmpty(linea.imagentutorial))
                    TexturaTutorial.Load(TexturaTutorial.BundleName, linea.imagentutorial);
                else
                    TextoTutorial.text += " [NOIMG]";

                yield return new WaitForSeconds(UtilidadesNGUI.PlayAllTweens(PanelTutorial.gameObject, true, true, 2));
                yield return new WaitForSeconds(TimeoutTutorial);

                NGUITools.SetActive(BotonTutorial, true);
                NGUITools.SetActive(SpinnerTutorial, false);

                while (!_tutorialSkip)
                {
                    yield return new WaitForEndOfFrame();
                }
    
                yield return new WaitForSeconds(UtilidadesNGUI.PlayAllTweens(PanelTutorial.gameObject, false, false, 2));
                OcultarTutorial();
    }

    /// <summary>
    /// Sets up a two-option action: resets buttons and radials, loads the line's pre-play scene,
    /// shows its fixed text while the clock pulses, then reveals both plays and the precision
    /// marker and opens the buttons with a TiempoRespuestaEvento countdown. The choice arrives
    /// through Opcion1 or Opcion2.
    /// </summary>
    IEnumerator RutinaEventoAccion(Retos.LineaPartido linea, RetosPlayer.AnclasJugada ancla)
    {
                string nombrescena = string.Empty;

                // Seteamos valores iniciales
                _desbloquearBotones = false;


                // A negative tiempoprecision keeps the marker's current duration.
                if (linea.tiempoprecision >= 0.0f)
                {
                    MarcadorPrecision.duration = linea.tiempoprecision;
                }

                MostrarMensajePopup(string.Empty, 0.0f);
                ActivarInterfazBotones(true);
                OcultarIconosAccion();
                MostrarOpcion1(string.Empty);
                MostrarOpcion2(string.Empty);
                MostrarMarcadorTiempo(false);

                ActualizarBotonesRadiales(BotonOpcion1, null, true);
                ActualizarBotonesRadiales(BotonOpcion2, null, true);

                // Waits until the black fader is opaque before the scene is swapped.
                yield return new WaitForSeconds(FadeFromCurrent(BlackFaderBack, true, 1.0f, 0.3f, false));

                nombrescena = linea.prejugada;
                // accion 0 or missing means the player attacks; the scene loads receive the
                // opposite value.
                _ultimaAtaque = linea.accion.GetValueOrDefault() == 0;

                // Without a pre-play name a random numbered scene from 4 to 9 is loaded, since the
                // int upper bound is excluded.
                if (string.IsNullOrEmpty(nombrescena))
                {
                    PRINOTRADebug.LogWarning("RetosPlayer: Prejugada de linea " + _numeroEvento + " sin escena asignada: " + nombrescena);
                    int numzona = UnityEngine.Random.Range(4, 10);
                    ancla = RetosPlayer.AnclasJugada.CENTRO;
                    _retosPlayer.LoadEscena("prejugada", numzona.ToString(), ancla, !_ultimaAtaque, false, FactorAnimacionGlobal, false);
                }
                else
                {
                    RetosPlayer.EscenaReto esc = _retosPlayer.GetEscenaReto(nombrescena.ToLower());

                    ancla = RetosPlayer.AnclasJugada.CENTRO;

                    _retosPlayer.LoadEscena(esc.categoria, esc.escena, ancla, !_ultimaAtaque, false, FactorAnimacionGlobal, false);
                }

                OcultarExito(false);

                // A partial fade to 25% black keeps the scene dim under the narration.
                FadeFromCurrent(BlackFaderBack, true, 0.25f, 0.1f, false);

                // Animamos el reloj del partido !
                yield return new WaitForSeconds(AnimarRelojPartido(false) * 2.0f);
                // The clock pulses only while the fixed text is on screen.
                ActivarPulsosReloj(true);

                // zona counts from 1 here: zona 3 becomes anchor value 2 for the result scene.
                _anclaPrejugada = (RetosPlayer.AnclasJugada)(linea.zona - 1);

                yield return new WaitForSeconds(MostrarExito(linea.textofijo.ToUpper(), Color.white, false));
                yield return new WaitForSeconds(IntervaloNarracion);
                yield return new WaitForSeconds(OcultarExito(true));

                OcultarExito(false);
                ActivarPulsosReloj(false);
                FadeIn();

                NGUITools.PlaySound(SonidoWoosh, 0.5f);

                AnimarBotonesInferiores(true);
                yield return new WaitForSeconds(IntervaloJugadas / 2.0f);

                MostrarOpcionesJugada1(linea);
                MostrarOpcionesJugada2(linea);
                yield return new WaitForSeconds(IntervaloJugadas);
                MostrarMarcadorTiempo(true);
                
                // From here Update counts _segundosEvento down.
                _desbloquearBotones = true;
                _segundosEvento = TiempoRespuestaEvento;

                // This wait matches the countdown. A choice, by press or timeout, calls
                // ReproducirEventoAccion, which stops RutinaSiguienteEvento and with it this
                // inline routine; if the wait ends with no choice made, the parent goes on to
                // SiguienteEvento.
                yield return new WaitForSeconds(TiempoRespuestaEvento);    
    }

    /// <summary>
    /// Shows the outcome of the chosen play: a scene for the win or the loss, then a colored
    /// message.
    /// </summary>
    IEnumerator RutinaEventoFijoResultado(Retos.LineaPartido linea, RetosPlayer.AnclasJugada ancla)
    {
                // Fade Out
                yield return new WaitForSeconds(FadeOut());

                // The fallback needs a play with id 1 in the config.
                if (_ultimaJugada == null)
                {
                    Debug.LogWarning("No encontré jugada, usando la 1 por defecto");
                    _ultimaJugada = _jugadas[1];
                }

                string nombrescena = _ultimaJugada.escena;

                if (string.IsNullOrEmpty(nombrescena))
                {
                    _retosPlayer.LoadEscenaRandom("jugada", ancla);
                }
                else
                {
                    RetosPlayer.EscenaReto esc = _retosPlayer.GetEscenaReto(nombrescena.ToLower());
                    // A won action plays the chosen play's scene at the pre-play anchor; a lost
                    // one plays its mal version from the fallo category when that scene exists,
                    // else a random opponent scene.
                    if (_ultimoGanado)
                    {
                        _retosPlayer.LoadEscena(esc.categoria, esc.escena, _anclaPrejugada, false, !_ultimaAtaque, FactorAnimacionGlobal, false);
                    }
                    else 
                    {
                        if (_retosPlayer.ExisteEscena("fallo", "mal" + esc.escena))
                        {
                            _retosPlayer.LoadEscena("fallo", "mal" + esc.escena, _anclaPrejugada, false, !_ultimaAtaque, FactorAnimacionGlobal, false);
                        }
                        else
                        {
                            _retosPlayer.LoadEscenaRandom("oponente", _anclaPrejugada, true, _ultimaAtaque, FactorAnimacionGlobal);
                        }
                    }
                }

                FadeIn();

                yield return new WaitForSeconds(RetardoMensajeJugada);

                string mensaje = string.Empty;
                if (_ultimoGanado)
                {
                    mensaje = Config.ConfigActual.config.GetJugadaPositiva();
                    // When the chosen play can score (gol 1) but no own goal came of it, the
                    // line's fallogol text replaces the positive message.
                    if (_ultimaJugada.gol == 1 && !_golPropio) 
                    {
                        mensaje = _lineaPartidoActual.fallogol;
                    }
                }
                else
                {
                    mensaje = Config.ConfigActual.config.GetJugadaNegativa();
                }

                // The flash and the applause happen only on a win.
                MostrarExito(mensaje.ToUpper(), _ultimoGanado ? ColorVictoria : ColorDerrota, _ultimoGanado);
                if (_ultimoGanado)
                {
                    NGUITools.PlaySound(SonidoAplausos);
                }
                yield return new WaitForSeconds(DuracionMensajeExito);
                yield return new WaitForSeconds(OcultarExito(true));
                OcultarExito(false);
    }

    /// <summary>
    /// Kickoff line: keeps the screen black while the kickoff scene loads, shows the line's text as
    /// a popup, then reveals the scene and brings in the top bar with score, names, photos and
    /// crests.
    /// </summary>
    IEnumerator RutinaEventoInicial(Retos.LineaPartido linea, RetosPlayer.AnclasJugada ancla)
    {
                // Empezamos el reloj 
                yield return new WaitForSeconds(Fade(BlackFaderBack, true, 1.0f, 1.0f, 0.1f, false));

                _retosPlayer.LoadEscena("saque", "inical", RetosPlayer.AnclasJugada.CENTRO, false, false, FactorAnimacionGlobal, false);

                MostrarMensajePopup(linea.textofijo.ToUpper(), TiempoMensajeInicial);

                yield return new WaitForSeconds(TiempoMensajeInicial);


                FadeIn();

                // Waits RetardoInicialInterfaz minus 0.5 s, 1.5 s with the defaults, before the
                // whistle and the top bar.
                yield return new WaitForSeconds(RetardoInicialInterfaz - 0.5f);

                NGUITools.PlaySound(SonidoPitoInicial, NGUITools.soundVolume * 0.2f);

                ActivarInterfazSuperior(true);
                ActualizarMarcadorGol();

                MostrarMarcadorTiempo(false);

                ActualizarDatosJugadores();

    }

    /// <summary>
    /// The argument is inverted: true plays the clock's tweens backwards and false forwards; the
    /// tween time is returned.
    /// </summary>
    float AnimarRelojPartido(bool direccion)
    {
                return UtilidadesNGUI.PlayAllTweens(ContenedorReloj, !direccion, false);
    }

    /// <summary>
    /// Minute to record for a player goal. For a personal goal it walks back from the current line
    /// to the nearest ACCION line and takes its minute; otherwise it takes the current line's
    /// minute. Past the last line it returns 0. Example: current line a GOL at minute 35 after an
    /// ACCION at minute 34 gives 34 for a personal goal.
    /// </summary>
    int MinutoUltimaAccion(bool golpropio)
    {
                int nlinea = _numeroEvento;

                if (nlinea < _partido.partido.Length)
                {
                    Retos.LineaPartido linea = _partido.partido[nlinea];
                    if (golpropio)
                    {
                        while (linea.tipo != Retos.TipoLinea.ACCION)
                        {
                            --nlinea;
                            linea = _partido.partido[nlinea];
                        }
                        return linea.minuto;
                    }
                    else
                    {

                        return linea.minuto;
                    }
                }
                else
                {
                    return 0;
                }
    }

    /// <summary>
    /// Steps the match timer from the previous line's minute to the current one over _tiempoReloj
    /// seconds; with no forward step or no time it jumps straight to the current minute.
    /// </summary>
    IEnumerator ContadorRelojPartido()
    {
                _cuentaMinutos = true;

                int minuto_inicial = _minutoAnterior;
                int minuto_final = _minutoActual;
                int minuto_total = _minutoActual - _minutoAnterior;

                if (minuto_total > 0 && _tiempoReloj > 0.0f)
                {
                    // Example: minutes 10 to 15 with _tiempoReloj 0.1 give 0.02 s per step and
                    // show six values, 10 through 15.
                    float incremento = _tiempoReloj / minuto_total;
                    for (int min = minuto_inicial; min <= minuto_final; ++min)
                    {
                        TemporizadorPartido.text = string.Format("{0}'", min);
                        yield return new WaitForSeconds(incremento);
                    }
                }
                else
                {
                    TemporizadorPartido.text = string.Format("{0}'", _minutoActual);
                }

                _cuentaMinutos = false;
    }

    /// <summary>
    /// Middle fixed line: plays the looping pre-play scene behind a 70% dark fader, hides the clock
    /// and buttons, shows the line's text as a popup for TiempoMensajeFijo, then fades in and
    /// restores the top bar.
    /// </summary>
    IEnumerator RutinaEventoFijo(Retos.LineaPartido linea, RetosPlayer.AnclasJugada ancla)
    {
                // Fade Out
                yield return new WaitForSeconds(FadeOut());

                // The last argument asks for the looping version of the scene.
                _retosPlayer.LoadEscena("prejugada", "bucle", RetosPlayer.AnclasJugada.CENTRO, false, false, FactorAnimacionGlobal, true);
                AnimarRelojPartido(true);
                AnimarBotonesInferiores(false);

                float t_fade = Fade(BlackFaderBack, true, 1.0f, 0.7f, 0.25f, false);

                yield return new WaitForSeconds(t_fade);

                MostrarMensajePopup(linea.textofijo.ToUpper(), TiempoMensajeFijo);
                yield return new WaitForSeconds(TiempoMensajeFijo); // NOTA: Esto debe corresponderse con la animación del mensaje

                FadeIn();

                ActivarInterfazSuperior(true);
                MostrarMarcadorTiempo(false);
                OcultarExito(false);
    }

    /// <summary>
    /// Goal celebration for either side: white flash, goal banner with the message, history entry,
    /// top bar back, glow on the scoring side while the score changes, then the banner hides.
    /// </summary>
    IEnumerator RutinaEventoGol(Retos.LineaPartido linea, RetosPlayer.AnclasJugada ancla)
    {
                AnimarInterfazSuperior(false, false);
                MostrarMarcadorTiempo(false);

                OcultarIconosAccion();
                AnimarBotonesInferiores(false);

                yield return new WaitForSeconds(FadeFromCurrent(WhiteFaderFront, true, 1.0f, FlashGolAtaque, false));
                FadeFromCurrent(BlackFaderBack, true, 1.0f, FlashGolAtaque, false);

                // Sonido de gol feliz de copetín
                if (SonidoGol != null && _ultimoGanado)
                    NGUITools.PlaySound(SonidoGol);

                string mensaje_gol = "NO HAY GOLES, ELIMINAR ESCENA";
                string jugador = "GUMERSINDO";


                if (_ultimoGol)
                {
                    if (_ultimoGanado)
                    {
                        // A null line means a personal goal sent by RutinaResultadoAccion; the
                        // generic message with the user's name is used.
                        if (linea != null)
                        {
                            mensaje_gol = linea.afavor.ToUpper();
                            jugador = string.Empty;
                        }
                        else
                        {
                            mensaje_gol = I18N.GetString("retos_gol_de").ToUpper();
                            jugador = "JUGADOR";
                            if (Config.ConfigActual != null)
                            {
                                jugador = Config.ConfigActual.cuenta.nombreusuario;
                            }
                        }
                    }
                    else
                    {
                        mensaje_gol = linea.encontra.ToUpper();
                        jugador = string.Empty;
                        // The rival's name is filled in only for boss or league matches; otherwise
                        // it stays empty.
                        if (Retos.IdTrabajo>=0 || Retos.IdLiga>0)
                        {
                          jugador = Retos.RivalSeleccionado.nombre.ToUpper();
                        }
                    }
                }

                yield return new WaitForSeconds(FlashGolSostenido);

                yield return new WaitForSeconds(FadeFromCurrent(WhiteFaderFront, true, 0.0f, FlashGolDecay, true));

                if (_ultimoGanado)
                {
                    // Chequeamos el min del proximo gol de nuestro perso
                    int minuto = MinutoUltimaAccion(_golPropio);                            

                    // $1 in the message is replaced by the scorer's name; player goals get the
                    // minute from MinutoUltimaAccion.
                    MostrarGol(mensaje_gol.Replace("$1", jugador).ToUpper(), ColorVictoria, true, minuto, jugador);
                    Retos.HistorialGolesActual.AddGol(jugador, minuto, true, _golPropio);
                }
                else
                {
                    // Rival goals use the current line's minute.
                    MostrarGol(mensaje_gol.Replace("$1", jugador).ToUpper(), ColorDerrota, false, _minutoActual, jugador);
                    Retos.HistorialGolesActual.AddGol(jugador, _minutoActual, false, false);
                }

                yield return new WaitForSeconds(RetardoGolMarcador);

                ActivarInterfazSuperior(true);
                MostrarMarcadorTiempo(false);
                float t_interfaz = AnimarInterfazSuperior(true, false);

                yield return new WaitForSeconds(t_interfaz);

                GameObject faderBrillo = null;
                if (_ultimoGanado)
                {
                    faderBrillo = BrilloGolJugador;
                    NGUITools.SetActive(BrilloGolOponente, false);
                }
                else
                {
                    faderBrillo = BrilloGolOponente;
                    NGUITools.SetActive(BrilloGolJugador, false);
                }

                NGUITools.SetActive(faderBrillo, true);
                float t_fadein = Fade(faderBrillo, true, 0.0f, 1.0f, TiempoFadeBrillo, false);
                yield return new WaitForSeconds(t_fadein);

                // The score label changes at the peak of the glow.
                ActualizarMarcadorGol();

                float t_fadeout = Fade(faderBrillo, true, 1.0f, 0.0f, TiempoFadeBrillo, true);
                yield return new WaitForSeconds(t_fadeout);

                // Pads the banner time to RetardoInicialInterfaz minus RetardoGolMarcador and the
                // top-bar tween time; with defaults 2.0 - (1.0 + t_interfaz).
                yield return new WaitForSeconds(RetardoInicialInterfaz - (((float)RetardoGolMarcador) + t_interfaz));

                // The banner plays out for 0.25 s and is then forced off.
                OcultarGol(true);
                yield return new WaitForSeconds(0.25f);
                OcultarGol(false);
    }

    /// <summary>
    /// Celebration of a scored last-chance header; always the player's goal, already counted by
    /// RutinaBalonALaOlla, with the same flash, banner, history entry and glow as RutinaEventoGol.
    /// </summary>
    IEnumerator RutinaEventoGolOlla()
    {
                AnimarInterfazSuperior(false, false);
                MostrarMarcadorTiempo(false);

                OcultarIconosAccion();
                AnimarBotonesInferiores(false);

                yield return new WaitForSeconds(FadeFromCurrent(WhiteFaderFront, true, 1.0f, FlashGolAtaque, false));
                FadeFromCurrent(BlackFaderBack, true, 1.0f, FlashGolAtaque, false);

                string mensaje_gol = "NO HAY GOLES, ELIMINAR ESCENA";
                string jugador = "GUMERSINDO";

                mensaje_gol = I18N.GetString("retos_gol_de").ToUpper();
                jugador = "JUGADOR";
                if (Config.ConfigActual != null)
                {
                    jugador = Config.ConfigActual.cuenta.nombreusuario;
                }

                yield return new WaitForSeconds(FlashGolSostenido);

                yield return new WaitForSeconds(FadeFromCurrent(WhiteFaderFront, true, 0.0f, FlashGolDecay, true));

                // Sonido de gol feliz de copetín
                NGUITools.PlaySound(SonidoGol);

                // Chequeamos el min del proximo gol de nuestro perso
                int minuto = MinutoUltimaAccion(_golPropio);                            

                MostrarGol(mensaje_gol.Replace("$1", jugador).ToUpper(), ColorVictoria, true, minuto, jugador);
                Retos.HistorialGolesActual.AddGol(jugador, minuto, true, _golPropio);

                yield return new WaitForSeconds(RetardoGolMarcador);
                
                ActivarInterfazSuperior(true);
                MostrarMarcadorTiempo(false);
                float t_interfaz = AnimarInterfazSuperior(true, false);

                yield return new WaitForSeconds(t_interfaz);

                GameObject faderBrillo = BrilloGolJugador;

                NGUITools.SetActive(faderBrillo, true);
                NGUITools.SetActive(BrilloGolOponente, false);
                float t_fadein = Fade(faderBrillo, true, 0.0f, 1.0f, TiempoFadeBrillo, false);
                yield return new WaitForSeconds(t_fadein);

                ActualizarMarcadorGol();

                float t_fadeout = Fade(faderBrillo, true, 1.0f, 0.0f, TiempoFadeBrillo, true);
                yield return new WaitForSeconds(t_fadeout);

                yield return new WaitForSeconds(RetardoInicialInterfaz - (((float)RetardoGolMarcador) + t_interfaz));

                OcultarGol(true);
                yield return new WaitForSeconds(0.25f);
                OcultarGol(false);
    }

    /// <summary>
    /// Celebration of a player's scored penalty: flash and banner with minute 99, no goal-history
    /// entry, and the kick's indicator is marked once the top bar is back.
    /// </summary>
    IEnumerator RutinaEventoGolPenalty(int numero_penalti, bool muerte_subita)
    {
                AnimarInterfazSuperior(false, false);
                MostrarMarcadorTiempo(false);

                OcultarIconosAccion();
                AnimarBotonesInferiores(false);

                // Sonido de gol feliz de copetín ...
                NGUITools.PlaySound(SonidoGol);


                yield return new WaitForSeconds(FadeFromCurrent(WhiteFaderFront, true, 1.0f, FlashGolAtaque, false));
                FadeFromCurrent(BlackFaderBack, true, 1.0f, FlashGolAtaque, false);

                string mensaje_gol = "NO HAY GOLES, ELIMINAR ESCENA";
                string jugador = "GUMERSINDO";

                mensaje_gol = I18N.GetString("retos_gol_de").ToUpper();
                jugador = "JUGADOR";
                if (Config.ConfigActual != null)
                {
                    jugador = Config.ConfigActual.cuenta.nombreusuario;
                }

                yield return new WaitForSeconds(FlashGolSostenido);

                yield return new WaitForSeconds(FadeFromCurrent(WhiteFaderFront, true, 0.0f, FlashGolDecay, true));

                MostrarGol(mensaje_gol.Replace("$1", jugador).ToUpper(), ColorVictoria, true, 99, jugador);

                yield return new WaitForSeconds(RetardoGolMarcador);
                
                ActivarInterfazSuperior(true);
                MostrarMarcadorTiempo(false);
                float t_interfaz = AnimarInterfazSuperior(true, false);
                
                yield return new WaitForSeconds(t_interfaz);
                
                if(!muerte_subita)
                    PenaltisJugador.Penaltis[numero_penalti].Ganar();
                else
                    PenaltisJugador.MuerteSubita.Ganar();

                yield return new WaitForSeconds(RetardoInicialInterfaz - (((float)RetardoGolMarcador) + t_interfaz));

                OcultarGol(true);
                yield return new WaitForSeconds(0.25f);
                OcultarGol(false);
    }


    /// <summary>
    /// Final line: loads the header pre-play or a random final scene, runs the header offer and the
    /// shootout when they apply, sends the result, shows the closing text and hides the interface.
    /// </summary>
    IEnumerator RutinaEventoFinal(Retos.LineaPartido linea, RetosPlayer.AnclasJugada ancla, bool balonalaolla)
    {
                // Fade Out
                yield return new WaitForSeconds(FadeOut());
                
                if (balonalaolla)
                {
                    _retosPlayer.LoadEscena("prejugada", "olla", RetosPlayer.AnclasJugada.CENTRO, false, false, FactorAnimacionGlobal, false);
                }
                else
                {
                    _retosPlayer.LoadEscenaRandom("final", RetosPlayer.AnclasJugada.CENTRO);    
                }
                
                FadeIn();

                MostrarOpcion1(string.Empty);
                MostrarOpcion2(string.Empty);

                ActualizarBotonesRadiales(BotonOpcion1, null, true);
                ActualizarBotonesRadiales(BotonOpcion2, null, true);

                // Slides the option buttons out before any header or penalties.
                UtilidadesNGUI.PlayAllTweens(ContenedorInferior, false, false, 2);
                yield return new WaitForSeconds(0.5f);

                if (balonalaolla)
                {
                    IEnumerator rutina_olla = RutinaBalonALaOlla();
                    if (rutina_olla != null)
                    {
                        yield return rutina_olla.Current;
                        while (rutina_olla.MoveNext())
                        {
                            yield return rutina_olla.Current;
                        }
                    }
                }


                // Penalties only when the player's league has a cup pending and the score is level
                // after any header.
                bool copa = (DatosJugador.Jugador.liga != null && DatosJugador.Jugador.liga.tocacopa);
                bool penaltis = ((_golesAFavor == _golesEnContra) && copa);

                if (penaltis)
                {
                    IEnumerator rutina_penaltis = RutinaPenaltis();
                    if (rutina_penaltis != null)
                    {
                        yield return rutina_penaltis.Current;
                        while (rutina_penaltis.MoveNext())
                        {
                            yield return rutina_penaltis.Current;
                        }
                    }

                }


                // The result is sent before the closing narration, so the request runs while the
                // final text is shown.
                EnviarDatosPartido();

                NGUITools.PlaySound(SonidoPitoFinal, NGUITools.soundVolume * 0.2f);

                string texto = string.Empty;
                if (!string.IsNullOrEmpty(linea.textofijo))
                {
                    texto = linea.textofijo;
                }

                yield return new WaitForSeconds(MostrarExito(texto.ToUpper(), Color.white, false));
    
                yield return new WaitForSeconds(RetardoFinalInterfaz);
                OcultarExito(true);

                // Waits for any clock count still running before the interface goes away.
                while (_cuentaMinutos)
                    yield return new WaitForEndOfFrame();

                yield return new WaitForSeconds(OcultarInterfazBotones());

                // Setting _numeroEvento to the end lets the SiguienteEvento that follows move past
                // it, so ReproducirEventoActual starts FinalPartido.
                _numeroEvento = _totalEventos;
                yield return null;
    }

    /// <summary>
    /// Plays the current match line. It picks the line's routine by type, restarts the clock count,
    /// pumps the routine inline, pads the line to its minimum time and calls SiguienteEvento.
    /// ACCION lines normally never reach the end, since a choice stops this coroutine and
    /// RutinaResultadoAccion takes over.
    /// </summary>
    IEnumerator RutinaSiguienteEvento()
    {
                float tiempo_min_escena = 0.0f;
                float tiempo_reloj = 0.0f;

                _segundosEvento = 0.0f;

                // Los eventos de faltas son más largos ... 
                if (_numeroEvento == 0 || _numeroEvento == _totalEventos - 1)
                {
                    // The first and last lines use the longer minimum: 5.0 / 1.33 is about 3.76 s
                    // against 3.5 / 1.33, about 2.63 s.
                    tiempo_min_escena = SegundosEscenaInicial / FactorAnimacionGlobal;
                }
                else
                {
                    tiempo_min_escena = SegundosEscena / FactorAnimacionGlobal;
                }

                // By default the clock count takes as long as the minimum scene time.
                tiempo_reloj = tiempo_min_escena;


                Retos.LineaPartido linea = _partido.partido[_numeroEvento];
                _lineaPartidoActual = linea;


                // A random anchor unless the line sets a zona, which counts from 1.
                RetosPlayer.AnclasJugada ancla = _retosPlayer.GetAnclaRandom();

                if (linea.zona != 0)
                    ancla = (RetosPlayer.AnclasJugada)(linea.zona - 1);

                _characterJugador.StopAllAnims();
                _characterOponente.StopAllAnims();

                MostrarMensajePopup(string.Empty, 0.0f);
                MostrarMarcadorTiempo(false);

                float tiempo_inicial = Time.time;

                // Tutorial lines leave the match minute alone.
                if (linea.tipo != Retos.TipoLinea.CONSEJO)
                {
                    _minutoAnterior = _minutoActual;
                    _minutoActual = linea.minuto;
                }

                IEnumerator rutina = null;
                switch (linea.tipo)
                {
                    // FIJA lines: the first plays the kickoff, the last plays the final routine,
                    // any other the fixed narration.
                    case Retos.TipoLinea.FIJA:
                        bool quit_game = _numeroEvento == _totalEventos - 1;
                        if (_numeroEvento == 0)
                        {
                            rutina = RutinaEventoInicial(linea, ancla);
                        }
                        else if (quit_game)
                        {
                            int dif = _golesAFavor - _golesEnContra;
                            // The header is offered only when the match has a header chance and
                            // the player is level or one behind: 1-2 gives dif -1 and qualifies,
                            // 0-2 does not.
                            bool olla = _partido.probabilidadolla > 0 && (dif == 0 || dif == -1);
                            rutina = RutinaEventoFinal(linea, ancla, olla);

                            // Short clock count for the final line.
                            tiempo_reloj = 0.2f;

                        }
                        else
                        {
                            rutina = RutinaEventoFijo(linea, ancla);
                        }
                        break;
                    // No minimum time for an action line, since it ends with the player's choice.
                    case Retos.TipoLinea.ACCION:
                        tiempo_min_escena = 0.0f;
                        tiempo_reloj = 0.1f;
                        rutina = RutinaEventoAccion(linea, ancla);
                        break;
                    case Retos.TipoLinea.GOL:
                        // A GOL line plays only when the last action scored; otherwise it passes
                        // at once with no routine and no clock count.
                        if (_ultimoGol)
                        {
                            rutina = RutinaEventoGol(linea, ancla);
                            tiempo_reloj = 0.1f;
                        }
                        else
                        {
                            tiempo_min_escena = 0.0f;
                            tiempo_reloj = 0.1f;
                        }
                        break;
                    case Retos.TipoLinea.CONSEJO:
                        rutina = RutinaEventoTutorial(linea);
                        tiempo_min_escena = 0.0f;
                        tiempo_reloj = 0.1f;
                        break;
                    default:
                        break;
                }

                // The clock count starts only for lines with a routine and is restarted by name,
                // cutting off any count still running.
                if (rutina != null)
                {
                    _tiempoReloj = tiempo_reloj;
                    
                    StopCoroutine("ContadorRelojPartido");
                    StartCoroutine("ContadorRelojPartido");

                    yield return rutina.Current;
                    while (rutina.MoveNext())
                    {
                        yield return rutina.Current;
                    }
                }

                // Los eventos se duran un tiempo minimo de escena ...
                float tiempo_trans = Time.time - tiempo_inicial;
                // Pads the line to its minimum length: a line that took 1.2 s with a 2.63 s
                // minimum waits about 1.43 s more.
                float wait = tiempo_min_escena - tiempo_trans;
                if (wait >= 0.0f)
                {
                    yield return new WaitForSeconds(wait);
                }

                SiguienteEvento();
    }

    /// <summary>
    /// Runs after a choice: the result scene and message, then a personal goal's celebration when
    /// there is one, then the next line.
    /// </summary>
    IEnumerator RutinaResultadoAccion()
    {
                ActivarPulsosReloj(false);

                IEnumerator rutina = RutinaEventoFijoResultado(_lineaPartidoActual, RetosPlayer.AnclasJugada.CENTRO);
                if (rutina != null)
                {
                    yield return rutina.Current;
                    while (rutina.MoveNext())
                    {
                        yield return rutina.Current;
                    }
                }

                // A personal goal is celebrated right away with a null line; SiguienteEvento then
                // skips the GOL line that follows.
                if (_golPropio)
                {
                    rutina = RutinaEventoGol(null, RetosPlayer.AnclasJugada.CENTRO);
                    yield return rutina.Current;
                    while (rutina.MoveNext())
                    {
                        yield return rutina.Current;
                    }
                }

                SiguienteEvento();
    }


    /// <summary>
    /// Polls each frame until a network callback sets _partidoFinalizado, then loads the FinalReto
    /// level.
    /// </summary>
    IEnumerator FinalPartido()
    {
                while (!_partidoFinalizado)
                {
                    yield return new WaitForEndOfFrame();
                }

                // Salimos diréctamente ...

                StateManager.Instance.LoadLevel("FinalReto");
    }

    #endregion


    #region Utilidades
    // Ejecucion de prejugada + jugada
    void ReproducirEventoActual()
    {
                // Each line starts with no option chosen.
                _opcionEscogida = false;

                if (_numeroEvento >= _totalEventos)
                {
                    StartCoroutine("FinalPartido");
                }
                else
                {
                    // Coroutines started by name can only be stopped by name; stopping both keeps
                    // a single line or result routine running.
                    StopCoroutine("RutinaResultadoAccion");
                    StopCoroutine("RutinaSiguienteEvento");

                    StartCoroutine("RutinaSiguienteEvento");
                }    
    }


    // Ejecucion de jugada + (reac.) + resultado
    void ReproducirEventoAccion()
    {
                // Stops the line routine, and the inline action routine with it, before the result
                // routine starts.
                StopCoroutine("RutinaSiguienteEvento");
                StopCoroutine("RutinaResultadoAccion");

                StartCoroutine("RutinaResultadoAccion");
    }

    // Cuando termina el evento actual, empezamos con el siguiente
    void SiguienteEvento()
    {
                ++_numeroEvento;
                if (_golPropio)
                {
                    _lineaPartidoActual = _partido.partido[_numeroEvento];
                    if (_golPropio && _lineaPartidoActual.tipo==Retos.TipoLinea.GOL)
                    {
                        _golPropio = false;
                        ++_numeroEvento;
                    }
                }

                ReproducirEventoActual();
    }

    // Actualiza el texto del nombre del player/rival 
    void ActualizarDatosJugadores()
    {
                // Fills the player and rival names, pulls both photos from GUIAlineacion and sets
                // the crests; the rival crest uses its image when present, else its JSON, else
                // logs an error.
                string nombrejugador = "noname";
                if (Config.ConfigActual != null)
                {
                    nombrejugador = Config.ConfigActual.cuenta.nombreusuario;
                }

                string nombrerival = Retos.RivalSeleccionado.nombre;
                LabelJugador.GetComponentInChildren<UILabel>().text = nombrejugador.ToUpper();
                LabelOponente.GetComponentInChildren<UILabel>().text = nombrerival.ToUpper();

                PedirFotosJugadores();

                // Modificamos los escudos
                UIEscudoConfigurable escudo_oponente = EscudoOponente.GetComponentInChildren<UIEscudoConfigurable>();
                UIEscudoConfigurable escudo_jugador = EscudoJugador.GetComponentInChildren<UIEscudoConfigurable>();

                if (escudo_jugador != null)
                {
                    escudo_jugador.ConfigurarMiEscudo();
                }

                if (escudo_oponente != null)
                {
                    if (Retos.DetallesRival != null)
                    {
                        if (Retos.RivalSeleccionado.imagenescudo != null)
                        {
                            escudo_oponente.Configurar(Retos.RivalSeleccionado.imagenescudo);
                        }
                        else if (Retos.RivalSeleccionado.jsonescudo != null)
                        {
                            escudo_oponente.Configurar(Retos.RivalSeleccionado.jsonescudo);
                        }
                        else
                        {
                            Debug.LogError("GUIJugarReto: Me falta un escudo de un rival");
                        }
                    }
                    else
                    {
                        Debug.LogError("GUIJugarReto: Me falta un escudo de un rival");
                    }
                }
    }

    // Actualiza el texto del marcador
    void ActualizarMarcadorGol()
    {
                // Each score label is replaced and punched only when its text differs: label 1
                // with two goals becomes 2 with a tween, an unchanged label is left still.
                string link=_golesAFavor.ToString();
                if (link.CompareTo(LabelGolesJugador.text) != 0)
                {
                    UtilidadesNGUI.PlayAllTweens(LabelGolesJugador.gameObject, true, true);
                    LabelGolesJugador.text = _golesAFavor.ToString();
                }

                string vink=_golesEnContra.ToString();
                if (vink.CompareTo(LabelGolesOponente.text) != 0)
                {
                    UtilidadesNGUI.PlayAllTweens(LabelGolesOponente.gameObject, true, true);
                    LabelGolesOponente.text = _golesEnContra.ToString();
                }

    }


    /// <summary>
    /// Plays both option icons out.
    /// </summary>
    void OcultarIconosAccion()
    {
                OcultarIconoAccion1();
                OcultarIconoAccion2();
    }

    void OcultarIconoAccion1()
    {
                UtilidadesNGUI.PlayAllTweens(IconoOpcion1, false, false);
    }

    void OcultarIconoAccion2()
    {
                UtilidadesNGUI.PlayAllTweens(IconoOpcion2, false, false);
    }

    /// <summary>
    /// A non-empty option text is upper-cased and slid in; an empty one slides the label out,
    /// leaving the old text on it.
    /// </summary>
    void MostrarOpcion1(string opcion1)
    {
                if (!string.IsNullOrEmpty(opcion1))
                {
                    LabelOpcion1.GetComponentInChildren<UILabel>().text = opcion1.ToUpper();
                    UtilidadesNGUI.PlayAllTweens(LabelOpcion1, true, false);
                }
                else
                {
                    UtilidadesNGUI.PlayAllTweens(LabelOpcion1, false, false);
                }
    }
    void MostrarOpcion2(string opcion2)
    {
                if (!string.IsNullOrEmpty(opcion2))
                {
                    LabelOpcion2.GetComponentInChildren<UILabel>().text = opcion2.ToUpper();
                    UtilidadesNGUI.PlayAllTweens(LabelOpcion2, true, false);
                }
                else
                {
                    UtilidadesNGUI.PlayAllTweens(LabelOpcion2, false, false);
                }
    }

    /// <summary>
    /// Fills a radial skill chart from a play's skills. Present skills get their order number in
    /// the fixed order ataque, defensa, moral, tecnica, velocidad, divided by how many are present.
    /// Example: defensa and velocidad give def 1 and vel 2 over 2, so 0.5 and 1.0. A null play
    /// zeroes the chart.
    /// </summary>
    void ActualizarBotonesRadiales(GameObject boton, Config.Jugada jugada, bool anim)
    {
                UIBotonRadialReto radial = boton.GetComponent<UIBotonRadialReto>();
                if (jugada != null && radial != null)
                {
                    int resultado = 0;
                    float atk, def, mor, tec, vel;
                    atk = def = mor = tec = vel = 0.0f;

                    Dictionary <string, bool> set_habi = new Dictionary<string,bool>();

                    foreach (string habilidad in jugada.habilidades)
                    {
                        // A repeated skill is logged and counted once.
                        if (set_habi.Remove(habilidad))
                        {
                            Debug.LogWarning("Ojo! Habilidad " + habilidad + " duplicada para la jugada " + jugada.idjugada);
                        }
                        set_habi.Add(habilidad, true);
                    }

                    if (set_habi.ContainsKey("ataque"))
                    {
                        ++resultado;
                        atk = resultado;
                    }

                    if (set_habi.ContainsKey("defensa"))
                    {
                        ++resultado;
                        def = resultado;
                    }

                    if (set_habi.ContainsKey("moral"))
                    {
                        ++resultado;
                        mor = resultado;
                    }

                    if (set_habi.ContainsKey("tecnica"))
                    {
                        ++resultado;
                        tec = resultado;
                    }

                    if (set_habi.ContainsKey("velocidad"))
                    {
                        ++resultado;
                        vel = resultado;
                    }

                    // With no known skills the divisor stays 0 and every value is 0.
                    float divisor = 0.0f;
                    if(resultado!=0)
                        divisor = 1.0f / resultado;

                    atk *= divisor;
                    def *= divisor;
                    mor *= divisor;
                    tec *= divisor;
                    vel *= divisor;

                    radial.Actualizar(atk, def, mor, tec, vel, anim);
                }
                else
                {
                    radial.Actualizar(0, 0, 0, 0, 0, anim);
                }
    }

    /// <summary>
    /// Shows the line's first play: its name, skill radial and remote icon from Config.CDN; the
    /// play id must exist in _jugadas.
    /// </summary>
    void MostrarOpcionesJugada1(Retos.LineaPartido linea)
    {
                Config.Jugada jugada = _jugadas[linea.acciones.idjugada1.idjugada];

                MostrarOpcion1(linea.acciones.idjugada1.nombre);
                ActualizarBotonesRadiales(BotonOpcion1, jugada, true);

                NGUITools.SetActive(IconoOpcion1, true);
                UIRemoteTexture tex = IconoOpcion1.GetComponent<UIRemoteTexture>();
                if (tex != null)
                {
                    tex.LoadTexture(Config.CDN, _jugadas[linea.acciones.idjugada1.idjugada].imagen);
                }
                UtilidadesNGUI.PlayAllTweensNoRec(IconoOpcion1, true, false);
    }

    /// <summary>
    /// Penalty left option on button 1, with a null play so the radial is cleared and the local
    /// left icon is used.
    /// </summary>
    void MostrarOpcionPenaltiIzquierdo()
    {
                Config.Jugada jugada = null;

                MostrarOpcion1(I18N.GetString("retos_penalti_izquierdo").ToUpper());
                ActualizarBotonesRadiales(BotonOpcion1, jugada, true);

                NGUITools.SetActive(IconoOpcion1, true);
                UITexture tex = IconoOpcion1.GetComponent<UITexture>();
                if (tex != null)
                {
                    tex.mainTexture = IconoPenaltyIzquierda;
                }
                UtilidadesNGUI.PlayAllTweensNoRec(IconoOpcion1, true, false);
    }

    /// <summary>
    /// Same as MostrarOpcionesJugada1 for the line's second play on button 2.
    /// </summary>
    void MostrarOpcionesJugada2(Retos.LineaPartido linea)
    {
                Config.Jugada jugada = _jugadas[linea.acciones.idjugada2.idjugada];

                MostrarOpcion2(linea.acciones.idjugada2.nombre);
                ActualizarBotonesRadiales(BotonOpcion2, jugada, true);

                NGUITools.SetActive(IconoOpcion2, true);
                UIRemoteTexture tex = IconoOpcion2.GetComponent<UIRemoteTexture>();
                if (tex != null)
                {
                    tex.LoadTexture(Config.CDN, _jugadas[linea.acciones.idjugada2.idjugada].imagen);
                }
                UtilidadesNGUI.PlayAllTweensNoRec(IconoOpcion2, true, false);
    }

    /// <summary>
    /// Penalty right option on button 2 with the local right icon.
    /// </summary>
    void MostrarOpcionPenaltiDerecho()
    {
                Config.Jugada jugada = null;

                MostrarOpcion2(I18N.GetString("retos_penalti_derecho").ToUpper());
                ActualizarBotonesRadiales(BotonOpcion2, jugada, true);

                NGUITools.SetActive(IconoOpcion2, true);
                UITexture tex = IconoOpcion2.GetComponent<UITexture>();
                if (tex != null)
                {
                    tex.mainTexture = IconoPenaltyDerecha;
                }
                UtilidadesNGUI.PlayAllTweensNoRec(IconoOpcion2, true, false);
    }

    /// <summary>
    /// An empty text hides the popup and returns 0; otherwise it starts the three-stage animation
    /// and returns the hold time, not the in and out tween times.
    /// </summary>
    float MostrarMensajePopup(string texto, float tiempo_sostenido)
    {
                if (string.IsNullOrEmpty(texto))
                {
                    NGUITools.SetActive(LabelMensaje, false);
                    return 0.0f;
                }

                NGUITools.SetActive(LabelMensaje, true);
                UILabel label = LabelMensaje.GetComponent<UILabel>();
                label.text = texto.ToUpper();

                StartCoroutine(RutinaAnimacionPopup(tiempo_sostenido));

                // Cuartos de sostenido ????
                return tiempo_sostenido;
    }

    /// <summary>
    /// Shows the last action's scoring on the chosen button in three punched steps. Example: 32
    /// after precision, a 25% time bonus of 8 and a rival score of 35 show 32, then 32 + 8, then 40
    /// vs 35, and the label is cleared after two seconds.
    /// </summary>
    IEnumerator RutinaNumeros(UILabel label)
    {
                int pbase = _puntuacionPrecision;
                int pprec = _puntuacionBonusTiempo - _puntuacionPrecision;
                int pfinal = _puntuacionBonusTiempo;
                int prival = _puntuacionRival;

                label.text = pbase.ToString();
                iTween.PunchScale(label.gameObject, new Vector3(-32, -32, 0), 0.5f);

                yield return new WaitForSeconds(0.6f);

                label.text = pbase.ToString() + " + " + pprec.ToString();
                iTween.PunchScale(label.gameObject, new Vector3(-32, -32, 0), 0.5f);

                yield return new WaitForSeconds(0.6f);

                label.text = pfinal.ToString() + " vs " + prival.ToString();
                iTween.PunchScale(label.gameObject, new Vector3(-32, -32, 0), 1.0f);

                yield return new WaitForSeconds(2.0f);

                label.text = string.Empty;
    }

    void ActivarNumeros(UILabel label)
    {
                StartCoroutine(RutinaNumeros(label));
    }


    /// <summary>
    /// Lights the skill flashes of a play's skills; a null play lights only the attack flash.
    /// </summary>
    void ActivarDestello(ContenedorDestellos destello, Config.Jugada jugada)
    {
                // Por defecto animamos el ataque, asi cuando no probamos flashes de jugada ...
                bool a = false;
                bool d = false;
                bool m = false;
                bool t = false;
                bool v = false;

                if (jugada!=null)
                {
                    for (int i=0; i<jugada.habilidades.Length; ++i)
                    {
                        switch (jugada.habilidades[i])
                        {
                            case "ataque": 
                                a = true;
                                break;
                            case "defensa":
                                d = true;
                                break;
                            case "velocidad":
                                v = true;
                                break;
                            case "tecnica":
                                t = true;
                                break;
                            case "moral":
                                m = true;
                                break;
                        }
                    }
                }
                else
                {
                    a = true;
                }

                // The flags are passed in the order ataque, defensa, moral, velocidad, tecnica.
                destello.Activar(a, d, m, v, t);
    }


    /// <summary>
    /// Opens the shield shop over the header offer; _compraActiva freezes the countdown and
    /// _seMostroTienda makes a later accepted header succeed.
    /// </summary>
    void MostrarTienda()
    {
                _seMostroTienda = true;
                _compraActiva = true;
                NGUITools.SetActive(VentanaCompra, true);
                // Every component under the window may react to OnConfigurar; none is required.
                VentanaCompra.BroadcastMessage("OnConfigurar", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Closes the shop and refreshes the header button label, since the shield count may have
    /// changed.
    /// </summary>
    void OcultarTienda()
    {
                NGUITools.SetActive(VentanaCompra, false);
                _compraActiva = false;
                ActualizarBotonOlla();
    }

    /// <summary>
    /// Header button handler: with enough shields for the cost it accepts the header and ends the
    /// countdown; otherwise it opens the shop.
    /// </summary>
    void OnBalonALaOlla()
    {
                // solo en win ...
                if (DatosJugador.Jugador.recursos.escudos >= _partido.escudosolla)
                {
                    _balonALaOllaSeleccionado = true;
                }
                else
                {
                    MostrarTienda();
                }
    }

    /// <summary>
    /// The button reads the throw label when shields cover the cost and the buy label otherwise.
    /// </summary>
    void ActualizarBotonOlla()
    {
                string key = "balonalaolla_comprar";
                if (DatosJugador.Jugador.recursos.escudos >= _partido.escudosolla)
                    key = "balonalaolla_lanzar";

                BalonALaOlla.LabelBoton.text = I18N.GetString(key).ToUpper();  
    }


    // Metodos para pedir las imagenes de cara de los personajes desde GUIAlineacion
    void GetImagenRival(Texture2D tex)
    {
                // A null texture leaves the photo as it was.
                if (tex != null)
                {
                    NGUITools.SetActive(FotoOponente, true);
                    UITexture image = FotoOponente.GetComponent<UITexture>();
                    image.mainTexture = tex;
                }
    }

    void GetImagenPerso(Texture2D tex)
    {
                if (tex != null)
                {
                    NGUITools.SetActive(FotoJugador, true);
                    UITexture image = FotoJugador.GetComponent<UITexture>();
                    image.mainTexture = tex;
                }
    }

    /// <summary>
    /// Activates both photo slots and copies the textures from the GUIAlineacion found under the
    /// StateManager; without one it logs an error.
    /// </summary>
    void PedirFotosJugadores()
    {
                NGUITools.SetActive(FotoJugador, true);
                NGUITools.SetActive(FotoOponente, true);
                GUIAlineacion alineacion = StateManager.Instance.GetComponentInChildren<GUIAlineacion>();
                if (alineacion != null)
                {
                    GetImagenPerso(alineacion.TexturaJugador);
                    GetImagenRival(alineacion.TexturaOponente);
                }
                else
                {
                    PRINOTRADebug.LogError("PedirFotosJugadores: No pude obtener GUIAlineacion");
                }
    }

    /// <summary>
    /// Showing the timer resets its color and alpha, restarts the precision marker at x 0 in both
    /// the tween position and the transform, and plays it forward. The narration container and both
    /// arrows follow the flag, and the container's tween time is returned.
    /// </summary>
    float MostrarMarcadorTiempo(bool show)
    {
                if (show)
                {
                    TemporizadorEvento.color = Color.white;
                    TemporizadorEvento.alpha = 255;

                    MarcadorPrecision.enabled = true;
                    MarcadorPrecision.Reset();

                    Vector3 pos = MarcadorPrecision.position;
                    pos.x = 0.0f;
                    MarcadorPrecision.position = pos;

                    pos = MarcadorPrecision.gameObject.transform.localPosition;
                    pos.x = 0.0f;
                    MarcadorPrecision.gameObject.transform.localPosition = pos;

                    MarcadorPrecision.PlayForward();
                }

                float t = UtilidadesNGUI.PlayAllTweens(ContenedorNarracion, show, show);

                UtilidadesNGUI.PlayAllTweens(FlechaDerecha, show, false);
                UtilidadesNGUI.PlayAllTweens(FlechaIzquierda, show, false);

                return t;
    }
    #endregion

    #region Logica

    /// <summary>
    /// MD5 of the five values joined by underscores, e.g. 3_8_12_0_1.
    /// </summary>
    string ObtenerHashSolucion(int id_rival, int id_personaje, int id_jugada, int id_opcion, int ganador)
    {
                string jsonsrc = string.Format("{0}_{1}_{2}_{3}_{4}", id_rival, id_personaje, id_jugada, id_opcion, ganador);
                return ComunRed.Md5Sum(jsonsrc);
    }

    /// <summary>
    /// Scores an action. Option 0 uses jugador11 against jugador21, option 1 jugador12 against
    /// jugador22. Example: 40 against 35, precision bonus 80 scales to 32, a 25% time bonus adds 8
    /// to reach 40, difference 5, a win since ties also win. An automatic choice zeroes the player
    /// scores and loses, but still reports the difference.
    /// </summary>
    bool ComprobarGanadorAccion(Retos.LineaPartido linea, int id_opcion, float tiempo_respuesta, float bonus_precision, out int diferencia, bool autofail)
    {
                diferencia = 0;
                if (linea.tipo == Retos.TipoLinea.ACCION)
                {
                    // With no precision bar the precision factor is 1; otherwise the config's
                    // bonus percent becomes a factor.
                    if (_partido.precision == 0)
                    {
                        bonus_precision = 1.0f;
                    }
                    else
                    {
                        bonus_precision /= 100.0f;
                    }
                    int puntos_1 = Mathf.RoundToInt(linea.acciones.jugador11);
                    int puntos_2 = Mathf.RoundToInt(linea.acciones.jugador21);
                    int puntosr_1 = Mathf.RoundToInt(linea.acciones.jugador12);
                    int puntosr_2 = Mathf.RoundToInt(linea.acciones.jugador22);

                    int puntos;
                    int puntosr;

                    if (id_opcion == 0)
                    {
                        puntos = puntos_1;
                        puntosr = puntos_2;
                    }
                    else 
                    {
                        puntos = puntosr_1;
                        puntosr = puntosr_2;
                    }

                    _puntuacionBase = puntos;

                    puntos = Mathf.RoundToInt(puntos * bonus_precision);

                    _puntuacionPrecision = puntos;

                    // Without a config the action is lost with a difference of 0.
                    if (Config.ConfigActual == null)
                    {
                        PRINOTRADebug.LogError ("No pude obtener la configuracion actual !");
                        return false;
                    }
                    float bonus_tiempo = Config.ConfigActual.config.GetBonusTiempo(tiempo_respuesta);
                    puntos += Mathf.RoundToInt((bonus_tiempo / 100.0f) * puntos);
                    _puntuacionBonusTiempo = puntos;

                    diferencia = puntos - puntosr;
                    _puntuacionRival = puntosr;

                    if (autofail)
                    {
                        _puntuacionBase = 0;
                        _puntuacionBonusTiempo = 0;

                        _puntuacionPrecision = 0;
                        return false;
                    }
                    else
                    {
                    	return (diferencia >= 0);
                    }
                }
                else
                {
                    PRINOTRADebug.LogError("ComprobarGanadorAccion: La linea no es de tipo accion " + linea.tipo);
                    return false;
                }
    }

    /// <summary>
    /// True when one side can no longer be caught in a round of penalties_por_jugador kicks each.
    /// Example: 1-3 after four kicks each gives the player at most 1 + 1 = 2, below 3, so true.
    /// </summary>
    bool ComprobarTandaPenaltis(int penaltis_por_jugador, int favor, int lanzados_favor, int contra, int lanzados_contra)
    {
                if (((penaltis_por_jugador - lanzados_favor) + favor) < contra)
                {
                    return true;
                }

                if (((penaltis_por_jugador - lanzados_contra) + contra) < favor)
                {
                    return true;
                }

                return false;
    }

    /// <summary>
    /// Decides a simulated kick by skill comparison, with ties going to the kicker. Kick 0 compares
    /// attack with defence; kicks 1 and 2 compare technique, or speed, against one of two skills
    /// chosen by coin flip; kick 3 compares morale; kick 4 and sudden death are coin flips; any
    /// other index misses.
    /// </summary>
    bool ComprobarMarcaPenalti(bool propio, int penalti, Jugador_Habilidades hab_jugador, Jugador_Habilidades hab_rival, bool muerte_subita)
    {   
                bool nova = UnityEngine.Random.Range(0, 2) != 0;

                Debug.Log ("Comprueba penalti " + penalti +" propio " + propio);

                if (muerte_subita)
                {
                    return nova;
                }

                switch (penalti)
                {
                    case 0:
                        return propio?hab_jugador.ataque>=hab_rival.defensa:hab_rival.ataque>=hab_jugador.defensa;
                    case 1:
                        if (propio)
                        {
                            return nova?hab_jugador.tecnica>=hab_rival.tecnica:hab_jugador.tecnica>=hab_rival.velocidad;
                        }
                        else
                        {
                            return nova?hab_rival.tecnica >= hab_jugador.tecnica : hab_rival.tecnica >= hab_jugador.velocidad;
                        }
                    case 2:
                        if (propio)
                        {
                            return nova?hab_jugador.velocidad>=hab_rival.velocidad:hab_jugador.velocidad>=hab_rival.moral;
                        }
                         else
                        {
                            return nova?hab_rival.velocidad >= hab_jugador.velocidad : hab_rival.velocidad >= hab_jugador.moral;
                        }
                    case 3:
                        return propio ? hab_jugador.moral >= hab_rival.moral : hab_rival.moral >= hab_jugador.moral;
                    case 4:
                        return propio ? nova : nova;
                    default:
                        return false;
                }
    }

    /// <summary>
    /// In sudden death the player takes every own kick. In regular time the player takes at most
    /// one own kick, and only a decisive one: it checks whether scoring while the rival then
    /// misses, or missing while the rival then scores, would end the round. Example: 3-3 after four
    /// kicks each makes the fifth kick the player's, since 4-3 would end it.
    /// </summary>
    bool ComprobarLanzamientoPropio(bool propio, int penalti, bool muerte_subita)
    {
                bool sacamos = false;
                if (muerte_subita)
                {
                    return propio;
                }

                if (propio && !_jugadorLanzoPenalti)
                {
                    // Simulamos si mamamos un penalti de la tanda, metiendole uno mas a los que llevamos lanzados
                    bool check_tanda1 = ComprobarTandaPenaltis(5, _penaltisAFavor + 1, _penaltisLanzadosFavor + 1, _penaltisEnContra, _penaltisLanzadosContra + 1);
                    if (check_tanda1)
                    {
                        sacamos = true;
                    }

                    // Comprobamos mamada de acierto
                    bool check_tanda2 = ComprobarTandaPenaltis(5, _penaltisAFavor, _penaltisLanzadosFavor + 1, _penaltisEnContra + 1, _penaltisLanzadosContra + 1);
                    if (check_tanda2)
                    {
                        sacamos = true;
                    }
                }

                return sacamos;
    }

    /// <summary>
    /// Callback for boss and challenge results. It sets _partidoFinalizado first so FinalPartido
    /// proceeds even on error; on success it stores the result, copies new skills and team into the
    /// player data, updates missions and deletes the pending-result keys.
    /// </summary>
    void SetResultadoPartido(ErrorRedBase error, ResolucionTrabajo status)
    {
                _partidoFinalizado = true;
                if (error.isOK)
                {
                    if (status != null)
                    {
                        Retos.ResultadoPartido = status;

                        // Por ahora adjuntamos el status a los datos del jugador ...
                        if (status.nuevashabilidades != null)
                        {
                            DatosJugador.Jugador.habilidades = status.nuevashabilidades;
                        }
                        if (status.nuevoequipo != null)
                        {
                            DatosJugador.Jugador.equipo = status.nuevoequipo;
                            if (DatosJugador.Jugador.equipamiento != null)
                            {
                                // Actualiza el equipamiento con el equipo !
                                DatosJugador.Jugador.equipamiento.ActualizarEquipados(DatosJugador.Jugador.equipo);
                            }
                        }

                        DatosJugador.ObtenerDatosJugador().SetResultadoPartido(status);
                        DatosJugador.ObtenerDatosJugador().ActualizarMisionesPendientes(status.misionesactualizadas);

                        // Este partido ya esta enviado
                        PlayerPrefs.DeleteKey("PartidoRetoActual");
                        PlayerPrefs.DeleteKey("PartidoBossActual");
                    }
                    else
                    {
                        PRINOTRADebug.LogError("SetResultadoPartido: null data !");
                    }
                }
                else
                {
                    PRINOTRADebug.LogError(string.Format("Error resolviendo partido ({1}): {0}", error.codigo, error.mensaje));
                }
    }

    /// <summary>
    /// Callback for league results: stores the rewards, or an empty result when there are none,
    /// advances the league round with goals plus penalties for each side, copies new skills and
    /// resources, and deletes the pending league key.
    /// </summary>
    void SetResultadoPartidoLiga(ErrorRedBase error, Liga.DatosAvanceJornada datosJornada)
    {
                _partidoFinalizado = true;
                if (error.isOK)
                {
                    Retos.ResultadoPartido = datosJornada.recompensas != null ? datosJornada.recompensas : new ResolucionTrabajo();

                    // Avanzamos la jornada !
                    DatosJugador.Jugador.liga.AvanzarJornada(
                                                                        Retos.HistorialPartido.golesfavor+Retos.HistorialPartido.penaltisfavor, 
                                                                        Retos.HistorialPartido.golescontra+Retos.HistorialPartido.penaltiscontra,
                                                                        datosJornada
                                                                    );

                    // Ponemos nuevos datos persistentes
                    if (datosJornada.nuevashabilidades != null)
                    {
                        DatosJugador.Jugador.habilidades = datosJornada.nuevashabilidades;
                        if(datosJornada.nuevashabilidades!=null)
                            Debug.Log("Poniendo nuevas habilidades !"+datosJornada.nuevashabilidades.hpuntos);
                    }
                    if (datosJornada.nuevosrecursos != null)
                    {
                        DatosJugador.Jugador.recursos = datosJornada.nuevosrecursos;
                        DatosJugador.ObtenerDatosJugador().ResetRecargas();
                    }

                    // Este partido ya esta enviado
                    PlayerPrefs.DeleteKey("PartidoLigaActual");
                }
                else
                {
                    PRINOTRADebug.LogError(string.Format("Error resolviendo partido de liga ({1}): {0}", error.codigo, error.mensaje));
                }
    }


    /// <summary>
    /// Encrypts the score string with CryptoManager. The id is the boss job id when it is 0 or
    /// more, else the match id; e.g. match 12 with 2-1 and no penalties gives 12_2:1_0:0 before
    /// encryption.
    /// </summary>
    string CalcularResultadoCifrado()
    {
                string token = "{0}_{1}:{2}_{3}:{4}";
                int id_partido = (Retos.IdTrabajo >= 0 ? Retos.IdTrabajo : Retos.PartidoJugado.idpartido);
                string bruto = string.Format(token, id_partido, _golesAFavor, _golesEnContra, _penaltisAFavor, _penaltisEnContra);
                return PRINOTRA.CryptoManager.Encrypt(bruto, PRINOTRA.CryptoManager.GlobalKey);
    }

    /// <summary>
    /// MD5 of the global key, both character ids, the match id, the score, the actions won and lost
    /// and the penalty score, in the order of the format placeholders.
    /// </summary>
    string CalcularFirmaCifrada()
    {
                // Si el partido es de boss, usamos su id trabajo, si no el del partido del reto, ya que este no tiene ...
                int id_partido = (Retos.IdTrabajo >= 0 ? Retos.IdTrabajo : Retos.PartidoJugado.idpartido);

                string token = "{0}_{1}_{2}_{7}_{3}:{4}_{5}_{6}_{8}:{9}";
                string bruto = string.Format(token, PRINOTRA.CryptoManager.GlobalKey, Retos.RivalSeleccionado.idpersonaje, ComunRed.IdPersonaje, _golesAFavor, _golesEnContra, _eventosGanados, _eventosPerdidos, id_partido, _penaltisAFavor, _penaltisEnContra);
                return ComunRed.Md5Sum(bruto);
    }

    /// <summary>
    /// Serializes the object to JSON, encrypts it and saves it in PlayerPrefs at once.
    /// </summary>
    void GuardarCifrado(string key, object obj)
    {
                string output = PRINOTRA.CryptoManager.Encrypt(JsonWriter.Serialize(obj), PRINOTRA.CryptoManager.GlobalKey);
                PlayerPrefs.SetString(key, output);
                PlayerPrefs.Save();
    }

    /// <summary>
    /// Builds the match summary and signature, stores an encrypted copy under the key for the match
    /// kind, and starts the matching network request: boss when IdTrabajo is 0 or more, league when
    /// IdLiga is above 0, otherwise a challenge with the selected tournament. Each copy stays
    /// stored until its callback deletes the key after a successful response.
    /// </summary>
    void EnviarDatosPartido()
    {
                // DataSet para consulta su datos
                Retos.DataSetPartido dataset = new Retos.DataSetPartido();
                dataset.ganadas = _eventosGanados;
                dataset.perdidas = _eventosPerdidos;
                dataset.golesfavor = _golesAFavor;
                dataset.golescontra = _golesEnContra;
                dataset.penaltisfavor = _penaltisAFavor;
                dataset.penaltiscontra = _penaltisEnContra;
                dataset.puntos_acumulados = _puntosAcumulados;
                // Example: four actions with 5 s each and 8 s spent in total give 8 / 20 = 0.4.
                dataset.respuesta_acumulado = _respuestaAcumulada / (_accionesTotales * TiempoRespuestaEvento); // valor porcentual, siempre hay que dividirlo sobre el total.
                Retos.HistorialPartido = dataset;

                // Cifrado (solo es para que no lo miren por encima ...)
                string src_cifrado = CalcularResultadoCifrado();
                string src_firma = CalcularFirmaCifrada();

                
                // DataSet para guardar en PlayerPrefs
                Retos.DatosFinPartido ds_storage = new Retos.DatosFinPartido();
                ds_storage.resultado = src_cifrado;
                ds_storage.firma = src_firma;
                ds_storage.balonalaolla = _balonALaOllaSeleccionado;
                ds_storage.partido = dataset;

                if (Retos.IdTrabajo >= 0)
                {
                    ds_storage.idpartido = Retos.IdTrabajo;
                    ds_storage.tocacopa = false;
                    ds_storage.idtorneo = -1;

                    GuardarCifrado("PartidoBossActual", ds_storage);
                    StartCoroutine(UtilidadesRedCarrera.SetTrabajoFinal(Retos.IdTrabajo, src_cifrado, src_firma, dataset, _balonALaOllaSeleccionado, SetResultadoPartido));
                }
                else if (Retos.IdLiga > 0)
                {
                    ds_storage.idpartido = _partido.idpartido;
                    ds_storage.idtorneo = Retos.IdLiga;
                    ds_storage.tocacopa = DatosJugador.Jugador.liga.tocacopa;
                    GuardarCifrado("PartidoLigaActual", ds_storage);
                    StartCoroutine(UtilidadesRedLigas.SetPartido(_partido.idpartido, Retos.IdLiga, DatosJugador.Jugador.liga.tocacopa, src_cifrado, src_firma, dataset,_balonALaOllaSeleccionado, SetResultadoPartidoLiga));
                }
                else
                {
                    ds_storage.idpartido = _partido.idpartido;
                    ds_storage.idtorneo = Torneos.TorneoSeleccionado != null ? Torneos.TorneoSeleccionado.idtorneo : -1;
                    ds_storage.tocacopa = false;
                    GuardarCifrado("PartidoRetoActual", ds_storage);
                    StartCoroutine(UtilidadesRedRetos.SetPartido(_partido.idpartido, Torneos.GetId(), src_cifrado, src_firma, dataset,_balonALaOllaSeleccionado, SetResultadoPartido));
                }
                
    }

    /// <summary>
    /// Rolls for a goal after an action. The threshold is the side's running percentage plus
    /// ProbabilidadGolBase plus the config increment for the absolute difference. Example: 25 + 25
    /// + 5 gives a 55% chance. The sum of the last two is returned so the caller can raise the
    /// side's percentage.
    /// </summary>
    bool ComprobarProbabilidadGol(float prob_base, int diferencia, out float incremento_total)
    {
                diferencia = Mathf.Abs(diferencia);
                float inc_diferencial = Config.ConfigActual.config.GetIncrementoDiferencial(diferencia);
                incremento_total = this.ProbabilidadGolBase + inc_diferencial;
                float test_random = UnityEngine.Random.Range(0.0f, 100.0f);
                return (test_random <= prob_base + incremento_total);
    }

    /// <summary>
    /// Percentage from the marker's distance to the centre: with from x -200, to x 200 and position
    /// 50 the result is (1 - 50/200) * 100 = 75; the centre gives 100 and the edge 0.
    /// </summary>
    float GetPrecision()
    {
                float lim1 = Mathf.Abs(MarcadorPrecision.from.x);
                float lim2 = Mathf.Abs(MarcadorPrecision.to.x);
                float limite = Mathf.Min(lim1, lim2);

                float point = Mathf.Abs(MarcadorPrecision.position.x);
                float precision = point / limite;

                float precisionP = ((1.0f - precision)) * 100.0f;
                return precisionP;
    }

    /// <summary>
    /// Resolves a chosen action: picks the play, scores it with the precision bonus, counts a win
    /// or a loss, rolls for a goal on that side and raises that side's goal chance. The caller
    /// passes the response time before this zeroes the countdown, e.g. 5 - 3.2 = 1.8 s.
    /// </summary>
    void SeleccionaOpcion(Retos.LineaPartido linea, int opcion, float tiempoRespuesta)
    {
                _opcionEscogida = true;
                _segundosEvento = 0.0f;
                _golPropio = false;

                _ultimoGanado = false;
                _respuestaAcumulada += tiempoRespuesta;

                int dif;

                float pre_p = GetPrecision();
                // The precision percentage is floored before the config lookup.
                float bonus_precision = Config.ConfigActual.config.GetBonusPrecision(Mathf.FloorToInt(pre_p));

                if (opcion == 0)
                {
                    _ultimaJugada = _jugadas[linea.acciones.idjugada1.idjugada];
                }
                else
                {
                    _ultimaJugada = _jugadas[linea.acciones.idjugada2.idjugada];
                }

                bool ganado = ComprobarGanadorAccion(linea, opcion, tiempoRespuesta, bonus_precision, out dif, _autoFail);
                _autoFail = false;
                float incremento;

                // The difference is added even for an automatic choice, which loses regardless.
                _puntosAcumulados += dif;

                if (ganado)
                {
                    _eventosGanados += 1;
                    _ultimoGanado = true;
                    if (ComprobarProbabilidadGol(_porcentajeGolJugador, dif, out incremento))
                    {
                        _ultimoGol = true;
                        ++_golesAFavor;
                        // A goal from a play with gol 1 is a personal goal, celebrated right after
                        // the result.
                        if (_ultimaJugada.gol == 1)
                        {
                            _golPropio = true;
                        }
                    }
                    else
                    {
                        _ultimoGol = false;
                    }
                    _porcentajeGolJugador += incremento;
                }
                else
                {
                    _eventosPerdidos += 1;
                    _ultimoGanado = false;
                    if (ComprobarProbabilidadGol(_porcentajeGolOponente, dif, out incremento))
                    {
                        _ultimoGol = true;
                        ++_golesEnContra;
                    }
                    else
                    {
                        _ultimoGol = false;
                    }        
                    _porcentajeGolOponente += incremento;
                }
                _accionesRestantes -= 1;
    }

    #endregion

    #region Botones

    /// <summary>
    /// Button 1: left side while a penalty waits, else the first action option.
    /// </summary>
    public void SeleccionarOpcion1()
    {
                if (_estadoPenalti==EstadoPenalti.LISTO)
                {
                    PenaltiIzquierda();
                }
                else
                {
                    Opcion1();
                }
    }

    /// <summary>
    /// Takes the left side once the buttons are open: captures the marker's precision, stops the
    /// marker and hides the other option. RutinaLanzamientoPenaltis sees the state change and plays
    /// the kick.
    /// </summary>
    void PenaltiIzquierda()
    {
                if (_desbloquearBotones)
                {
                    _desbloquearBotones = false;
                    _estadoPenalti = EstadoPenalti.IZQUIERDA;
                    _precisionPenalti = GetPrecision();

                    MarcadorPrecision.enabled = false;

                    MostrarOpcion2(string.Empty);
                    ActualizarBotonesRadiales(BotonOpcion2, null, true);
                    OcultarIconoAccion2();

                    ActivarDestello(DestellosIzquierda, null);

                    TemporizadorEvento.color = ColorEmpate;
                    TemporizadorEvento.alpha = 255;

                    NGUITools.PlaySound(SonidoBotonJugar);

                    iTween.PunchScale(BotonOpcion1, new Vector3(0.5f, 0.5f, 0), 1.0f);
                }
    }

    /// <summary>
    /// Takes the first option once the buttons are open. SeleccionaOpcion runs before
    /// ActivarNumeros so the breakdown fields are set, and ReproducirEventoAccion then starts the
    /// result routine.
    /// </summary>
    void Opcion1()
    {
                Retos.LineaPartido linea = GetLineaActual();
                if (linea!=null)
                {
                    if (linea.tipo == Retos.TipoLinea.ACCION)
                    {
                        if (_desbloquearBotones)
                        {
                            _desbloquearBotones = false;

                            MarcadorPrecision.enabled = false;

                            MostrarOpcion2(string.Empty);
                            ActualizarBotonesRadiales(BotonOpcion2, null, true);
                            OcultarIconoAccion2();

                            SeleccionaOpcion(linea, 0, TiempoRespuestaEvento - _segundosEvento);
                            ActivarDestello(DestellosIzquierda, null);

                            ActivarNumeros(LabelNumerosOpcion1);

                            TemporizadorEvento.color = ColorEmpate;
                            TemporizadorEvento.alpha = 255;

                            ReproducirEventoAccion();

                            NGUITools.PlaySound(SonidoBotonJugar);

                            iTween.PunchScale(BotonOpcion1, new Vector3(0.5f, 0.5f, 0), 1.0f);
                        }
                    }
                }
    }

    /// <summary>
    /// Button 2: right side while a penalty waits, else the second action option.
    /// </summary>
    public void SeleccionarOpcion2()
    {
                if (_estadoPenalti==EstadoPenalti.LISTO)
                {
                    PenaltiDerecha();
                }
                else
                {
                    Opcion2();
                }
    }


    /// <summary>
    /// Same as PenaltiIzquierda for the right side and button 2.
    /// </summary>
    void PenaltiDerecha()
    {
                if (_desbloquearBotones)
                {
                    _desbloquearBotones = false;
                    _estadoPenalti = EstadoPenalti.DERECHA;
                    _precisionPenalti = GetPrecision();

                    MarcadorPrecision.enabled = false;

                    MostrarOpcion1(string.Empty);
                    ActualizarBotonesRadiales(BotonOpcion1, null, true);
                    OcultarIconoAccion1();

                    ActivarDestello(DestellosDerecha, null);

                    TemporizadorEvento.color = ColorEmpate;

                    NGUITools.PlaySound(SonidoBotonJugar);

                    iTween.PunchScale(BotonOpcion2, new Vector3(0.5f, 0.5f, 0), 1.0f);
                }
    }
    /// <summary>
    /// Same as Opcion1 for the second option, except that the flash lights the chosen play's
    /// skills.
    /// </summary>
    void Opcion2()
    {
                Retos.LineaPartido linea = GetLineaActual();
                if (linea!=null && linea.tipo==Retos.TipoLinea.ACCION)
                {
                    if (_desbloquearBotones)
                    {
                        _desbloquearBotones = false;

                        MarcadorPrecision.enabled = false;

                        MostrarOpcion1(string.Empty);
                        ActualizarBotonesRadiales(BotonOpcion1, null, true);
                        OcultarIconoAccion1();

                        SeleccionaOpcion(linea, 1, TiempoRespuestaEvento - _segundosEvento);
                        ActivarDestello(DestellosDerecha, this._ultimaJugada);

                        ActivarNumeros(LabelNumerosOpcion2);

                        TemporizadorEvento.color = ColorEmpate;

                        ReproducirEventoAccion();

                        NGUITools.PlaySound(SonidoBotonJugar);

                        iTween.PunchScale(BotonOpcion2, new Vector3(0.5f, 0.5f, 0), 1.0f);
                    }
               }
    }

    #endregion

    #region Tutorial
    /// <summary>
    /// Shows the seconds spent so far with three decimals, capped at TiempoRespuestaEvento: 5 -
    /// 3.25 shows 1.750''. punch pulses the label on whole-second ticks.
    /// </summary>
    public void ActualizarTemporizadorEvento(bool punch)
    {
                TemporizadorEvento.text = string.Format("{0:F3}''", Mathf.Min((TiempoRespuestaEvento - _segundosEvento), TiempoRespuestaEvento));

                if(punch)
                	iTween.PunchScale(TemporizadorEvento.gameObject, new Vector3(10.0f, 10.0f, 0), 0.5f);
    }
    /// <summary>
    /// Lets RutinaEventoTutorial finish its wait and hides the button against a second press.
    /// </summary>
    public void OnBotonContinuarTutorial()
    {
                _tutorialSkip = true;
                NGUITools.SetActive(BotonTutorial, false);
    }

    public void OcultarTutorial()
    {
                NGUITools.SetActive(PanelTutorial.gameObject, false);
    }
    #endregion
}
