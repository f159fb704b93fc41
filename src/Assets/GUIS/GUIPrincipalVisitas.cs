using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gestiona el estado principal de visitar.
/// </summary>
public class GUIPrincipalVisitas : GUIEstadoBase, IScrollCasa
{
    public Camera CamaraJugador;
    public GameObject Jugador;
    public GameObject SpinnerJugador;
    public GameObject JugadorVisitado;
    public GameObject SpinnerJugadorVisitado;
    public CargaCasaJugador procesoCarga;
    
    public LoftControl DatosLoft;

    public List<GameObject> ElementosNoRegalo;
    public List<GameObject> ElementosRegalo;
    public GameObject btnRegalar;
    public GameObject PrefabRegalo;

    public UILabel lbTitulo;
    
    public Camera GUICamera;


    float deltaScroll = 0f;
    bool enCarga = false;
    bool _reequipandoJugador = false;

    MaterialInventario idItemRegalo = null;
    bool colocandoRegalo = false;

    public DatosFanVisita datosVisita;

    public override void BeginState()
    {
        base.BeginState();

        // Without datosVisita, nothing is loaded and the loading overlay is never shown.
        if (datosVisita == null)
        {
            Debug.LogError("No tengo datos para la visita");
            return;
        }

        // The overlay stays up until Update sees the house loaded.
        pnFullScreen.MostrarLoading(true);

        //Posicionar cámara del jugador
        ControlesJugador cj = Jugador.GetComponent<ControlesJugador>();
        cj.CambiarZoomYFijar(EPosicionesCamaraJugador.General);

        //Cargar info y equipamiento jugador
        NGUITools.SetActive(SpinnerJugador, false);
        
        // The flag is cleared first, so ReequiparJugador starts a fresh equip routine on every
        // entry.
        _reequipandoJugador = false;
        ReequiparJugador();

        //Cargar casa del jugador que visitamos
        enCarga = true;
        // Update returns early until procesoCarga reports the house as loaded.
        procesoCarga.casaACargar = datosVisita.idcasa;
        procesoCarga.Recargar();

        lbTitulo.text = string.Format(I18N.GetString("visitar_titulo"), datosVisita.nombre).ToUpper();
        UpdateBotones();

    }

    public override void EndState()
    {
        base.EndState();
        CamaraJugador.enabled = false;
    }

    public override void Update()
    {
        base.Update();

        if(enCarga)
        {
            if (procesoCarga.CasaCargada)
            {
                enCarga = false;
                // The loft is looked up by tag only once the house exists, and the camera limits
                // below depend on it.
                DatosLoft = GameObject.FindGameObjectWithTag("Loft").GetComponent<LoftControl>();

                pnFullScreen.MostrarLoading(false);
            }
            else
            {
                return;
            }
        }

        //Comprobar límites de la cámara
        Vector3 posicionCamara = new Vector3(deltaScroll * 0.04f, 0f, 0f);

        float destinoCamaraX = CamaraJugador.transform.position.x + posicionCamara.x;
        // Clamps the destination into [limitePanCamaraIzda, limitePanCamaraDrcha]. For example, at
        // x 9 with a step of 2 and a right limit of 10, the move is cut to 1.
        destinoCamaraX = destinoCamaraX > DatosLoft.limitePanCamaraDrcha ? DatosLoft.limitePanCamaraDrcha : destinoCamaraX < DatosLoft.limitePanCamaraIzda ? DatosLoft.limitePanCamaraIzda : destinoCamaraX;

        posicionCamara.x = destinoCamaraX - CamaraJugador.transform.position.x;

        //Scroll sobre la cámara
        CamaraJugador.transform.position += posicionCamara;
        // The GUI camera gets the same offset, so it moves in step with CamaraJugador.
        GUICamera.transform.position += posicionCamara;
    }

    public void OnCerrar()
    {        
        PlayerPrefs.SetString("StateManager_InitialState", "GUIFans");
        StateManager.Instance.LoadLevelForced("Home");
    }
    
    #region IScrollCasa
    public void OnDrag(float drag)
    {
        // The value is kept, not consumed: Update applies it every frame until another drag
        // replaces it.
        deltaScroll = drag;
    }
    #endregion


    #region Botones
    public void OnJugador()
    {
        StateManager.Instance.currentState = "GUIJugador";
    }

