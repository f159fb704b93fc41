/*
 * One purchasable card in the object shop. ActualizarComponenteSlot stores the item, seeds a
 * countdown for time-limited editions, and fills prices, limited-edition styling, the level lock,
 * icons and increments. Update ticks the countdown each frame and, at zero, calls the controller's
 * Caducado, which removes the item and rebuilds the list, destroying this card. Clicking the card
 * starts a try-on through ProbarItem, and the buy button goes to ComprarItem.
 */
using UnityEngine;
using System;

    public class ObjetoComprableTienda : MonoBehaviour
    {
        public WidgetsObjetoTienda widgets;
        public GUITiendaObjetos Controlador;
        public Item objetoMostrado;
        /// <summary>
        /// Remaining time of a time-limited offer; it is seeded only for such items and decremented
        /// in Update.
        /// </summary>
        private TimeSpan restante;

        /// <summary>
        /// Background and hover colors for limited and personalised offers.
        /// </summary>
        public Color ColorOfertaEspecial;
        public Color ColorOfertaEspecialH;

        public Color ColorOfertaPersonalizada;
        public Color ColorOfertaPersonalizadaH;

        public void ActualizarComponenteSlot(Item objeto)
        {

            objetoMostrado = objeto;
            if (objetoMostrado.IsEdicionLimitadaTiempo())
            {
                // Days, hours and minutes come from the item; for 1, 2 and 30 the countdown starts
                // at 1 day 02:30:00.
                restante = new TimeSpan(objetoMostrado.dias, objetoMostrado.horas, objetoMostrado.minutos, 0);
            }
            ActualizarComponenteSlot();
        }

        public void ActualizarComponenteSlot()
        {
            // The parameterless overload reads restante, so for time-limited items the other
            // overload must have run first.
            bool esEdicionLimitada = objetoMostrado.IsEdicionLimitada();

            // Nombre del item
            widgets.lbNombre.text = objetoMostrado.nombre.ToUpper();
            
            // Costes
            if(!esEdicionLimitada)
                NGUITools.SetActive(widgets.spFondoEscudos.gameObject, objetoMostrado.costeEscudos != 0);
            // Zero costs hide their price block. "N0" formats with group separators and no
            // decimals, so 12500 becomes 12,500 under a culture using commas.
            NGUITools.SetActive(widgets.CosteDinero, objetoMostrado.costeDinero != 0);
            NGUITools.SetActive(widgets.CosteEscudos, objetoMostrado.costeEscudos != 0);

            widgets.lbCosteDinero.text = objetoMostrado.costeDinero.ToString("N0");
            widgets.lbCosteEscudos.text = objetoMostrado.costeEscudos.ToString("N0");

            if (esEdicionLimitada)
            {
                // Previous prices are shown only when nonzero.
                NGUITools.SetActive(widgets.CosteDineroOld, (objetoMostrado.oldcosteDinero != 0));
                NGUITools.SetActive(widgets.CosteEscudosOld, (objetoMostrado.oldcosteEscudos != 0));

                widgets.lbCosteDineroOld.text = objetoMostrado.oldcosteDinero.ToString("N0");
                widgets.lbCosteEscudosOld.text = objetoMostrado.oldcosteEscudos.ToString("N0");

                // Cantidad/Tiempo Limitado
                if (objetoMostrado.IsEdicionLimitadaStock())
                {
                    NGUITools.SetActive(widgets.lbCantidadLimitada.gameObject, true);
                    NGUITools.SetActive(widgets.TiempoLimitado, false);

                    // Stock-limited items show the unit count and hide the timer; otherwise the
                    // timer shows restante.
                    widgets.lbCantidadLimitada.text = string.Format("{0} Unds", objetoMostrado.stock);
                }
                else
                {
                    NGUITools.SetActive(widgets.lbCantidadLimitada.gameObject, false);
                    NGUITools.SetActive(widgets.TiempoLimitado, true);
                    widgets.lbTiempoLimitado.text = restante.ToStringFormatShort();                    
                }

                // The button color component is optional; hover colors are set only when it is
                // present.
                UIButtonColor botonComprar = GetComponent<UIButtonColor>();
                
                if (objetoMostrado.IsPersonalizado())
                {
                    widgets.spFondo.color = ColorOfertaPersonalizada;
                    if (botonComprar)
                    {
                        botonComprar.hover = ColorOfertaPersonalizadaH;
                    }
                    NGUITools.SetActive(widgets.AnimPersonalizada, true);
                    widgets.lbEdicionLimitada.text = I18N.GetString("tienda_edicionpersonalizada").ToUpper();
                }
                else
                {
                    widgets.spFondo.color = ColorOfertaEspecial;
                    if (botonComprar)
                    {
                        botonComprar.hover = ColorOfertaEspecialH;
                    }
                    NGUITools.SetActive(widgets.AnimPersonalizada, false);
                    widgets.lbEdicionLimitada.text = I18N.GetString("tienda_edicionlimitada").ToUpper();
                }
            }

            // Nivel Requerido
            NGUITools.SetActive(widgets.BloqueNivel, objetoMostrado.nivel > DatosJugador.Jugador.recursos.nivel);
            // The lock block set just above shows while the item's level exceeds the player's, for
            // example level 10 against player level 8.
            widgets.lbNivelBloqueo.text = I18N.GetString("nivel").ToUpper() + " " + objetoMostrado.nivel.ToString();

            // Icono del Item
            if (objetoMostrado.imagen != null)
            {
                // Images load from Config.CDN by name; with a null image LoadTexture is not called
                // and the icon is left as it was.
                widgets.spIconoItem.LoadTexture(Config.CDN, objetoMostrado.imagen);
            }

            // Icono de los Recursos
            widgets.spIconoEscudos.LoadTexture(Config.CDN, Config.Imagenes.iconoescudo);

            // Incrementos
            if (objetoMostrado.incrementos != null)
            {
                widgets.incrementos.Configurar(objetoMostrado.incrementos);
            }
            else
            {
                Debug.LogWarning("El objeto " + gameObject.name + " no tiene incrementos !");
            }
        }
       

        public void Resaltar(bool on)
        {
        }
        
        public void OnComprar()
        {
            Controlador.ComprarItem(objetoMostrado);
        }

        public void OnClick()
        {
            Controlador.ProbarItem(this);
        }

        public void Update()
        {
            if (objetoMostrado != null && objetoMostrado.IsEdicionLimitadaTiempo())
            {
                // Time.deltaTime is in seconds and a tick is 100 ns, so it is scaled by
                // 10,000,000; a 0.02 s frame subtracts 200,000 ticks.
                restante -= new TimeSpan((long)(Time.deltaTime * 10000000));

                widgets.lbTiempoLimitado.text = restante.ToStringFormatShort();

                // Once the countdown is at or below zero, the controller removes the item and
                // rebuilds the list, which destroys this card.
                if (restante <= TimeSpan.Zero)
                {
                    Controlador.Caducado(objetoMostrado);
                }
            }
        }
    }

    /// <summary>
    /// Serialized widget references for the card, assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public class WidgetsObjetoTienda
    {
        public UILabel lbNombre;
        public UISprite spFondo;
        public UISprite spFondoEscudos;
        public UIRemoteTexture spIconoItem;
        public GameObject BloqueNivel;
        public UILabel lbNivelBloqueo;
        public GameObject btnComprar;
        public GameObject CosteEscudos;
        public UILabel lbCosteEscudos;
        public GameObject CosteDinero;
        public UILabel lbCosteDinero;
        public GameObject CosteEscudosOld;
        public UILabel lbCosteEscudosOld;
        public GameObject CosteDineroOld;
        public UILabel lbCosteDineroOld;
        public UIRemoteTexture spIconoEscudos;        
        public GameObject TiempoLimitado;        
        public UILabel lbTiempoLimitado;
        public UILabel lbCantidadLimitada;
        public UILabel lbEdicionLimitada;
        public UIIncrementos incrementos;
        public GameObject AnimPersonalizada;
    }
