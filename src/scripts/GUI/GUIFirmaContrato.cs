/*
 * A contract-signing screen that, on BeginState, shows the last portrait screenshot and fills
 * labels from the starting stats in Config and from the selected team offer, or the franchise
 * offer when none is selected. OnAceptar plays the signature tweens, stores their length plus
 * FirmaTimeout in _waitTimeout and starts AnimacionFirma. That coroutine gathers appearance
 * choices from GUICreadorPersonajes and name, age and position from GUIDatosPersonaje, sends them
 * through the registered or anonymous request, and waits for PersonajeCreado to clear
 * _datosPedidos. It then waits _waitTimeout and loads the "Home" level. A failed reply stops the
 * coroutine, shows the sign button again and resets _waitTimeout so signing can be retried;
 * _datosPedidos also blocks OnAtras while a request is outstanding.
 */
using static Liga;
using System;
using System.Collections;
using UnityEngine;

public class GUIFirmaContrato : GUIEstadoBase
    {
        public UILabel LabelNombreJugador;
        public UILabel LabelPosicionJugador;
        public UILabel LabelDineroInicial;
        public UILabel LabelEscudosInicial;
        public UILabel LabelAtaque;
        public UILabel LabelDefensa;
        public UILabel LabelMoral;
        public UILabel LabelTecnica;
        public UILabel LabelVelocidad;
        public UILabel LabelEnergia;
        public UILabel LabelContratoJugador;
        public GameObject BotonFirmar;
        public GameObject FirmaJugador;
        public GameObject PanelFirma;
        public GameObject Escudo;
        public ScreenshotCamera CamaraScreenShots;
        public UITexture TexturaRetrato;

        public string nombreEstadoReturn = "GUIEquipoInicial";

        /// <summary>
        /// Extra seconds added to the signature tween length; if the tweens last 1.2 s, loading
        /// waits 1.7 s after the reply.
        /// </summary>
        public float FirmaTimeout = 0.5f;
        /// <summary>
        /// Zero means no signing is in progress; OnAceptar acts only at zero, and a failed reply
        /// resets it.
        /// </summary>
        private float _waitTimeout = 0f;

        /// <summary>
        /// True from just before the request starts until PersonajeCreado runs; AnimacionFirma
        /// polls it each frame and OnAtras refuses to leave while it is set.
        /// </summary>
        private bool _datosPedidos = false;

        /// <summary>
        /// Both the signature and the sign button start hidden, and the panel tweens play forward
        /// before the labels are filled.
        /// </summary>
        public override void BeginState()
        {
            base.BeginState();
            TexturaRetrato.mainTexture = CamaraScreenShots.LastScreenShot;
            pnFullScreen.MostrarFondo("fondocrearavatar");
            NGUITools.SetActive(FirmaJugador, false);
            NGUITools.SetActive(BotonFirmar, false);

            UtilidadesNGUI.PlayAllTweens(PanelFirma, true, true);

            ActualizarDatos();

            _datosPedidos = false;
        }       

        /// <summary>
        /// On an OK reply it copies the account, updates the testing version, replaces the config
        /// only when one was sent, stores the starting data and logs a "registration" event for
        /// anonymous accounts. On a non-OK reply it queues the server error, re-shows the sign
        /// button and stops AnimacionFirma so Home is not loaded. With a null status it only clears
        /// the flag, so AnimacionFirma goes on to load Home.
        /// </summary>
        private void PersonajeCreado(ErrorRedBase error, UtilidadesRedConfig.ConfigInicialSesgada nuevosDatos)
        {
            _datosPedidos = false;

            if (error != null)
            {
                if (error.isOK)
                {
                    //ok, habemus personaje, ahora pasamos al jugar
                    //no se molesta en coger toda la config, solo nos actualizamos con cuentacontra y quizá ofertas, para no machacar por si acaso
                    Config.ConfigActual.cuenta = nuevosDatos.cuenta;
                    Config.ActualizarVersionTesting();

                    if (nuevosDatos.config != null)
                    {
                        Config.ConfigActual.config = nuevosDatos.config;
                    }

                    DatosJugador.SetDatosIniciales(nuevosDatos.datosiniciales);
                    
                    if(nuevosDatos.cuenta.cuentaanonima)
                    {
                        ApsFlyerWrapper.LogEvent("registration", string.Empty);
                    }                    
                }
                else
                {
                    ColaMensajes.EncolarMensajeBasicoServer(error);
                    NGUITools.SetActive(BotonFirmar, true);
                    StopCoroutine("AnimacionFirma");
                    _waitTimeout = 0f;
                }
            }

            _datosPedidos = false; 
        }

        /// <summary>
        /// Selection indices are sent plus one, so a first head at index 0 goes out as 1; clothing
        /// is sent as RopaSeleccionada + 1 in the call. Number 10 and country "1" are fixed, and an
        /// empty name is sent as "JUGADOR". The team id comes from the selected offer, otherwise
        /// from the franchise offer, otherwise 0.
        /// </summary>
        private IEnumerator AnimacionFirma()
        {
            GUICreadorPersonajes _creador = StateManager.Instance.GetComponentInChildren<GUICreadorPersonajes>();
            GUIDatosPersonaje _datos = StateManager.Instance.GetComponentInChildren<GUIDatosPersonaje>();
            GUISeleccionarEquipo _equipo = StateManager.Instance.GetComponentInChildren<GUISeleccionarEquipo>();

            if (_creador != null && _datos != null)
            {
                int cabeza = _creador.CabezaSeleccionada + 1;
                int piel = _creador.PielSeleccionada + 1;
                int pelo = _creador.PeloSeleccionado + 1;
                int colorpelo = _creador.ColorPeloSeleccionado + 1;
                int barba = _creador.VelloSeleccionado + 1;
                int equipo = _creador.RopaSeleccionada;
                int edad = _datos.EdadJugador;
                int posicion = (int)_datos.PosicionJugador;
                int dorsal = 10;
                string pais = "1";
                string nombre = string.IsNullOrEmpty(_datos.NombreJugador) ? "JUGADOR" : _datos.NombreJugador;
                
                int idequipo = 0;

                if (_equipo != null && _equipo.OfertaSeleccionada != null)
                {
                    idequipo = _equipo.OfertaSeleccionada.datosequipo.idequipo;
                }
                else if(Config.ConfigActual != null && Config.ConfigActual.config.ofertafranquicia != null)
                {
                    idequipo = Config.ConfigActual.config.ofertafranquicia.datosequipo.idequipo;
                }

                // Set before the request starts so the wait loop below cannot exit before the
                // reply arrives.
                _datosPedidos = true;

                // Accounts already present use the registered request; otherwise the anonymous one
                // is used, with identical arguments and callback.
                if(Config.Cuenta != null)
                {
                    StartCoroutine(UtilidadesRedRegistro.SetPersonaje(cabeza, piel, pelo, colorpelo, barba, edad, posicion, pais, dorsal, nombre, equipo + 1, idequipo, PersonajeCreado));
                }
                else
                {
                    StartCoroutine(UtilidadesRedRegistro.SetPersonajeAnonimo(cabeza, piel, pelo, colorpelo, barba, edad, posicion, pais, dorsal, nombre, equipo + 1, idequipo, PersonajeCreado));
                }
                

                while (_datosPedidos)
                {
                    yield return new WaitForEndOfFrame();
                }

                // The rest of the signature animation time passes here; the flag and screenshot
                // key are written before the level load so the next scene can read them.
                yield return new WaitForSeconds(_waitTimeout);
                PlayerPrefs.SetInt("AcabamosDeCrearPJ", 1);
                PlayerPrefs.DeleteKey("BeALegend.ScreenshotTaken");

                StateManager.Instance.LoadLevel("Home");
            }
            else 
            {
                Debug.Log("No pude obtener los datos del personaje ni sus características físicas");
            }            
        }

        /// <summary>
        /// The _waitTimeout check makes repeated taps ignored until a failure resets it, and
        /// stopping by name before starting keeps a single AnimacionFirma running.
        /// </summary>
        public void OnAceptar()
        {          
            if(_waitTimeout == 0f)
            {
                NGUITools.SetActive(FirmaJugador, true);
                NGUITools.SetActive(BotonFirmar, false);

                _waitTimeout = UtilidadesNGUI.PlayAllTweens(FirmaJugador, true, true) + FirmaTimeout;

                StopCoroutine("AnimacionFirma");
                StartCoroutine("AnimacionFirma");
            }            
        }

        public void OnAtras()
        {
            if (!_datosPedidos)
            {
                StateManager.Instance.currentState = nombreEstadoReturn;
            }
        }

        private void ActivarBotonFirma()
        {
            NGUITools.SetActive(BotonFirmar, true);
        }

        /// <summary>
        /// Fills six stat labels as "+N NAME", for example ataque 5 becomes "+5 ATAQUE" in the
        /// localized uppercase form. Credits use N0 grouping, and the shield is configured from the
        /// image when present, otherwise from the JSON description.
        /// </summary>
        private void ActualizarDatos()
        {
           GUIDatosPersonaje _datos = StateManager.Instance.GetComponentInChildren<GUIDatosPersonaje>();
           if (_datos != null)
           {
               Jugador_Habilidades _habilidades = new Jugador_Habilidades();

               _habilidades.ataque = Config.Configuracion.datosiniciales.ataque;
               _habilidades.defensa = Config.Configuracion.datosiniciales.defensa;
               _habilidades.moral = Config.Configuracion.datosiniciales.moral;
               _habilidades.energia = Config.Configuracion.datosiniciales.energia;
               _habilidades.tecnica = Config.Configuracion.datosiniciales.tecnica;
               _habilidades.velocidad = Config.Configuracion.datosiniciales.velocidad;

                LabelNombreJugador.text = _datos.LabelNombreJugadorInput.text;
                LabelPosicionJugador.text = _datos.GetNombrePosicion().ToUpper();
                LabelAtaque.text = string.Format("+{0} {1}", _habilidades.ataque, I18N.GetString("ATAQUE").ToUpper());
                LabelDefensa.text = string.Format("+{0} {1}", _habilidades.defensa, I18N.GetString("DEFENSA").ToUpper());
                LabelMoral.text = string.Format("+{0} {1}", _habilidades.moral, I18N.GetString("MORAL").ToUpper());
                LabelVelocidad.text = string.Format("+{0} {1}", _habilidades.velocidad, I18N.GetString("VELOCIDAD").ToUpper());
                LabelTecnica.text = string.Format("+{0} {1}", _habilidades.tecnica, I18N.GetString("TECNICA").ToUpper());
                LabelEnergia.text = string.Format("+{0} {1}", _habilidades.energia, I18N.GetString("ENERGIA").ToUpper());
           }

            Liga.OfertaEquipo _oferta = null;

            GUISeleccionarEquipo _equipo = StateManager.Instance.GetComponentInChildren<GUISeleccionarEquipo>();
            if (_equipo != null)
            {
                _oferta = _equipo.OfertaSeleccionada;
            }

            // Without a selected offer the franchise offer is used; if both are null, only an
            // error is logged and the contract labels keep their previous text.
            if(_oferta == null)
            {
                _oferta = Config.ConfigActual.config.ofertafranquicia;
            }

            if (_oferta != null)
            {
                LabelContratoJugador.text = string.Format(I18N.GetString("creador_contratodescricion"), LabelNombreJugador.text, _oferta.datosequipo.nombreequipo).ToUpper();
                LabelDineroInicial.text = string.Format("{0:N0}", _oferta.creditos);
                LabelEscudosInicial.text = string.Format("{0}", _oferta.escudos);
                UIEscudoConfigurable _escudo = Escudo.GetComponentInChildren<UIEscudoConfigurable>();
                
                if (_escudo != null)
                {
                    if(_oferta.datosequipo.imagenescudo != null)
                    {
                       _escudo.Configurar(_oferta.datosequipo.imagenescudo);
                    }
                    else if (_oferta.datosequipo.jsonescudo != null)
                    {
                        _escudo.Configurar(_oferta.datosequipo.jsonescudo);
                    }
                    else
                    {
                        PRINOTRADebug.LogWarning("GUIFirmaContrato: No pude encontrar ningún escudo para el equipo " + _oferta.datosequipo.nombreequipo);
                    }
                }
            }
            else
            {
                PRINOTRADebug.LogError("No hay ofertas disponibles seleccionadas !");
            }
        }
}
