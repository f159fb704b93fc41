using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GUI de lista de torneos, gestión de vista y conexiones para rellenar los datos desde el servidor
/// </summary>
public class GUISeleccionarTorneo : GUIEstadoBase
{
    /// <summary>
    /// Panel de páginas que contiene los elementos del carrusel
    /// </summary>
    public UIPanelPageController pcListado;

    /// <summary>
    /// Contenedor de la lista de elementos en las páginas
    /// </summary>
    public UIGrid grListado;

    /// <summary>
    /// Prefab del elemento de la lista de torneos ordenada por prioridad
    /// </summary>
    public GameObject PrefabTorneo;

    /// <summary>
    /// Prefab del elemento de la lista de torneos futuros sin prioridad (sin día, hora, ni minutos)
    /// </summary>
    public GameObject PrefabTorneoFuturo;

    /// <summary>
    /// Etiqueta con el texto del boton de jugar (depende del estado del torneo)
    /// </summary>
    public UILabel lbBotonJugar;

    /// <summary>
    /// Gameobject del boton de jugar
    /// </summary>
    public GameObject goBotonJugar;

    /// <summary>
    /// Gameobject con el icono de tiquets del botón de jugar
    /// </summary>
    public GameObject goCosteTiquets;

    /// <summary>
    /// Contiene el coste de seleccioón de estado en tiquets
    /// </summary>
    public UILabel lbCosteTiquets;

    /// <summary>
    /// Gameobject que muestra si no hay torneos disponibles
    /// </summary>
    public GameObject gNingunTorneo;

    /// <summary>
    /// Contenedor de elementos de aceptación de normativa de torneo
    /// </summary>
    public GameObject gAceptarBases;

    /// <summary>
    /// Clip de audio para el sonido de scroll
    /// </summary>
    public AudioClip sndScroll;

    /// <summary>
    /// Checkbox de aceptación de normativa
    /// </summary>
    public UICheckbox cbAceptacion;

    /// <summary>
    /// Lista de torneos cacheados
    /// </summary>
    private List<Torneos.Torneo> _listaTorneos;

    /// <summary>
    /// Seleccion del usuario (cacheado si hay alguna seleccion de torneo)
    /// </summary>
    private Torneos.Torneo _torneoSeleccionado;

    /// <summary>
    /// Mensajes de textos localizados
    /// </summary>
    private string msgRecoger;
    private string msgContinuar;
    private string msgJugar;

    /// <summary>
    /// Inicio de estado, dibujado de torneos
    /// </summary>
    public override void BeginState()
    {
        base.BeginState();

        NGUITools.SetActive(gNingunTorneo, false);
        NGUITools.SetActive(goBotonJugar, false);

        // creamos los elementos de la lista de carrusel
        if (Torneos.TorneoSeleccionado == null || _listaTorneos == null)
        {
            // Loading stays visible until GetListaTorneos hides it.
            StartCoroutine(UtilidadesRedTorneos.GetTorneos(GetListaTorneos));
            pnFullScreen.MostrarLoading(true);

            ClearElementos();
        }
        else
        {
            ConfigurarElementos();
        }

        msgRecoger = I18N.GetString("torneos_recoger").ToUpper();
        msgContinuar = I18N.GetString("torneos_continuar").ToUpper();
        msgJugar = I18N.GetString("torneos_jugar").ToUpper();

        NGUITools.SetActive(gAceptarBases, false);

        pnFullScreen.OcultarFondo();
    }

    /// <summary>
    /// Volver a la pantalla anterior de selección de estado
    /// </summary>
    public void OnVolver()
    {
        StateManager.Instance.currentState = "GUIRetos";
        Torneos.LimpiarDatos();
    }

    /// <summary>
    /// Callback de recuperar los torneos desde el servidor
    /// </summary>
    /// <param name="error"></param>
    /// <param name="status"></param>
    void GetListaTorneos(ErrorRedBase error, Torneos.Torneo[] status)
    {
        pnFullScreen.MostrarLoading(false);

        // Started tournaments come first, then the soonest by days, hours and minutes.
        _listaTorneos = new List<Torneos.Torneo>(status);
        // Para ordenar la lista de torneos: primero los que están comenzados, y luego por fechas
        _listaTorneos.Sort((x, y) =>
        {
            // en orden decreciente(comparación invertida en booleanos)
            if (x.comenzado != y.comenzado)
                return y.comenzado.CompareTo(x.comenzado);

            // For example, (0d, 3h, 10m) sorts before (0d, 3h, 40m), which sorts before (1d, 0h,
            // 0m).
            if (x.dias != y.dias)
                return x.dias.CompareTo(y.dias);

            if (x.horas != y.horas)
                return x.horas.CompareTo(y.horas);

            return x.minutos.CompareTo(y.minutos);
        });

        ConfigurarElementos();
    }

