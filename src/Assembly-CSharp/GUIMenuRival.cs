/*
 * Drives the rival-selection window. On entering the state it blanks every rival cell and requests
 * the rival list for the current tournament id. At the same time a cooldown coroutine spins the
 * spinner and hides the reload label. When the reply arrives the list is stored and cells are
 * filled in order, and cells beyond the list are hidden. Cell buttons give a row and column, which
 * become a row-major index into the stored list, and the picked rival is written to Retos before
 * the window animates out and the state changes.
 */
using System;
using System.Collections;
using UnityEngine;
using static Retos;


public class GUIMenuRival : GUIEstadoBase
{
    public Texture2D TexturaNoJugador;

    public int RivalesFilas = 2;
    /// <summary>
    /// Row width used to turn a (row, col) pair into a list index; with 3 columns, cell (1, 2) maps
    /// to 1*3+2 = 5.
    /// </summary>
    public int RivalesColumnas = 3;

    /// <summary>
    /// True from the start of a reload until the cooldown coroutine ends; DoReloadList does nothing
    /// while it is set.
    /// </summary>
    bool _pidiendoListaRivales = false;
    /// <summary>
    /// Last list received; stays null until the first successful reply, and ObtenerRival returns
    /// null while it is null.
    /// </summary>
    Rival[] _listadoRivales = null;

    // Prefabs
    public GameObject Ventana;
    /// <summary>
    /// Cell i is filled from rival i of the list, so this order must match the index built by
    /// ObtenerIndiceRival.
    /// </summary>
    public GameObject[] CeldasRivales; // Row major order
    public GameObject BotonCerrar;
    public GameObject BotonRecargar;
    public GameObject Spinner;
    public GameObject LabelRecargar;

        // Colores
    public Color ColorFacil;
    public Color ColorNormal;
    public Color ColorDesafiante;
    public Color ColorImbatible;

    UIButtonTween _btnTweenCerrar = null;
    

        /// <summary>
        /// Looked up from the Spinner in BeginState, before DoReloadList starts the cooldown that
        /// enables, plays and resets it.
        /// </summary>
        TweenRotationAlternative _spinnerRotation;

    /// <summary>
    /// Seconds that reloading stays blocked and the spinner turns, counted from the request and not
    /// from the reply.
    /// </summary>
    public float DelayRecarga = 10f;

    void MostrarBotonRecargar(bool show)
    {
        NGUITools.SetActive(BotonRecargar, show);
    }

    public override void Start()
    {
        base.Start();
    }

    void ReloadList()
    {
        DoReloadList();
    }

    /// <summary>
    /// On success the stored list is replaced and the cells are redrawn. On failure the error text
    /// is queued as a message and the cells stay hidden as DoReloadList left them.
    /// </summary>
    void RecibirListaRivales(ErrorRedBase error, ListaRivales listado)
    {
        if ((listado != null) && error.isOK)
        {
            _listadoRivales = listado.rivales;
                        ActualizarListaRivales();
        }
        else
        {
            ColaMensajes.EncolarMensajeBasico("ERROR", error.mensaje);
        }


        
    }

        /// <summary>
        /// Runs alongside the request and undoes its three changes after DelayRecarga seconds. The
        /// flag is set before the first yield, so it is already true when DoReloadList returns.
        /// </summary>
        IEnumerator RutinaRecargaRivales()
        {
            _pidiendoListaRivales = true;
            _spinnerRotation.enabled = true;
            _spinnerRotation.Play(true);
            NGUITools.SetActive(LabelRecargar, false);
            yield return new WaitForSeconds(DelayRecarga);
            NGUITools.SetActive(LabelRecargar, true);
            _pidiendoListaRivales = false;
            _spinnerRotation.Reset();
            _spinnerRotation.enabled = false;
        }

