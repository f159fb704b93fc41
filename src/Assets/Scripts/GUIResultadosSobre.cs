/*
 * Shows the contents of the last opened pack one card at a time. BeginState raises cargandoDatos,
 * and Update waits until the player data has no pending requests. It then builds the cards from
 * tienda.contenidoUltimoSobre, or, when that is null, returns to GUITiendaItems or GUICraft
 * depending on EsEnTienda. Each card plays its intro animation and reports back through
 * OnNextAnimado, which starts the next card and, after the last one, reveals the continue button.
 * EndState clears contenidoUltimoSobre, so a later visit without fresh data goes straight back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using P31RestKit;

    public class GUIResultadosSobre : GUIEstadoBase
    {        
        public GameObject PrefabItemSalidoSobre;
        public UILabel lbTitulo;
        public UIGrid ContenedorItems;
        public GameObject btnSiguiente;
        public Sobre sobreActual;

        public bool EsEnTienda = true;

        /// <summary>
        /// True from BeginState until the first Update that finds no pending requests, so the cards
        /// are built only once per visit.
        /// </summary>
        private bool cargandoDatos;

        /// <summary>
        /// Index of the card now animating; totalItems holds the card count for the end-of-sequence
        /// check.
        /// </summary>
        private int animadoActual;
        private int totalItems;

        private List<ItemSobreAnimado> items;

        public override void BeginState()
        {
            base.BeginState();
            cargandoDatos = true;
            this.pnFullScreen.MostrarFondo("fondotrabajorealizado");
        }

        public override void EndState()
        {
            base.EndState();
            DatosJugador.Jugador.tienda.contenidoUltimoSobre = null;
        }

        public override void Update()
        {
            base.Update();

            if (cargandoDatos && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
            {
                cargandoDatos = false;
                if (DatosJugador.Jugador.tienda.contenidoUltimoSobre != null)
                {
                    MostrarItems();                    
                }
                else
                {
                    //Si no hay datos nos volvemos a la tienda              
                    StateManager.Instance.currentState = EsEnTienda?"GUITiendaItems":"GUICraft";
                }
            }
       }
       

        public void MostrarItems()
        {
            // limpiar items anteriores
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in this.ContenedorItems.gameObject.transform)
            {
                children.Add(child.gameObject);
            }
            // Children are collected first and destroyed afterwards, so the transform is not
            // changed while it is being iterated.
            children.ForEach(child => UnityEngine.Object.DestroyImmediate(child));

            // Anadir nuevos items
            this.animadoActual = 0;
            this.totalItems = DatosJugador.Jugador.tienda.contenidoUltimoSobre.items.Count;
            this.items = new List<ItemSobreAnimado>();

            foreach (MaterialInventario material in DatosJugador.Jugador.tienda.contenidoUltimoSobre.items)
            {
                GameObject itemView = NGUITools.AddChild(ContenedorItems.gameObject, PrefabItemSalidoSobre);
                itemView.name = material.nombre;
                ItemSobreAnimado slot = itemView.GetComponent<ItemSobreAnimado>();
                slot.Controlador = this;
                slot.Asignar(material);
                this.items.Add(slot);
            }

            //Centrar y animar primer item
            ContenedorItems.repositionNow = true;
            // Shifts the grid left by half the span between the first and last cell so the row is
            // centred; with cellWidth 100 and 3 items the offset is -(50 × 2) = -100.
            float incrementoXPos = -((ContenedorItems.cellWidth / 2.0f) * (totalItems - 1));
            ContenedorItems.transform.localPosition = new Vector3(incrementoXPos, ContenedorItems.transform.localPosition.y, ContenedorItems.transform.localPosition.z);
            // Starts only the first card; the pack must hold at least one item.
            items[animadoActual].Animar();
            
            // Ocultar boton continuar
            NGUITools.SetActive(btnSiguiente, false);

            //Actulizar título
            lbTitulo.text = this.sobreActual.nombre.ToUpper();
        }

        public void OnContinuar()
        {
            StateManager.Instance.currentState = "GUITiendaItems";
        }

        public void OnNextAnimado()
        {
            // With 3 cards, the third callback raises animadoActual to 3, which fails the 3 > 3
            // test and shows the continue button instead.
            animadoActual++;
            if (totalItems > animadoActual)
            {
                items[animadoActual].Animar();
            }
            else
            {
                NGUITools.SetActive(btnSiguiente, true);
            }
        }

    }
