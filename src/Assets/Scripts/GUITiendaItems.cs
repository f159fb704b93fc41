/*
 * Lists the purchasable packs and handles buying one, plus the follow-up when the server returns
 * items that do not fit in the inventory. BeginState requests fresh shop data and raises two flags
 * that Update clears once the player data has no pending requests. One flag rebuilds the pack
 * list; the other checks ItemsNoCaben after any message on screen or in the queue has been
 * dismissed. A confirmed purchase passes the pack to GUIResultadosSobre, which waits for the
 * purchase request before showing the contents. EsEnTienda picks the background and the state
 * returned to on close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using P31RestKit;

    public class GUITiendaItems : GUIEstadoBase
    {
        public UITweener AnimacionVentana;
        public UITable ListadoItems;
        public GameObject PrefabSobre;

        public bool EsEnTienda = true;

        private bool cargandoDatos;
        /// <summary>
        /// Stays raised until the inventory check can run without overlapping another dialog; it is
        /// set again after buying slots so the check repeats.
        /// </summary>
        private bool resolviendoConflictoInventario;
        private Sobre comprando;
        
        public override void BeginState()
        {
            base.BeginState();            
            DatosJugador.ActualizarDatosTiendaItems();
            cargandoDatos = true;
            resolviendoConflictoInventario = true;
            if(this.EsEnTienda)
                this.pnFullScreen.MostrarFondo("fondotienda");
            else
                this.pnFullScreen.MostrarFondo("fondocrafting");
        }

        public void OnCerrar()
        {
            // The state is switched before the window tween is toggled back; clearing
            // eventReceiver stops the tween from notifying this object when it finishes.
            StateManager.Instance.currentState = (this.EsEnTienda?"GUITienda":"GUICraft");
            AnimacionVentana.Toggle();
            AnimacionVentana.eventReceiver = null;
        }

        public override void Update()
        {
            base.Update();

            if (cargandoDatos && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
            {
                cargandoDatos = false;
                MostrarItemsTienda();
            }
            if (resolviendoConflictoInventario && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones && !this.pnFullScreen.IsMostrandoMensaje() && !ColaMensajes.TieneMensajesPendientes())
            {
                resolviendoConflictoInventario = false;

                //Si nos ha llegado una respuesta con items que no caben, mostramos mensaje de que no caben.
                if (DatosJugador.Jugador.ItemsNoCaben != null && DatosJugador.Jugador.ItemsNoCaben.Count > 0)
                {
                    ColaMensajes.EncolarMensajeInventario(DatosJugador.Jugador.inventario.escudosaumento, OnRespuestaMensajeInventarioLleno);
                }
            }
        }

        public void MostrarItemsTienda()
        {
            // limpiar items anteriores
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in this.ListadoItems.gameObject.transform)
            {
                children.Add(child.gameObject);
            }
            // Children are gathered before destroying so the transform is not modified while it is
            // being iterated.
            children.ForEach(child => UnityEngine.Object.DestroyImmediate(child));
            ListadoItems.repositionNow = true;


            // Anadir nuevos items
            foreach (Sobre sobre in DatosJugador.Jugador.tienda.sobres)
            {

                GameObject itemView = NGUITools.AddChild(ListadoItems.gameObject, PrefabSobre);
                itemView.name = sobre.nombre;
                SobreComprableTienda slot = itemView.GetComponent<SobreComprableTienda>();
                slot.Controlador = this;
                slot.ActualizarComponenteSlot(sobre);
            }

            ListadoItems.repositionNow = true;
        }

        public void ComprarSobre(Sobre aComprar)
        {
            comprando = aComprar;
            ErrorRedBase mensajeDialogo = Config.Localizacion.GetMensaje("tienda_confirmacioncompra");
            // The localized title and message are format strings whose {0} receives the pack name.
            mensajeDialogo.titulo = string.Format(mensajeDialogo.titulo, comprando.nombre);
            mensajeDialogo.mensaje = string.Format(mensajeDialogo.mensaje, comprando.nombre);
            mensajeDialogo.imagen = comprando.imagen;
            ColaMensajes.EncolarMensajeBasicoServerConfirmacion(mensajeDialogo, ComprarSobreConfirmado);
        }
        
        public void ComprarSobreConfirmado(bool aceptar)
        {
            if (aceptar)
            {
                DatosJugador.ComprarSobre(comprando);
                // sobreActual must be set before switching state, because the results screen reads
                // its name for the title.
                GUIResultadosSobre ctrlResult = (GUIResultadosSobre)StateManager.Instance.GetStateObject("GUIResultadosSobre");
                ctrlResult.sobreActual = comprando;
                StateManager.Instance.currentState = "GUIResultadosSobre";
            }
        }

        public void OnObtenerEscudos()
        {
            ColaMensajes.EncolarMensajeTienda();
        }

        //Si devuelve true compramos espacio extra y guardamos items
        public void OnRespuestaMensajeInventarioLleno(bool respuesta)
        {
            if (respuesta == true)
            {
                // Raising the flag makes Update repeat the check after this request resolves,
                // offering more slots again if some items still do not fit.
                DatosJugador.ComprarSlotsInventarioYGuardarMateriales();
                //Volvemos a actualizar la tienda para repetir el paso si el espacio no ha sido suficiente
                resolviendoConflictoInventario = true;
            }
            else
            {
                //Antes de ir a gestionar inventario hay que volver a comprobar los items que no caben
                GestionInventarioController ctrlGestion = (GestionInventarioController)StateManager.Instance.GetStateObject("GUIGestionInventario");
                // estadoRetorno names this state; re-entering it runs BeginState, which raises the
                // inventory check again.
                ctrlGestion.estadoRetorno = "GUITiendaItems";
                StateManager.Instance.currentState = "GUIGestionInventario";
            }
        }
    }