        /// <summary>
        /// GetComponentInChildren skips inactive objects by default, so each cell is switched on
        /// just long enough to reset its texture to the placeholder, then hidden until a reply
        /// fills it.
        /// </summary>
        void DoReloadList(bool primera_vez = false)
        {
            if (!_pidiendoListaRivales)
            {
                for (int i = 0; i < CeldasRivales.Length; i++)
                {
                    NGUITools.SetActive(CeldasRivales[i], true);
                    UITexture crut = CeldasRivales[i].GetComponentInChildren<UITexture>();
                    if (crut != null)
                    {
                        crut.mainTexture = TexturaNoJugador;
                        crut.MarkAsChanged();
                    }
                    NGUITools.SetActive(CeldasRivales[i], false);
                }
                StartCoroutine(RutinaRecargaRivales());
                // The reply is handled by RecibirListaRivales.
                StartCoroutine(UtilidadesRedRetos.GetRivales(Torneos.GetId(), RecibirListaRivales));
            }
        }

    IEnumerator EnableDelayed(UITexture cmp, float time)
    {
        yield return new WaitForSeconds(time);
        cmp.enabled = true;
    }

    /// <summary>
    /// Cell i shows rival i, and cells past the end of the list are hidden; a list of 4 fills cells
    /// 0 to 3 and hides 4 and 5. RecibirListaRivales sets _listadoRivales just before calling this.
    /// </summary>
    void ActualizarListaRivales()
    {
        for (int i = 0; i < CeldasRivales.Length; i++)
        {
            GameObject o = CeldasRivales[i];
            if (i < _listadoRivales.Length)
            {
                Rival rival = _listadoRivales[i];
                NGUITools.SetActive(o, true);
				UtilidadesNGUI.PlayAllTweens(o, true, true);

                

                // Textos
                UILabel[] cmpsTextLabel = o.GetComponentsInChildren<UILabel>();
                
                // Labels are matched by GameObject name; labels with any other name are left
                // untouched.
                foreach (UILabel textlabel in cmpsTextLabel)
                {
                    switch (textlabel.name)
                    {
                        case "LabelPosicion":
                            // The position is only shown inside a tournament, and a null position
                            // prints as 0.
                            if (Torneos.GetId() != null)
                            {
								int posicion = rival.posicion ?? 0;
								textlabel.text = string.Format("{0}: {1}º", I18N.GetString("retos_posicion").ToUpper(), posicion) ;
                            }
                            else
                            {
                                textlabel.text = string.Empty;
                            }
                            break;
                        case "LabelNombre":
                            textlabel.text = rival.nombre.ToUpper();
                            break;
                        case "LabelNivel":
                            // The raw level is cast to the enum; any value outside the first three
                            // cases, including unknown ones, shows as the unbeatable level.
                            NivelDesafio nivel = (NivelDesafio)rival.niveldesafio;
                            switch (nivel)
                            {
                                case NivelDesafio.FACIL:
                                    textlabel.text = I18N.GetString("nivel_facil").ToUpper();
                                    textlabel.color = ColorFacil;
                                    break;
                                case NivelDesafio.NORMAL:
                                    textlabel.text = I18N.GetString("nivel_normal").ToUpper();
                                    textlabel.color = ColorNormal;
                                    break;
                                case NivelDesafio.DESAFIANTE:
                                    textlabel.text = I18N.GetString("nivel_desafiante").ToUpper();
                                    textlabel.color = ColorDesafiante;
                                    break;
                                case NivelDesafio.IMBATIBLE:
                                default:
                                    textlabel.text = I18N.GetString("nivel_imbatible").ToUpper();
                                    textlabel.color = ColorImbatible;
                                    break;
                            }
                            break;
                    }
                }

                // Escudo
                UIEscudoConfigurable escudocmp = o.GetComponentInChildren<UIEscudoConfigurable>();
                if (escudocmp != null)
                {
                    // An image shield takes priority over the JSON description; with neither, the
                    // shield keeps whatever it showed before.
                    if (rival.imagenescudo != null)
                    {
                        escudocmp.Configurar(rival.imagenescudo);
                    }
                    else
                    {
                        if (rival.jsonescudo != null)
                        {
                            escudocmp.Configurar(rival.jsonescudo);
                        }
                    }
                }
            }
            else
            {
                NGUITools.SetActive(o, false);
            }
        }
    }