    /// <summary>
    /// Configuración del panel de página con la lista de torneos
    /// </summary>
    private void ConfigurarElementos()
    {
        // limpiamos la lista
        ClearElementos();

        // ponemos la lista
        int contador = 0;
        foreach(var torneoActual in _listaTorneos)
        {
            GameObject goTorneo;

            if (torneoActual.comenzado)
            {
                goTorneo = NGUITools.AddChild(grListado.gameObject, PrefabTorneo);
            }
            else
            {
                goTorneo = NGUITools.AddChild(grListado.gameObject, PrefabTorneoFuturo);
            }

            // Zero-padded names keep alphabetical order equal to list order, so "002" sorts before
            // "010".
            goTorneo.name = (contador++).ToString("000");
            WidgetsTorneo torneo = goTorneo.GetComponent<WidgetsTorneo>();
            torneo.Controlador = this;
            torneo.Asignar(torneoActual);
        }

        grListado.repositionNow = true;

        pcListado.Reset();

        if (Torneos.TorneoSeleccionado != null)
        {
            // The reposition waits a frame so the grid has laid out the new children before a page
            // is chosen.
            StartCoroutine(Reposicionar());
        }

        NGUITools.SetActive(gNingunTorneo, _listaTorneos.Count == 0);
        NGUITools.SetActive(gAceptarBases, false);
    }

    /// <summary>
    /// Limpia todos los elementos de la lista
    /// </summary>
    private void ClearElementos()
    {
        // The children are collected first and destroyed afterwards, because DestroyImmediate
        // removes them from the transform being enumerated.
        List<GameObject> hijos = new List<GameObject>();
        // Obtenemos los hijos de las pÃ¡ginas que vamos a borrar y los guardamos en una lista de gameObject
        foreach(Transform p in grListado.gameObject.transform)
        {
            hijos.Add(p.gameObject);
        }

        /* Si en lugar de destruirlos nos los llevamos de nuevo al NGUI mediante llamadas al PageController
         * para reubicar a los ExtendedSocial, luego creamos el nuevo GameObject en el grid y este los volviera a reposicionar
         * lo que provocaríamos sería que nos quedaran los hijos duplicados en el grid
         */
        hijos.ForEach(child => DestroyImmediate(child.gameObject));
    }

    /// <summary>
    /// Corrutina para reposicionar el detalle del torneo en la página seleccionada
    /// </summary>
    /// <returns></returns>
    IEnumerator Reposicionar()
    {
        // para que ocurra al siguiente frame
        yield return null;

        // buscamos el grid donde está el torneo y posicionamos la lista en la página correcta
        List<UIPanelPageElement> pag = new List<UIPanelPageElement>(pcListado.Grid.transform.GetComponentsInChildren<UIPanelPageElement>(true));
        UIPanelPageElement page = pag.Find((obj) =>
        {
            var wdj = obj.GetComponent<WidgetsTorneo>();
            return wdj != null ? (wdj.torneoActual.idtorneo == Torneos.TorneoSeleccionado.idtorneo) : false; ;
        });
        // If the selected tournament is no longer listed, this jumps to the last page, or to -1
        // when there are no pages.
        int idPage = page != null ? page.PageNumber : pag.Count - 1;
        pcListado.GotoPage(idPage, false);

        yield return null;
    }

    /// <summary>
    /// Ajustar mostrar/ocultar normativa
    /// </summary>
    private void AjustarAceptacion(bool mostrar)
    {
        NGUITools.SetActive(gAceptarBases, mostrar);
    }

    /// <summary>
    /// Ocultar de normativa y guardar aceptación
    /// </summary>
    public void OcultarAceptacion()
    {
        // An unchecked box stores false, which withdraws an earlier acceptance.
        Config.Cuenta.basesaceptadas = cbAceptacion.isChecked;

        AjustarAceptacion(false);
    }

    /// <summary>
    /// Mostrar normativa para aceptar
    /// </summary>
    public void MostrarAceptacion()
    {
        AjustarAceptacion(true);
    }

    /// <summary>
    /// Al pulsar premios del torneo, mostrar el GUI con mensajes de premios específico
    /// </summary>
    /// <param name="torneo"></param>
    public void OnPremios(Torneos.Torneo torneo)
    {
        Torneos.TorneoSeleccionado = torneo;
        StateManager.Instance.currentState = "GUIPremiosTorneo";
    }

