/*
 * Shop for clothing and gear filtered by inventory slot, with a try-on preview on a 3D character.
 * BeginState requests shop objects, and the team if it is not loaded, then raises cargandoDatos.
 * Update waits until no requests are pending and no message is showing. It then dresses the
 * character from the equipped team, stores that outfit as strRopaOriginalPersonaje, and either
 * applies a category redirect saved in PlayerPrefs or builds the list for the current filter.
 * Clicking a card sets probandoActual, whose setter restarts the RutinaProbarItem coroutine;
 * setting it to null restores the stored outfit. A confirmed purchase raises cargandoDatos again,
 * so the same reload path redresses the character and rebuilds the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

    public class GUITiendaObjetos : GUIEstadoBase
    {
        public UITweener AnimacionVentana;

        public UITable ListadoItems;

        public UIDraggablePanel PanelItems;
        public GameObject PrefabItems;
        public GameObject PrefabItemsLimitados;

        //Objeto actual seleccionado:
        public UILabel lbNombreObjetoActual;        

        /// <summary>
        /// Three fixed rows show up to three base increments of the item equipped in the selected
        /// slot; each row is hidden when that increment does not exist.
        /// </summary>
        public GameObject Incremento1;
        public UILabel lbIncremento1;
        public UISprite spIncremento1;

        public GameObject Incremento2;
        public UILabel lbIncremento2;
        public UISprite spIncremento2;

        public GameObject Incremento3;
        public UILabel lbIncremento3;
        public UISprite spIncremento3;

        public Character PersonajeVestible;
        public UILabel lbSinElementos;
        public GameObject SpinnerEquipando;
        public GameObject TexturaJugador;
        public Camera CamaraJugador;

        public UICheckbox btnCamiseta;
        public UICheckbox btnPantalon;
        public UICheckbox btnMedias;
        public UICheckbox btnBotas;
        public UICheckbox btnAmuleto;
        public UICheckbox btnBalon;

        private ControlesJugador _controlesJugador;

        /// <summary>
        /// Slot whose items are listed; it starts at Camiseta and is changed by the tab handlers
        /// and by a PlayerPrefs redirect.
        /// </summary>
        private EInventarioSlot filtroActual = EInventarioSlot.Camiseta;        
        private TimeSpan restante;
        private bool cargandoDatos;
        /// <summary>
        /// Outfit string captured from the character's equipped state; try-on previews are built on
        /// it, and it is restored when previewing stops or the state ends.
        /// </summary>
        private string strRopaOriginalPersonaje;
        
        /// <summary>
        /// Personalised item shown during this visit; it is reset to null in BeginState, so the
        /// analytics event fires at most once per visit.
        /// </summary>
        private Item _itemPersoMostrado;
        private Item comprando;

        private ObjetoComprableTienda _probando;
        private ObjetoComprableTienda probandoActual
        {
            // Setting a different card clears the previous card's highlight. The coroutine is
            // stopped and started by name, since StopCoroutine with a string only stops coroutines
            // started the same way, so a single try-on runs at a time.
            set
            {
                if(_probando != null && _probando != value)
                    _probando.Resaltar(false);
                    
                _probando = value;
                
                if(value != null)
                {
                
                    StopCoroutine("RutinaProbarItem");
                    StartCoroutine("RutinaProbarItem");
                }
                else
                {
                    this.PersonajeVestible.ShowFromConfig(this.strRopaOriginalPersonaje);
                }
            }
            get{
                return _probando;
            }
        }

        private System.Collections.IEnumerator RutinaProbarItem()
        {
            // Waits for any character load in progress before deciding whether to preview.
            while (!PersonajeVestible.IsCharacterReady)
            {
                yield return new WaitForEndOfFrame();
            }

            // Amulets are not dressed on the character, so for them, or when the preview was
            // cleared, only the spinner is hidden.
            if (PersonajeVestible.IsCharacterReady && (_probando != null) && (_probando.objetoMostrado.GetCategoria() != EInventarioSlot.Amuleto))
            {
                NGUITools.SetActive(SpinnerEquipando, true);
                NGUITools.SetActive(TexturaJugador, false);

                // The stored outfit is applied first so the tried item goes onto the original
                // outfit rather than onto a previously tried one; each change is awaited before
                // the next.
                PersonajeVestible.ShowFromConfig(strRopaOriginalPersonaje);
                while(!PersonajeVestible.IsCharacterReady)
                {
                    yield return new WaitForEndOfFrame();
                }

                PersonajeVestible.ShowItem(_probando.objetoMostrado);
                while (!PersonajeVestible.IsCharacterReady)
                {
                    yield return new WaitForEndOfFrame();
                }

                NGUITools.SetActive(SpinnerEquipando, false);
                NGUITools.SetActive(TexturaJugador, true);

            }else{
                NGUITools.SetActive(SpinnerEquipando, false);
                NGUITools.SetActive(TexturaJugador, true);
                yield break;
            }
        }

        public override void Start()
        {
            base.Start();
            _controlesJugador = PersonajeVestible.GetComponent<ControlesJugador>();
        }

        public override void BeginState()
        {
            base.BeginState();
            CamaraJugador.enabled = true;
            // Captured on entry as a fallback; Update overwrites it once the team has loaded.
            strRopaOriginalPersonaje = PersonajeVestible.GetConfigString();
            NGUITools.SetActive(this.SpinnerEquipando, false);
            NGUITools.SetActive(TexturaJugador, true);
            DatosJugador.ActualizarDatosTiendaObjetos();
            if (DatosJugador.Jugador.equipo == null) DatosJugador.ActualizarEquipo();
            cargandoDatos = true;
            _itemPersoMostrado = null;
            this.pnFullScreen.MostrarFondo("fondotienda");
        }

        public override void EndState()
        {
            // Undoes any try-on so the character leaves this state wearing its original outfit.
            this.PersonajeVestible.ShowFromConfig(strRopaOriginalPersonaje);
            CamaraJugador.enabled = false;
            base.EndState();
        }

        public void OnCerrar()
        {
            StateManager.Instance.currentState = "GUITienda";
            AnimacionVentana.Toggle();            
            AnimacionVentana.eventReceiver = null;
        }

        private void RedireccionExtra(string redir)
        {
            Debug.Log("Redireccionando !");
            // Runs only while this component and its object are active, so a hidden screen does
            // not consume the redirect.
            if (this.enabled && this.gameObject.activeInHierarchy && this.gameObject.activeSelf)
            {
                Debug.Log("Está activo !");
                if (PlayerPrefs.HasKey("redireccion_extra"))
                {
                    string catredir = PlayerPrefs.GetString("redireccion_extra");
                    Debug.Log("Categoría :" + catredir);
                    try
                    {
                        // Parsing ignores case. On an unknown name the warning is logged and the
                        // current filter is kept; the key is deleted either way, so the redirect
                        // applies once.
                        filtroActual = (EInventarioSlot)Enum.Parse(typeof(EInventarioSlot), catredir, true);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogWarning("RedireccionExtra: " + ex.Message);
                    }
                    PlayerPrefs.DeleteKey("redireccion_extra");
                    OnSeccion(filtroActual);
                }
                else
                {
                    MostrarItemsTienda();
                }
            }
        }

        public override void Update()
        {
            base.Update();

            // Also requires that no message is on screen, so the reload after a purchase runs only
            // once any dialog has closed.
            if (cargandoDatos && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones && !this.pnFullScreen.IsMostrandoMensaje())
            {
                cargandoDatos = false;
                this.PersonajeVestible.ShowFromEquipo(DatosJugador.Jugador.equipo);
                // Re-read after dressing from the team so later restores use the outfit the
                // character now wears.
                strRopaOriginalPersonaje = PersonajeVestible.GetConfigString();

                RedireccionExtra(null);
            }
        }        

        public int ComparaItems( Item a, Item b )
        {
            // Sort comparison. Each tie-break compares b to a, giving descending order: higher
            // personalizado first, then limited editions, then higher shield cost, then higher
            // price. For example, two normal items with equal personalizado and shield costs of 50
            // and 20 sort the 50 first.
            if(a.personalizado != b.personalizado)
            {
                return b.personalizado.CompareTo(a.personalizado);
            }
            else if(a.IsEdicionLimitada() != b.IsEdicionLimitada())
            {
                // poner en primer lugar las de edicion limitada
                return b.IsEdicionLimitada().CompareTo(a.IsEdicionLimitada());
            }
            else if(a.costeEscudos != b.costeEscudos)
            {
                return b.costeEscudos.CompareTo(a.costeEscudos);
            }
            else
            {
                return b.precio.CompareTo(a.precio);
            }
        }

        public void MostrarItemsTienda()
        {
            // Cancels any running preview and hides the spinner, since the cards it referred to
            // are about to be destroyed.
            StopCoroutine("RutinaProbarItem");
            NGUITools.SetActive(SpinnerEquipando, false);
            NGUITools.SetActive(TexturaJugador, true);

            PanelItems.ResetPosition();

            // limpiar items anteriores
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in this.ListadoItems.gameObject.transform)
            {
                children.Add(child.gameObject);
            }
            children.ForEach(child => UnityEngine.Object.DestroyImmediate(child));
            ListadoItems.repositionNow = true;

            bool hayItems = false; // SI no hay items de la categoría seleccionada mostraremos el mensaje de sin elementos
            // Only the selected slot's items are kept, and they are sorted with ComparaItems
            // before cards are created.
            List<Item> itemsAMostrar = DatosJugador.Jugador.tienda.objetos.FindAll(x => x.GetCategoria() == filtroActual);
            itemsAMostrar.Sort(ComparaItems);            

            // Anadir nuevos items
            foreach (Item obj in itemsAMostrar)
            {
                if (obj.GetCategoria() != filtroActual) continue;

                GameObject itemView = null;
                
                if (obj.IsEdicionLimitada())
                {
                    if (obj.IsPersonalizado())
                    {
                        // The analytics event is sent only the first time a personalised item is
                        // seen in this visit, with its shield cost as the value.
                        if (_itemPersoMostrado == null)
                        {
                            _itemPersoMostrado = obj;
                            GA.API.Design.NewEvent("OfertaPersonalizada:Mostrada", _itemPersoMostrado.costeEscudos);
                        }
                        else
                        {
                            _itemPersoMostrado = obj; // En caso de haber mas de un ítem personalizado, sólo mostramos el último actualizado.
                        }
                    }
                    itemView = NGUITools.AddChild(ListadoItems.gameObject, PrefabItemsLimitados);
                }else{
                    itemView = NGUITools.AddChild(ListadoItems.gameObject, PrefabItems);
                }
                
                itemView.name = obj.idobjeto.ToString();
                ObjetoComprableTienda slot = itemView.GetComponent<ObjetoComprableTienda>();
                slot.Controlador = this;
                slot.ActualizarComponenteSlot(obj);
                hayItems = true;
            }

            // Repositioning is requested after the cards exist; the following reset of
            // probandoActual dresses the character back in the stored outfit.
            ListadoItems.repositionNow = true;

            // Resaltar objeto actual
            probandoActual = null;

            //Actualizar incrementos y nombre item actual
            Item objActual = DatosJugador.Jugador.equipo.GetItemSlot(filtroActual);
            // The equipped item for the slot comes from the team, which must be loaded by now.
            // With no item equipped, the name is blank and all three increment rows are hidden.
            lbNombreObjetoActual.text = objActual != null ? objActual.nombre.ToUpper() : string.Empty;
            //Rellenar incrementos
            DatoIncremento dato = objActual != null ? objActual.GetIncrementoBase(0) : null;
            if (dato != null)
            {
                NGUITools.SetActive(Incremento1, true);
                // Non-negative values get a plus sign: Mejora 5 shows "+5", 0 shows "+0" and -3
                // shows "-3". The icon sprite name is built from the attribute.
                lbIncremento1.text = ((dato.Mejora >= 0) ? "+" : string.Empty) + dato.Mejora.ToString();
                spIncremento1.spriteName = "icono-habilidad-" + dato.Atributo;
            }
            else
            {
                NGUITools.SetActive(Incremento1, false);
            }

            dato = objActual != null ? objActual.GetIncrementoBase(1) : null;
            if (dato != null)
            {
                NGUITools.SetActive(Incremento2, true);
                lbIncremento2.text = ((dato.Mejora >= 0) ? "+" : string.Empty) + dato.Mejora.ToString();
                spIncremento2.spriteName = "icono-habilidad-" + dato.Atributo;
            }
            else
            {
                NGUITools.SetActive(Incremento2, false);
            }

            dato = objActual != null ? objActual.GetIncrementoBase(2) : null;
            if (dato != null)
            {
                NGUITools.SetActive(Incremento3, true);
                lbIncremento3.text = ((dato.Mejora >= 0) ? "+" : string.Empty) + dato.Mejora.ToString();
                spIncremento3.spriteName = "icono-habilidad-" + dato.Atributo;
            }
            else
            {
                NGUITools.SetActive(Incremento3, false);
            }

            NGUITools.SetActive(lbSinElementos.gameObject, !hayItems);
            if (!hayItems)
            {
                // The empty-list text key is built from the slot name, for example
                // tienda_sinelementos_Botas.
                lbSinElementos.text = I18N.GetString("tienda_sinelementos_" + filtroActual.ToString());
            }
        }

        public void ComprarItem(Item aComprar)
        {            
            // Either cost above the player's balance blocks the purchase. Message 4 is used when
            // the item costs any shields, otherwise message 5; for example, an item costing 0
            // shields and 500 money, with 300 money, gets message 5.
            if (aComprar.costeDinero > DatosJugador.Jugador.recursos.dinero || aComprar.costeEscudos > DatosJugador.Jugador.recursos.escudos)
            {
                ErrorRedBase mensajeSinDinero = (aComprar.costeEscudos > 0)?Config.Localizacion.GetMensaje("tienda_setcomprarobjeto_4"):Config.Localizacion.GetMensaje("tienda_setcomprarobjeto_5");                
                ColaMensajes.EncolarMensajeBasicoServer( mensajeSinDinero );                
            }
            else
            {
                // comprando keeps the item for the confirmation callback.
                comprando = aComprar;
                ErrorRedBase mensajeDialogo = Config.Localizacion.GetMensaje("tienda_confirmacioncompra");
                mensajeDialogo.titulo = string.Format(mensajeDialogo.titulo, comprando.nombre);
                mensajeDialogo.mensaje = string.Format(mensajeDialogo.mensaje, comprando.nombre);
                mensajeDialogo.imagen = comprando.imagen;
                ColaMensajes.EncolarMensajeBasicoServerConfirmacion(mensajeDialogo , ComprarItemConfirmado);
            }
        }

        public void ComprarItemConfirmado(bool aceptar)
        {
            if (aceptar)
            {
                DatosJugador.ComprarObjetoTienda(comprando);
                // Raising the flag reruns the reload in Update once the purchase request resolves.
                cargandoDatos = true;              
            }
        }

        public void ProbarItem(ObjetoComprableTienda obj)
        {
            probandoActual = obj;
        }

        public void Caducado(Item obj)
        {
            // Called by a card whose countdown has run out; removing the item before rebuilding
            // destroys that card and keeps it from being recreated.
            DatosJugador.Jugador.tienda.objetos.Remove(obj);
            MostrarItemsTienda();
        }

        public void OnCamisetas()
        {
            // Each tab handler moves the camera to the matching body area, sets the filter and
            // rebuilds the list.
            _controlesJugador.CambiarZoom(EPosicionesCamaraJugador.Camiseta, false);
            filtroActual = EInventarioSlot.Camiseta;
            MostrarItemsTienda();            
        }

        public void OnPantalones()
        {
            _controlesJugador.CambiarZoom(EPosicionesCamaraJugador.Pantalon, false);
            filtroActual = EInventarioSlot.Pantalon;
            MostrarItemsTienda();            
        }

        public void OnMedias()
        {
            _controlesJugador.CambiarZoom(EPosicionesCamaraJugador.Medias, false);
            filtroActual = EInventarioSlot.Medias;
            MostrarItemsTienda();            
        }

        public void OnBotas()
        {
            _controlesJugador.CambiarZoom(EPosicionesCamaraJugador.Botas, false);
            filtroActual = EInventarioSlot.Botas;
            MostrarItemsTienda();            
        }

        public void OnAmuletos()
        {
            _controlesJugador.CambiarZoom(EPosicionesCamaraJugador.Amuleto, false);
            filtroActual = EInventarioSlot.Amuleto;
            MostrarItemsTienda();            
        }

        public void OnBalones()
        {
            _controlesJugador.CambiarZoom(EPosicionesCamaraJugador.Balon, false);
            filtroActual = EInventarioSlot.Balon;
            MostrarItemsTienda();            
        }

        private void OnSeccion(EInventarioSlot slot)
        {
            // Checks the matching tab so the toggles agree with a filter set from code, then runs
            // that tab's handler; slots not listed here change nothing.
            switch(slot)
            {
            case EInventarioSlot.Camiseta: 
                btnCamiseta.isChecked = true; 
                this.OnCamisetas(); 
                break;
            case EInventarioSlot.Pantalon: 
                btnPantalon.isChecked = true;
                this.OnPantalones(); 
                break;
            case EInventarioSlot.Medias:
                btnMedias.isChecked = true;
                this.OnMedias(); 
                break;
            case EInventarioSlot.Botas:
                btnBotas.isChecked = true;
                this.OnBotas(); 
                break;
            case EInventarioSlot.Amuleto:
                btnAmuleto.isChecked = true;
                this.OnAmuletos(); 
                break;
            case EInventarioSlot.Balon:
                btnBalon.isChecked = true;
                this.OnBalones(); 
                break;
            }
        }
    }