    /// <summary>
    /// With 3 columns, row 1 and col 0 give index 3.
    /// </summary>
    int ObtenerIndiceRival(int row, int col)
    {
        return row * RivalesColumnas + col;
    }

    /// <summary>
    /// Returns null before any list has arrived or when the index is past the end, e.g. cell 5 with
    /// only 4 rivals.
    /// </summary>
    Rival ObtenerRival(int row, int col)
    {
        if (_listadoRivales != null)
        {
            int i = ObtenerIndiceRival(row, col);
            if (i < _listadoRivales.Length)
            {
                return _listadoRivales[ObtenerIndiceRival(row, col)];
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Retos data is cleared before the choice is stored, so an empty cell leaves the selection
    /// null; the window then animates out.
    /// </summary>
    void SelectRival(int row, int col)
    {
        Retos.LimpiarDatos();
        Retos.RivalSeleccionado = ObtenerRival(row, col);
        ReturnSelected();
    }

    /// <summary>
    /// The six cell handlers map 1 to 3 onto the top row and 4 to 6 onto the bottom row.
    /// </summary>
    void SelectRival1()
    {
        SelectRival(0, 0);
    }

    void SelectRival2()
    {
        SelectRival(0, 1);
    }

    void SelectRival3()
    {
        SelectRival(0, 2);
    }

    void SelectRival4()
    {
        SelectRival(1, 0);
    }

    void SelectRival5()
    {
        SelectRival(1, 1);
    }

    void SelectRival6()
    {
        SelectRival(1, 2);
    }

    /// <summary>
    /// Plays the window tweens with the opposite flag to BeginState and waits the returned time. It
    /// then goes back to the previous state outside a tournament, or to tournament selection inside
    /// one.
    /// </summary>
    IEnumerator ReturnToPreviousAnim()
    {
        float time = UtilidadesNGUI.PlayAllTweensNoRec(Ventana, false);
        yield return new WaitForSeconds(time);
        if (Torneos.GetId() == null)
        {
            StateManager.Instance.currentState = StateManager.Instance.prevState;
        }
        else
        {
            StateManager.Instance.currentState = "GUISeleccionarTorneo";
        }
    }

    /// <summary>
    /// Same exit animation, but inside a tournament the next state is GUISeleccionarRival.
    /// </summary>
    IEnumerator SelectCharacter()
    {
        float time = UtilidadesNGUI.PlayAllTweensNoRec(Ventana, false);
        yield return new WaitForSeconds(time);
        if (Torneos.GetId() == null)
        {
            StateManager.Instance.currentState = StateManager.Instance.prevState;
        }
        else
        {
            StateManager.Instance.currentState = "GUISeleccionarRival";
        }
    }

    void ReturnToPrevious()
    {
        // Started by method name, so the coroutine must keep exactly this name.
        StartCoroutine("ReturnToPreviousAnim");
    }

    void ReturnSelected()
    {
        StartCoroutine("SelectCharacter");
    }

    /// <summary>
    /// Stopping all coroutines ends any cooldown left from an earlier visit, which never reached
    /// its reset, so the flag is cleared by hand. The reload button is only offered outside a
    /// tournament.
    /// </summary>
    public override void BeginState()
    {
        base.BeginState();
        StopAllCoroutines();
        _pidiendoListaRivales = false; // Si entras de nuevo nada esté enganchado
        _spinnerRotation = Spinner.GetComponentInChildren<TweenRotationAlternative>();
        MostrarBotonRecargar(Torneos.GetId() == null);
        DoReloadList(true);
        UtilidadesNGUI.PlayAllTweensNoRec(Ventana, true);
    }
}