    public void OnRegalar()
    {
        // Only one gift is allowed per visit. Once datosVisita.regalo is set, this does nothing;
        // otherwise a pending gift must remain.
        if (datosVisita.regalo == null)
        {
            if (datosVisita.regalospendientes > 0)
                StateManager.Instance.currentState = "GUIRegalar";
            else
            {
                // Falls back to a log line when no localized message exists.
                ErrorRedBase err = Config.Localizacion.GetMensaje("visitar_limiteregaloscolocados");
                if (err != null)
                {
                    ColaMensajes.EncolarMensajeBasicoServer(err);
                }
                else
                {
                    Debug.Log("No nos quedan regalos por colocar!");
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Inicia el proceso de reequipar al jugador si ya no lo está haciendo.
    /// </summary>
    void ReequiparJugador()
    {
        if (!_reequipandoJugador)
        {
            StartCoroutine(EquiparJugadores());
        }
    }

    /// <summary>
    /// Recibe el callback de enviar la captura del jugador. Si todo está OK, lo marca en las preferencias.
    /// </summary>
    /// <param name="error">BasicResponse del servidor.</param>
    /// <param name="nada">No útil.</param>
    void CapturaRecibida(ErrorRedBase error, string nada)
    {
        // The preference is set only on success; a failure just logs the code.
        if (!error.isOK)
        {
            Debug.Log("Error mandando captura " + error.codigo);
            return;
        }

        PlayerPrefs.SetInt("BeALegend.ScreenshotTaken", 1);
    }


    /// <summary>
    /// Recoje el equipamiento del jugador desde el servidor, lo carga en el modelo del jugador y deja al el jugador como Idle.
    /// </summary>
    /// <returns>Rutina</returns>
    IEnumerator EquiparJugadores()
    {
        // The flag stops overlapping equip routines. The camera stays off and the spinners stay
        // visible until the end of the routine.
        _reequipandoJugador = true;

        CamaraJugador.enabled = false;
        NGUITools.SetActive(SpinnerJugador, true);
        NGUITools.SetActive(SpinnerJugadorVisitado, true);

        //Primero bajamos el equipamiento, junto a las características físicas desde el servidor.
        while (DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
        {
            yield return new WaitForEndOfFrame();
        }

        // Reached only once no player data requests are pending.
        Debug.Log("Obtenido físico y equipamiento");

        //Obtenemos la referencia del personaje
        Character char_jugador = Jugador.GetComponentInChildren<Character>();
        ControlesJugador control_jugador = Jugador.GetComponentInChildren<ControlesJugador>();

        if (char_jugador != null)
        {
            //Esperamos a que el modelo exista
            while (!char_jugador.IsCharacterReady)
            {
                yield return new WaitForEndOfFrame();
            }

            control_jugador.SetRotacion(180);

            Debug.Log("Equipando al jugador ...");
            //Hacemos el cambio de equipo
            if (DatosJugador.Jugador.equipo != null)
            {
                char_jugador.ShowFromEquipo(DatosJugador.Jugador.equipo);
            }
            else
            {
                PRINOTRADebug.LogError("EquiparJugador: Equipo == null!");
            }
            //Seteamos las caracteristicas
            if (DatosJugador.Jugador.fisico != null)
            {
                Debug.Log("Colocando características");
                // Each stored value is lowered by one before use, so cabeza 3 is passed as 2.
                char_jugador.SetSkinOptions((int)DatosJugador.Jugador.fisico.cabeza - 1, (int)DatosJugador.Jugador.fisico.pelo - 1,
                                        (int)DatosJugador.Jugador.fisico.piel - 1, (int)DatosJugador.Jugador.fisico.colorpelo - 1,
                                        0, 0, DatosJugador.Jugador.fisico.chinegro);
                // Waits for IsCharacterReady again after SetSkinOptions, before HidePartType and
                // GoIdle run.
                while (!char_jugador.IsCharacterReady)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                PRINOTRADebug.LogError("EquiparJugador: Fisico == null!");
            }

            //Eliminamos el balon de las manos )
            char_jugador.HidePartType("balon");
            char_jugador.GoIdle();
        }

        // The visited fan is equipped from datosVisita in the same way, but without the rotation
        // applied to the player.
        Character char_fan = JugadorVisitado.GetComponentInChildren<Character>();
        if (char_fan != null)
        {
            //Esperamos a que el modelo exista
            while (!char_fan.IsCharacterReady)
            {
                yield return new WaitForEndOfFrame();
            }

            Debug.Log("Equipando al fan ...");
            //Hacemos el cambio de equipo
            if (datosVisita.equipo != null)
            {
                char_fan.ShowFromEquipo(datosVisita.equipo);
            }
            else
            {
                PRINOTRADebug.LogError("EquiparFan: Equipo == null!");
            }
            //Seteamos las caracteristicas
            if (datosVisita.fisico != null)
            {
                Debug.Log("Colocando características");
                
                char_fan.SetSkinOptions((int)datosVisita.fisico.cabeza - 1, (int)datosVisita.fisico.pelo - 1,
                                        (int)datosVisita.fisico.piel - 1, (int)datosVisita.fisico.colorpelo - 1,
                                        0, 0, datosVisita.fisico.chinegro);

                while (!char_fan.IsCharacterReady)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                PRINOTRADebug.LogError("EquiparFan: Fisico == null!");
            }

            //Eliminamos el balon de las manos )
            char_fan.HidePartType("balon");
            char_fan.GoIdle();
        }

        // Reached whether or not either character exists, so the camera and spinners are restored
        // either way.
        CamaraJugador.enabled = true;
        NGUITools.SetActive(SpinnerJugador, false);
        NGUITools.SetActive(SpinnerJugadorVisitado, false);
        _reequipandoJugador = false;

        yield return null;
    }



    #region REGALO


    /// <summary>
    /// Comprueba qué botones son visibles o no.
    /// </summary>
    void UpdateBotones()
    {
        // While placing with no gift yet, only ElementosRegalo show. btnRegalar shows only when
        // not placing and no gift exists.
        foreach (GameObject go in ElementosNoRegalo)
        {
            NGUITools.SetActive(go, !colocandoRegalo || datosVisita.regalo != null);
        }

        foreach (GameObject go in ElementosRegalo)
        {
            NGUITools.SetActive(go, colocandoRegalo && datosVisita.regalo == null);
        }

        NGUITools.SetActive(btnRegalar, !colocandoRegalo && datosVisita.regalo == null);
    }

    /// <summary>
    /// Anular el proceso de colocación de un regalo.
    /// </summary>
    public void ResetRegalo()
    {
        idItemRegalo = null;
        colocandoRegalo = false;
        UpdateBotones();
    }

    /// <summary>
    /// Listos para colocar un regalo consistente en un material
    /// </summary>
    /// <param name="mat"></param>
    public void ColocarRegaloMaterial(MaterialInventario mat)
    {
        // This only arms placement; the gift is placed by the next OnDoubleClick.
        idItemRegalo = mat;
        colocandoRegalo = true;
    }

    /// <summary>
    /// Listos para colocar un regalo de tipo sorpresa
    /// </summary>
    public void ColocarRegaloSorpresa()
    {
        // A null idItemRegalo marks a surprise gift, which is sent with item id 0.
        idItemRegalo = null;
        colocandoRegalo = true;
    }

    public void OnDoubleClick()
    {
        if(colocandoRegalo && datosVisita.regalo == null)
        {
            //calcular posición en medio del loft donde se sitúa el centro del regalo y colocarlo
            Ray r = CamaraJugador.ScreenPointToRay(UICamera.lastTouchPosition);                                
            RaycastHit hit;
            if (Physics.Raycast(r, out hit))
            {
                // This is the hit point. Only its x goes through DatosLoft.GetLugarAdecuadoRegalo;
                // y and z are kept.
                Vector3 pos = r.GetPoint(hit.distance);
                pos = new Vector3(DatosLoft.GetLugarAdecuadoRegalo(pos.x), pos.y, pos.z);
                
                SituarRegalo(pos);

                // Set before the server answers, which blocks a second placement from another
                // double click.
                datosVisita.regalo = new Regalo();
                datosVisita.regalo.x = pos.x;

                StartCoroutine(UtilidadesRedFans.EnviarRegalo(datosVisita.idpersonaje, pos.x, idItemRegalo != null ? idItemRegalo.id : 0,
                    delegate (ErrorRedBase error, Inventario respuesta)
                    {
                        // On success the inventory is replaced with the server's copy, and on
                        // error its message is queued. A null error does neither.
                        if (error != null && error.isOK)
                        {
                            //Disparar evento success que venga bien
                            if(idItemRegalo != null)
                                GA.API.Design.NewEvent("DejarRegalo:MATERIAL");
                            else
                                GA.API.Design.NewEvent("DejarRegalo:SORPRESA");

                            //Actualizar datos del jugador en esta pantalla
                            DatosJugador.Jugador.inventario = respuesta;
                        }
                        else if (error != null)
                        {
                            ColaMensajes.EncolarMensajeBasicoServer(error);
                        }
                    }));

                // Placement mode ends right away, not when the reply arrives.
                ResetRegalo();
            }
            else
            {
                Debug.Log("No hit");
            }

        }
    }

    private void SituarRegalo(Vector3 pos)
    {
        GameObject goregalo = (GameObject)Instantiate(PrefabRegalo);
        goregalo.transform.position = pos;
        goregalo.name = "Regalo";
    }

    public void SituarRegalo(Regalo regalo)
    {
        // Gifts rebuilt from data use the fixed height and depth from PaqueteRegalo.
        SituarRegalo(new Vector3(regalo.x, PaqueteRegalo.alturaBase, PaqueteRegalo.profundidadBase));
    }

    private void OnRegaloEnviado(ErrorRedBase error, Inventario respuesta)
    {
        if (error != null && error.isOK)
        {
            //Disparar evento success que venga bien
            if (idItemRegalo != null)
                GA.API.Design.NewEvent("DejarRegalo:MATERIAL");
            else
                GA.API.Design.NewEvent("DejarRegalo:SORPRESA");

            //Actualizar datos del jugador en esta pantalla
            DatosJugador.Jugador.inventario = respuesta;
        }
        else if (error != null)
        {
            ColaMensajes.EncolarMensajeBasicoServer(error);
        }
    }

    #endregion




}
