/*
 * A character-data screen state that collects the player's name, field position and shirt number,
 * and keeps the accept button and two hint markers in step with which of these are valid. Name
 * text arrives through OnValidarNombre, is trimmed and uppercased, and ActualizarNombre caps it at
 * MaxCaracteresNombre. A position comes from one of the Seleccionar* handlers, which store the
 * enum and call PideDorsal to queue a number picker (or force 10) and close the selector; the
 * picked number returns through OnDorsalChanged. Every update ends in ActualizarBoton, and
 * OnAceptar moves to the state in nombreSiguienteEstado only while DatosValidos holds.
 * GUIFirmaContrato and GUIPeriodicoFichaje later read the name, position and name label from this
 * component.
 */
using JsonFx.Json;
using static Liga;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class GUIDatosPersonaje : GUIEstadoBase
    {
        public UIInput LabelNombreJugadorInput;
        public UILabel LabelPosicionJugadorInput;
        public int MaxCaracteresDorsal = 12;
        /// <summary>
        /// ActualizarNombre cuts longer names to this many characters; with the default 20, a
        /// 25-character name keeps its first 20.
        /// </summary>
        public int MaxCaracteresNombre = 20;
        /// <summary>
        /// Disabled together with TexturaJugador while the position selector is open, so the
        /// selector is not drawn over the player render.
        /// </summary>
        public Camera CamaraJugador;
        public UITexture TexturaJugador;
        /// <summary>
        /// Panel holding the position checkboxes; RutinaSelector animates it in and out, and
        /// DesactivarCheckboxes unticks its children.
        /// </summary>
        public GameObject SelectorPosicion;
        public GameObject BotonAceptar;
        public GameObject PrefabPais;
        /// <summary>
        /// Hidden on BeginState and again as soon as a name-check reply reaches ValidarNombre.
        /// </summary>
        public GameObject Spinner;

        /// <summary>
        /// ActualizarBoton shows at most one of these two markers at a time, with the name marker
        /// taking precedence.
        /// </summary>
        public GameObject MarcadorNombre;
        public GameObject MarcadorPosicion;       

        /// <summary>
        /// When true, PideDorsal skips the picker and assigns 10, and ActualizarDorsal leaves the
        /// number out of the position label.
        /// </summary>
        public bool DesactivarDorsal = false;

        /// <summary>
        /// Starts as Delantero, so GetNombrePosicion returns the forward's name even before a pick;
        /// the accept button still stays hidden because _dorsalValido starts false.
        /// </summary>
        private EJugadorPosiciones _posicionSeleccionada = EJugadorPosiciones.Delantero;
        /// <summary>
        /// Set true by ActualizarDorsal; nothing in this class sets it back to false, so once a
        /// number is picked it stays valid across later BeginState calls.
        /// </summary>
        private bool _dorsalValido = false;
        /// <summary>
        /// Set by ActualizarNombre from whether the stored name is non-empty.
        /// </summary>
        private bool _nombreValido = false;
        private string _nombreJugador = string.Empty;
        
        private int _edadSeleccionada;
        
        private int _dorsalSeleccionado;

        private bool _firstTime = true;

        /// <summary>
        /// While true, DatosValidos is false; ValidarNombre clears it only when the reply status is
        /// OK.
        /// </summary>
        private bool _validandoNombre = false;
        private TouchScreenKeyboard _touchKeyboard = null;

        /// <summary>
        /// State name that OnAceptar and a successful name check assign to
        /// StateManager.currentState.
        /// </summary>
        public string nombreSiguienteEstado = "GUISeleccionarLiga"; 

        /// <summary>
        /// True only when a number has been chosen, the name is non-empty and no name check is
        /// pending; for example name "ANA" plus number 9 with no check running gives true.
        /// </summary>
        public bool DatosValidos
        {
            get { return _dorsalValido  && _nombreValido && !_validandoNombre; }
        }

        public int EdadJugador
        {
            get { return _edadSeleccionada; }
        }

        public EJugadorPosiciones PosicionJugador
        {
            get { return _posicionSeleccionada; }
        }

        public string NombreJugador
        {
            get { return _nombreJugador; }
        }   

        /// <summary>
        /// Hides the selector and spinner and unticks every position checkbox so a tick from an
        /// earlier visit does not remain, then refreshes the button and markers before showing the
        /// shared background.
        /// </summary>
        public override void BeginState()
        {
            base.BeginState();

            NGUITools.SetActive(SelectorPosicion,false);
            NGUITools.SetActive(Spinner, false);
            DesactivarCheckboxes();
            
            if (_firstTime)
            {
                _firstTime = false;
            }
            ActualizarBoton();

            pnFullScreen.MostrarFondo("fondocrearavatar");
        }

        /// <summary>
        /// Callback for the number picker; the cast needs a boxed int, which the list built in
        /// PideDorsal supplies, and any pick counts as a valid number.
        /// </summary>
        public void OnDorsalChanged(object seleccionado)
        {
            int v = (int)seleccionado;
            _dorsalSeleccionado = v;
            ActualizarDorsal();
        }

        /// <summary>
        /// Unticks every UICheckbox under SelectorPosicion; the Seleccionar* handlers act only on
        /// active == true, so if unticking raises their events no position is selected by this
        /// reset.
        /// </summary>
        private void DesactivarCheckboxes()
        {
            UICheckbox[] checkboxes = SelectorPosicion.GetComponentsInChildren<UICheckbox>();            

            foreach (UICheckbox checkbox in checkboxes)
            {
                checkbox.isChecked = false;
            }
        }

        /// <summary>
        /// Reply handler for a server name check: resultado true means the name already exists, so
        /// an error is queued and the screen stays; false advances to nombreSiguienteEstado. A
        /// non-OK status only queues the server message and leaves _validandoNombre as it was, and
        /// a null status is only logged.
        /// </summary>
        private void ValidarNombre(ErrorRedBase error, bool resultado)
        {
            NGUITools.SetActive(Spinner, false);
            
            if (error != null)
            {
                if (error.isOK)
                {
                    _validandoNombre = false;

                    if (resultado == true) //ya existe, no valido
                    {
                        ColaMensajes.EncolarMensajeBasico(I18N.GetString("error"), I18N.GetString("creador_usuario_duplicado"));
                        ActualizarBoton();                        
                    }
                    else
                    {
                        StateManager.Instance.currentState = nombreSiguienteEstado;
                    }
                }
                else
                {
                    ColaMensajes.EncolarMensajeBasico(error.mensaje);
                }
            }
            else
            {
                PRINOTRADebug.LogError("ValidateName: Null error status !");
            }
        }

        /// <summary>
        /// On valid data it refreshes the button and markers and changes state; otherwise it queues
        /// a localized invalid-data message and stays.
        /// </summary>
        public void OnAceptar()
        {
            {
                if (DatosValidos)
                {
                    ActualizarBoton();
                    StateManager.Instance.currentState = nombreSiguienteEstado;
                }
                else
                {
                    ColaMensajes.EncolarMensajeBasico(I18N.GetString("error"), I18N.GetString("creador_datos_invalidos"));
                }
            }
        }

        /// <summary>
        /// Normalizes the typed name before validation; for example "  ana  " is stored as "ANA".
        /// </summary>
        public void OnValidarNombre(string nombre)
        {            
            _nombreJugador = nombre.Trim().ToUpper();                       
            ActualizarNombre();
        }

        /// <summary>
        /// Unity runs the coroutine synchronously up to its first yield, so the selector is already
        /// active when the checkboxes are unticked on the next line.
        /// </summary>
        public void AbrirSelectorPosicion()
        {
            StartCoroutine(RutinaSelector(SelectorPosicion, true));   
            
            DesactivarCheckboxes();
        }

        /// <summary>
        /// Unticks first, then starts the closing animation; the panel is deactivated only after
        /// its tweens end.
        /// </summary>
        public void CerrarSelectorPosicion()
        {            
            DesactivarCheckboxes();           
            Debug.Log("Cerrando selector posicion ... ");
            StartCoroutine(RutinaSelector(SelectorPosicion, false));
        }

        /// <summary>
        /// dir true opens and false closes: the player camera and texture are switched opposite to
        /// dir, the panel is activated before opening tweens so they are visible, and when closing
        /// it is deactivated only after PlayAllTweens' returned duration has elapsed so the reverse
        /// animation can play.
        /// </summary>
        private IEnumerator RutinaSelector(GameObject selector, bool dir)
        {
            CamaraJugador.enabled = !dir;
            NGUITools.SetActive(TexturaJugador.gameObject, !dir);
            
            if (dir)
            {                
                NGUITools.SetActive(selector, dir);
            }
         
            yield return new WaitForSeconds(UtilidadesNGUI.PlayAllTweens(selector, dir));

            if(!dir)
            {
                NGUITools.SetActive(selector, dir);
            }
        }

        /// <summary>
        /// Parses a number and returns it only when it lies in 2..99, or 1..99 for a goalkeeper,
        /// otherwise 0; for example "1" gives 0 for a field player but 1 for a goalkeeper, and
        /// "100" or "abc" give 0.
        /// </summary>
        private int validarDorsal(bool portero, string valor)
        {
            int r = 0;
            int tmp = 0;
            int min = 2;
            int max = 99;

            if (int.TryParse(valor, out tmp))
            {
                r = tmp;

                if (portero)
                {
                    min = 1;
                }

                if (r < min || r > max)
                {
                    r = 0;
                }
            }

            return r;
        }

        public string GetNombrePosicion()
        {
            return GetNombrePosicion(_posicionSeleccionada);
        }

        public string GetNombrePosicionBreve()
        {
            return GetNombrePosicionBreve(_posicionSeleccionada);
        }

        /// <summary>
        /// Maps each position to a "posicion_N" key and localizes it; a value not listed leaves the
        /// key empty and that empty key is passed to I18N as is.
        /// </summary>
        private string GetNombrePosicion(EJugadorPosiciones posicion)
        {
            string nombreResult = string.Empty;

            switch (posicion)
            {
            case EJugadorPosiciones.CentrocampistaMedioCentro:
                nombreResult = "posicion_8";
                break;
            case EJugadorPosiciones.CentrocampistaMedioDefensivo:
                nombreResult = "posicion_7";
                break;
            case EJugadorPosiciones.CentrocampistaMedioDerecho:
                nombreResult = "posicion_6";
                break;
            case EJugadorPosiciones.CentrocampistaMedioIzquierdo:
                nombreResult = "posicion_9";
                break;
            case EJugadorPosiciones.DefensaCentralDerecho:
                nombreResult = "posicion_3";
                break;
            case EJugadorPosiciones.DefensaCentralIzquierdo:
                nombreResult = "posicion_4";
                break;
            case EJugadorPosiciones.DefensaLateralDerecho:
                nombreResult = "posicion_2";
                break;
            case EJugadorPosiciones.DefensaLateralIzquierdo:
                nombreResult = "posicion_5";
                break;
            case EJugadorPosiciones.Delantero:
                nombreResult = "posicion_10";
                break;
            case EJugadorPosiciones.SegundoDelantero:
                nombreResult = "posicion_11";
                break;
            case EJugadorPosiciones.Portero:
                nombreResult = "posicion_1";
                break;
            }

            return I18N.GetString(nombreResult);
        }

        /// <summary>
        /// Groups positions into defender, midfielder, forward and goalkeeper keys, with a fallback
        /// key for any other value, and logs each lookup.
        /// </summary>
        private string GetNombrePosicionBreve(EJugadorPosiciones posicion)
        {
            string nombreResult = string.Empty;

            switch (posicion)
            {
                case EJugadorPosiciones.CentrocampistaMedioDerecho:
                case EJugadorPosiciones.CentrocampistaMedioDefensivo:
                case EJugadorPosiciones.CentrocampistaMedioCentro:
                case EJugadorPosiciones.CentrocampistaMedioIzquierdo:
                    nombreResult = "creador_centrocampista_breve";
                    break;
                case EJugadorPosiciones.DefensaLateralDerecho:
                case EJugadorPosiciones.DefensaCentralDerecho:
                case EJugadorPosiciones.DefensaCentralIzquierdo:
                case EJugadorPosiciones.DefensaLateralIzquierdo:
                    nombreResult = "creador_defensa_breve";
                    break;
                case EJugadorPosiciones.Delantero:
                case EJugadorPosiciones.SegundoDelantero:
                    nombreResult = "creador_delantero_breve";
                    break;
                case EJugadorPosiciones.Portero:
                    nombreResult = "creador_portero_breve";
                    break;                
                default:
                    nombreResult = "creador_noposicion_breve";
                    break;
            }

            Debug.Log("Posicion breve del jugador " + posicion + " nombre " + nombreResult);

            return I18N.GetString(nombreResult);
        }


        /// <summary>
        /// Offers numbers 2 to 99 as boxed ints with the current number preselected; the choice
        /// arrives later through OnDorsalChanged, while the position selector is closed right away
        /// in either branch.
        /// </summary>
        public void PideDorsal(bool portero)
        {
            if(DesactivarDorsal == false)
            {
                List<object> numeros = new List<object>();

                for (int i = 2; i <= 99; i++)
                {
                    numeros.Add(i);
                }

                // The picker result is delivered to OnDorsalChanged through this callback.
                ColaMensajes.EncolarMensajeSelector(numeros, _dorsalSeleccionado, new MensajeGUISelector.CallBackMensajeSelector(OnDorsalChanged));
            }
            else
            {
                // With numbers disabled the number is fixed at 10, and the label still updates
                // through the usual path.
                OnDorsalChanged(10);
            }                       

            CerrarSelectorPosicion();
        }

        /// <summary>
        /// Each checkbox handler follows the same pattern: ignore the untick event, store the
        /// position, then request a number with the goalkeeper flag false.
        /// </summary>
        public void SeleccionarDefensaLateralDerecho(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.DefensaLateralDerecho;
                PideDorsal(false);
            }            
        }

        public void SeleccionarDefensaLateralIzquierdo(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.DefensaLateralIzquierdo;
                PideDorsal(false);
            }                
        }

        public void SeleccionarDefensaCentralDerecho(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.DefensaCentralDerecho;
                PideDorsal(false);
            }                
        }

        public void SeleccionarDefensaCentralIzquierdo(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.DefensaCentralIzquierdo;
                PideDorsal(false);
            }                
        }

        public void SeleccionarMedioDerecho(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.CentrocampistaMedioDerecho;
                PideDorsal(false);
            }                
        }

        public void SeleccionarMedioIzquierdo(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.CentrocampistaMedioIzquierdo;
                PideDorsal(false);
            }                
        }

        public void SeleccionarMedioDefensivo(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.CentrocampistaMedioDefensivo;
                PideDorsal(false);
            }                
        }

        public void SeleccionarMedioCentral(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.CentrocampistaMedioCentro;
                PideDorsal(false);
            }                
        }

        public void SeleccionarDelantero(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.Delantero;
                PideDorsal(false);
            }                
        }

        public void SeleccionarDelanteroExtremo(bool active)
        {
            if (active)
            {
                _posicionSeleccionada = EJugadorPosiciones.SegundoDelantero;
                PideDorsal(false);
            }                
        }
        
        /// <summary>
        /// Truncates and uppercases the name, writes it to the input, then reads the input's text
        /// back as the stored name, so whatever the input keeps is what other screens see; an empty
        /// result marks the name invalid.
        /// </summary>
        public void ActualizarNombre()
        {
            string preparado = _nombreJugador;
            if(_nombreJugador.Length>MaxCaracteresNombre)
            {
                preparado = _nombreJugador.Substring(0, MaxCaracteresNombre);
            }
            
            LabelNombreJugadorInput.text = preparado.ToUpper();

            _nombreJugador = LabelNombreJugadorInput.text;

            if (!string.IsNullOrEmpty(_nombreJugador))
            {
                _nombreValido = true;
            }
            else
            {
                _nombreValido = false;
            }

            ActualizarBoton();
        }

        /// <summary>
        /// Builds the position label; for example Delantero with number 9 gives the localized
        /// uppercase name followed by " (9)", or just the name when DesactivarDorsal is set.
        /// </summary>
        private void ActualizarDorsal()
        {            
            string siguienteTexto = "{0} ({1})";

            if (DesactivarDorsal == true)
            {
                siguienteTexto = "{0}";
            }

            LabelPosicionJugadorInput.text = string.Format(siguienteTexto,GetNombrePosicion(_posicionSeleccionada).ToUpper(), _dorsalSeleccionado.ToString());
            _dorsalValido = true;
            ActualizarBoton();
        }

        /// <summary>
        /// The accept button shows only when DatosValidos holds; then both markers are cleared and
        /// at most one is shown again, so with neither name nor number set only the name marker
        /// appears.
        /// </summary>
        public void ActualizarBoton()
        {            
            NGUITools.SetActive(BotonAceptar, DatosValidos);            

            NGUITools.SetActive(MarcadorNombre, false);
            NGUITools.SetActive(MarcadorPosicion, false);

            if(!_nombreValido)
            {
                NGUITools.SetActive(MarcadorNombre, true);
                return;
            }

            if (!_dorsalValido)
            {                
                    NGUITools.SetActive(MarcadorPosicion, true);
                return;
            }            
        }

        /// <summary>
        /// Goes back to the character creator state without clearing anything entered here.
        /// </summary>
        public void OnAtras()
        {
            StateManager.Instance.currentState = "GUICreadorPersonajes";
        }
    }
