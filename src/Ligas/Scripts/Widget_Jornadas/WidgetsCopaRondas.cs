/*
 * Shows a cup as one tab per round plus the list of that round's matches, and drives the play
 * button through each round. Asignar rebuilds the tabs only for a different league, picks the
 * round to show and requests a refresh. Refreshes are deferred through Update and an end-of-frame
 * coroutine, and they rebuild only while matches are not animating and the cup's change flag is
 * set. OnJugar branches on a three-value substate: animate the round's matches, send the player to
 * their own match, or start UtilidadesRedLigas.CompletarRonda, whose callback advances the
 * player's league and forces the controller to reconfigure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetsCopaRondas : PanelLiga
{
    /// <summary>
    /// Falto_Yo is set when FaltanEquiposPorJugar is false or when the match animation ends;
    /// Jugando lasts for the animation and blocks deferred refreshes.
    /// </summary>
    enum EJornadaLigaSubestados
    {
        Sin_Empezar,
        Jugando,
        Falto_Yo
    }

    public UITable grListado;
    public UIDraggablePanel pnListado;
    public GameObject PrefabPartidoLiga;
    public GameObject CartelJugando;

    public UITable grTabs;
    public GameObject PrefabBotonClasificacion;
    
    public UILabel lbRondaPendiente;

    /// <summary>
    /// Index into copa.partidos of the round on screen; it can differ from copa.rondaactual after
    /// the user picks another tab.
    /// </summary>
    private int rondaVisualizada;

    /// <summary>
    /// Set by Actualizar and consumed by Update, so several refresh requests within one frame start
    /// a single coroutine.
    /// </summary>
    bool _doActualizar = false;

    private BotonJugarLiga btnJugar;
    EJornadaLigaSubestados _subestado;

    public override void Asignar(Liga liga, GUILigas ctrl)
    {
        // Evaluated before base.Asignar; tabs are rebuilt only when liga differs from ligaActual
        // at that point.
        bool hayCambioLiga = (liga != ligaActual);

        base.Asignar(liga, ctrl);

        if (hayCambioLiga)
        {
            CrearTabs();
        }
        
        // A new league forces the next deferred refresh to rebuild even if the flag was clear.
        ligaActual.copa.flCopaCambiada = (hayCambioLiga || ligaActual.copa.flCopaCambiada);
        _subestado = (ligaActual.FaltanEquiposPorJugar()) ? EJornadaLigaSubestados.Sin_Empezar : EJornadaLigaSubestados.Falto_Yo;
        // Clamps to the last stored round: with 3 rounds in partidos and rondaactual 3, round 2 is
        // shown; with rondaactual 1, round 1 is shown.
        rondaVisualizada = (ligaActual.copa.partidos.Count <= ligaActual.copa.rondaactual) ? ligaActual.copa.partidos.Count -1 : ligaActual.copa.rondaactual;

        Actualizar();

        NGUITools.SetActive(CartelJugando, false);
    }

    private void CrearTabs()
    {
        ClearElementos(grTabs.gameObject);
        
        float totalellipienable = 6;

        // Six is the width budget in tabs: with 3 rounds, each tab and the horizontal padding are
        // scaled by 6 / 3 = 2; with 6 rounds, by 1.
        float multiplicador = totalellipienable / ligaActual.copa.rondastotales;

        grTabs.padding = new Vector2(grTabs.padding.x * multiplicador, grTabs.padding.y);

        for (int i = 0; i < ligaActual.copa.rondastotales; ++i)
        {
            GameObject clon = NGUITools.AddChild(grTabs.gameObject, PrefabBotonClasificacion);
            UISelectorClasificacion selector = clon.GetComponent<UISelectorClasificacion>();
            // The label suffix counts up so the last tab always ends at 6: with 3 rounds the tabs
            // get 4, 5 and 6, and with 5 rounds they get 2 to 6.
            selector.Asignar(multiplicador, i, ((int)(totalellipienable) - ligaActual.copa.rondastotales + i + 1));
            selector.CallbackCambio = MostrarRonda;
        }
        grTabs.Reposition();
        pnListado.ResetPosition();
    }

    public override void Actualizar()
    {
        _doActualizar = true;
    }

    public IEnumerator ActualizarRetrasado()
    {
        yield return new WaitForEndOfFrame();
        // The rebuild runs at the end of the frame and is skipped while matches animate or when
        // nothing marked the cup as changed.
        if (_subestado != EJornadaLigaSubestados.Jugando)
        {
            if (ligaActual.copa.flCopaCambiada)
            {
                ActualizarYa();
            }
        }
    }

    public void ActualizarYa()
    {
        grListado.Reposition();
        ClearElementos();
        grListado.Reposition();

        // Tabs beyond copa.rondaactual show the pending-round label instead of a match list.
        bool ronda_valida = (rondaVisualizada <= ligaActual.copa.rondaactual);

        if (ronda_valida)
        {
            foreach (PartidoLiga p in ligaActual.copa.partidos[rondaVisualizada])
            {
                GameObject temp = NGUITools.AddChild(grListado.gameObject, PrefabPartidoLiga);
                WidgetsPartidoLiga wp = temp.GetComponent<WidgetsPartidoLiga>();
                // The flag is true for rounds already passed and false for the current one.
                wp.Asignar(p, rondaVisualizada < ligaActual.copa.rondaactual);
            }
            grListado.Reposition();
        }

        NGUITools.SetActive(lbRondaPendiente.gameObject, !ronda_valida);

        // Once the flag is cleared, deferred refreshes do nothing until MostrarRonda, a league
        // change or other code sets it again.
        ligaActual.copa.flCopaCambiada = false;
    }

    public override void ConfigurarBotonJugar(BotonJugarLiga bJugar)
    {
        btnJugar = bJugar;
        ConfigurarBotonJugar();
    }

    private void ConfigurarBotonJugar()
    {
        // The button is hidden only while matches animate, but its text is still chosen.
        NGUITools.SetActive(btnJugar.goBotonJugar, !(_subestado == EJornadaLigaSubestados.Jugando));
        string key = string.Empty;
        if (ligaActual.CopaAcabada)
        {
            if (ligaActual.premiospendientes)
            {
                key = "ligas_copa_recogerrecompensas";
            }
            else
            {
                key = "ligas_copa_completarcopa";
            }
        }
        else if (_subestado == EJornadaLigaSubestados.Falto_Yo)
        {
            // The text depends on whether the current round holds a match marked mio: play it if
            // so, otherwise complete the round.
            bool jugar = (ligaActual.copa.partidos[ligaActual.copa.rondaactual].Find(obj => obj.mio) != null);
            if (jugar)
            {
                key = "ligas_copa_jugarronda";
            }
            else
            {
                key = "ligas_copa_completarronda";
            }
        }
        else
        {
            key = "ligas_copa_comenzarronda";
        }
        btnJugar.lbBotonJugar.text = I18N.GetString(key).ToUpper();
    }

    public override void OnJugar()
    {
        if (ligaActual.CopaAcabada)
        {
            if (ligaActual.premiospendientes)
            {
                Controlador.OnRecogerMostrar();
            }
            else
            {
                StartCoroutine(UtilidadesRedLigas.CompletarRonda(ligaActual.idliga, CompletarRonda));
                Controlador.OnMostrarLoading();
            }
        }
        else if (_subestado == EJornadaLigaSubestados.Sin_Empezar)
        {
            NGUITools.SetActive(CartelJugando, true);
            
            // Switches back to the current round and rebuilds at once, because the animation walks
            // whatever rows are in the table.
            if (rondaVisualizada != ligaActual.copa.rondaactual)
            {
                rondaVisualizada = ligaActual.copa.rondaactual;
                ActualizarYa();
            }

            // Jugando is set before the coroutine starts: the coroutine runs up to its first yield
            // immediately, and its first ConfigurarBotonJugar then hides the button.
            _subestado = EJornadaLigaSubestados.Jugando;
            StartCoroutine(JugarPartidos());

            // This runs once the coroutine reaches its first yield; the match animations continue
            // in later frames.
            ligaActual.AvanzarCopaNoParticipada();
        }
        else if (_subestado == EJornadaLigaSubestados.Falto_Yo)
        {
            EquipoLiga rival = ligaActual.GetRivalActual();
            // Si no tenemos rival, es porque de repente ya estamos en la final y se acabo, hay que mostrar todos los volvemos a cargar
            if (rival == null)
            {
                StartCoroutine(UtilidadesRedLigas.CompletarRonda(ligaActual.idliga, CompletarRonda));
                Controlador.OnMostrarLoading();
            }
            else
            {
                // Retos is filled as static state for the match screens. A null DetallesRival
                // sends the player to GUIRetos after setting a PlayerPrefs flag, instead of to
                // rival selection.
                Retos.LimpiarDatos();
                Retos.IdLiga = ligaActual.idliga;
                Retos.ticketsPartidoLiga = ligaActual.copa.costetickets;
                Retos.RivalSeleccionado = rival.rival;
                Retos.DetallesRival = rival.PrepararDetallesPartido();
                if (Retos.DetallesRival == null)
                {
                    PlayerPrefs.SetInt("BALF:FixLigas", 1);
                    StateManager.Instance.currentState = "GUIRetos";
                }
                else
                {
                    StateManager.Instance.currentState = "GUISeleccionarRival";
                }
            }
        }
    }
    
    private void CompletarRonda(ErrorRedBase error, Liga.DatosAvanceJornada datosJornada)
    {
        // On error nothing advances, but the controller is still forced to reconfigure.
        if (!error.isOK)
        {
            Controlador.OnReconfigurarForzado();
            return;
        }
        // Goals from Retos.HistorialPartido are used only while the cup is running and the current
        // round contains the player's match; otherwise the round advances with 0-0.
        if (!ligaActual.CopaAcabada && ligaActual.copa.partidos[ligaActual.copa.rondaactual].Find(obj => obj.mio) != null)
        {
            DatosJugador.Jugador.liga.AvanzarJornada(Retos.HistorialPartido.golesfavor, Retos.HistorialPartido.golescontra, datosJornada);

        }
        else
        {
            DatosJugador.Jugador.liga.AvanzarJornada(0, 0, datosJornada);
        }
        Controlador.OnReconfigurarForzado();
    }

    private void ClearElementos()
    {
        ClearElementos(grListado.gameObject);
    }

    private void ClearElementos(GameObject raiz)
    {
        // Children are copied to a list before destruction so the transform is not altered while
        // enumerated; DestroyImmediate removes them before any following Reposition.
        List<GameObject> list = new List<GameObject>();
        foreach (Transform child in raiz.gameObject.transform)
        {
            list.Add(child.gameObject);
        }
        list.ForEach(delegate(GameObject child)
        {
            DestroyImmediate(child);
        });
    }
    
    private IEnumerator JugarPartidos()
    {
        ConfigurarBotonJugar();
        // Rows are walked from last to first. Each row is scrolled to the panel centre, then its
        // JugarPartido enumerator is stepped here and every yielded value is forwarded, so the
        // matches play one after another inside this coroutine.
        List<WidgetsPartidoLiga> wPartidos = new List<WidgetsPartidoLiga>(grListado.GetComponentsInChildren<WidgetsPartidoLiga>());
        for (int i = wPartidos.Count -1; i >= 0; i--)
        {
            IEnumerator centrador = MoverScroll(pnListado, wPartidos[i].gameObject);
            while (centrador.MoveNext())
            {
                yield return centrador.Current;
            }
            IEnumerator jugador = wPartidos[i].JugarPartido();
            while (jugador.MoveNext())
            {
                yield return jugador.Current;
            }
        }
        _subestado = EJornadaLigaSubestados.Falto_Yo;
        ConfigurarBotonJugar();
        NGUITools.SetActive(CartelJugando, false);

        // Positions are recalculated only after every row has played.
        ligaActual.CalcularPosiciones();
        grListado.Reposition();
    }

    private IEnumerator MoverScroll(UIDraggablePanel drag, GameObject current)
    {
        yield return new WaitForEndOfFrame();
        // The clip centre is relative to the panel, so it is offset by the panel's local position
        // and turned into world space. The centre and the target row are then expressed in the
        // panel's local frame, and their difference is the scroll: a centre at y 0 and a row at y
        // -300 give an offset of +300.
        Vector4 clip = drag.panel.clipRange;
        Transform dt = drag.panel.cachedTransform;
        Vector3 center = dt.localPosition;
        center.x += clip.x;
        center.y += clip.y;
        center = dt.parent.TransformPoint(center);
        Vector3 cp = dt.InverseTransformPoint(current.transform.position);
        Vector3 cc = dt.InverseTransformPoint(center);
        Vector3 offset = cc - cp;

        // Axes with zero drag scale cannot scroll, so their component is dropped.
        if (drag.scale.x == 0f)
        {
            offset.x = 0f;
        }

        if (drag.scale.y == 0f)
        {
            offset.y = 0f;
        }

        if (drag.scale.z == 0f)
        {
            offset.z = 0f;
        }

        drag.MoveRelative(offset);
    }

    // Update is called once per frame
    void Update()
    {
        if (_doActualizar)
        {
            _doActualizar = false;
            StartCoroutine(ActualizarRetrasado());
        }
    }

    public void MostrarRonda(int id)
    {
        rondaVisualizada = id;
        // Marking the cup as changed is what lets the deferred refresh rebuild the list for the
        // chosen tab.
        ligaActual.copa.flCopaCambiada = true;
        Actualizar();
    }
}