    /// <summary>
    /// Al seleccionar jugar sobre el torneo, pasar a selección de partido
    /// </summary>
    public void OnJugar()
    {
        if (_torneoSeleccionado != null)
        {
            Torneos.TorneoSeleccionado = _torneoSeleccionado;

            // A finished tournament collects its reward. A started one with requirements met goes
            // to the rival menu, but first shows the terms if they are required and not yet
            // accepted. Anything else only shows a message.
            if (Torneos.TorneoSeleccionado.finalizado)
            {
                StartCoroutine(UtilidadesRedTorneos.RecogerRecomensaTorneo(Torneos.TorneoSeleccionado.idtorneo, OnRecompensaRecogida));
                pnFullScreen.MostrarLoading(true);
            }
            else if (Torneos.TorneoSeleccionado.GetCumplido() && Torneos.TorneoSeleccionado.comenzado)
            {
                if (!Torneos.TorneoSeleccionado.requiereaceptarterminos || Config.Cuenta.basesaceptadas)
                {
                    StateManager.Instance.currentState = "GUIMenuRival";
                }
                else
                {
                    MostrarAceptacion();
                }
            }
            else
            {
                ColaMensajes.EncolarMensajeBasico(I18N.GetString("torneos_requisitosnocumplidos"));
            }
        }
    }

    /// <summary>
    /// Al seleccionar un torneo actualizar boton y regalo
    /// </summary>
    /// <param name="pagina"></param>
    public void OnSeleccionarTorneo(int pagina)
    {
        // preparamos el estado de salida
        if (_listaTorneos != null && pagina >= 0 && pagina < _listaTorneos.Count)
        {
            _torneoSeleccionado = _listaTorneos[pagina];

            bool finalizado = _listaTorneos[pagina].finalizado;
            // A cost of 0 tickets counts as free.
            bool Gratis = _listaTorneos[pagina].costetickets == 0;
            bool mostrar_boton = _listaTorneos[pagina].GetCumplido() && _listaTorneos[pagina].comenzado;
            NGUITools.SetActive(goBotonJugar, mostrar_boton);
            if (mostrar_boton)
            {
                // The ticket icon is hidden for finished or free tournaments. The button reads
                // collect, then continue for free, otherwise play.
                NGUITools.SetActive(goCosteTiquets, !finalizado && !Gratis);
                lbCosteTiquets.text = _listaTorneos[pagina].costetickets.ToString();
                lbBotonJugar.text = finalizado ? msgRecoger : Gratis ? msgContinuar : msgJugar;
            }
        }

        NGUITools.PlaySound(sndScroll);
    }

    /// <summary>
    /// Callback de respuesta al servidor de que se ha recogido el premio
    /// </summary>
    /// <param name="error">Error Técnico</param>
    /// <param name="enEspera">Contenido recogido</param>
    public void OnRecompensaRecogida(ErrorRedBase error, ContenidoSobre enEspera)
    {
        // The server message is queued on success and on failure alike.
        ColaMensajes.EncolarMensajeBasico(error.mensaje);
        pnFullScreen.MostrarLoading(false);
        if (error.isOK)
        {
            // The collected tournament is removed from the cached list and the carousel is
            // rebuilt.
            _listaTorneos.Remove(_torneoSeleccionado);
            _torneoSeleccionado = null;

            // Items that don't fit replace the local inventory data, and the player is asked
            // whether to buy slots or manage the inventory.
            if (!enEspera.CabeTodo())
            {
                DatosJugador.Jugador.inventario = enEspera.inventario;
                DatosJugador.Jugador.ItemsNoCaben = enEspera.GetItemsNoCaben();

                ColaMensajes.EncolarMensajeInventario(DatosJugador.Jugador.inventario.escudosaumento, OnRespuestaMensajeInventarioLleno);
            }

            ConfigurarElementos();
        }
    }

    /// <summary>
    /// Respuesta de mensaje de inventario lleno
    /// </summary>
    /// <param name="respuesta"></param>
    public void OnRespuestaMensajeInventarioLleno(bool respuesta)
    {
        if (respuesta)
        {
            // comprar inventario en BALF_Inventario y luego GUIGestionInventario guardará los premios en espera
            DatosJugador.ComprarSlotsInventarioYGuardarMateriales();
        }
        else
        {
            StateManager.Instance.currentState = "GUIGestionInventario";
        }
    }

    /// <summary>
    /// Muestra popup de confirmación para ir a las bases del torneo
    /// </summary>
    public void OnBasePemios()
    {
        // abrir web de bases de torneo
        if (!string.IsNullOrEmpty(Config.Configuracion.enlacesayuda.basesurl))
        {
            ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("confirmacion_irabases"), OnRealmenteBases);
        }
    }

    /// <summary>
    /// Respuesta para confirmar si realmente quiere abrir las bases del torneo
    /// </summary>
    /// <param name="aceptado">Decide abrir las bases</param>
    public void OnRealmenteBases(bool aceptado)
    {
        if (aceptado)
        {
            // basesurl is a format string; {0} is replaced by the language id.
            string url_terminos = string.Format(Config.Configuracion.enlacesayuda.basesurl, Config.Localizacion.idioma);
            Application.OpenURL(url_terminos);
        }
    }
}
