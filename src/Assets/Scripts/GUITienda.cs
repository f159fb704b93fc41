/*
 * Main shop screen that routes to the item and object sub-shops and opens the currency purchase
 * messages. It also counts exits without a purchase to decide when to show an interstitial ad.
 * Entering the state turns the player character, zooms the camera out, enables the player camera
 * and starts a coroutine that hides the packs button.
 */
using UnityEngine;

    public class GUITienda : GUIEstadoBase
    {
        public GameObject btnSobres;
        public Camera CamaraJugador;
        public ControlesJugador ControlesJugador;

        public override void BeginState()
        {
            base.BeginState();
            this.ControlesJugador.SetRotacion(180.0f);
            this.ControlesJugador.CambiarZoom(EPosicionesCamaraJugador.General, true);
            this.pnFullScreen.MostrarFondo("fondotienda");
            StartCoroutine(OcultarBotonesBloqueados());
            CamaraJugador.enabled = true;
        }

        public override void EndState()
        {
            base.EndState();
            CamaraJugador.enabled = false;
        }

        public override void Start()
        {
            base.Start();

        }

        private System.Collections.IEnumerator OcultarBotonesBloqueados()
        {
            // Polls once per second while the player level is still 0, so the button is hidden
            // only once the level becomes nonzero.
            while (DatosJugador.Jugador.recursos.nivel == 0)
            {
                yield return new WaitForSeconds(1.0f);
            }

            //Ocultar sobres siempre de momento ya que no está disponible en RRSS
            NGUITools.SetActive(this.btnSobres, false);
        }

        public void OnItems()
        {
            StateManager.Instance.currentState = "GUITiendaItems";
        }

        public void OnObjetos()
        {
            StateManager.Instance.currentState = "GUITiendaObjetos";
        }

        public void OnComprarDinero()
        {
            ColaMensajes.EncolarMensajeTiendaDinero();
        }

        public void OnComprarEscudos()
        {
            ColaMensajes.EncolarMensajeTiendaEscudos();
        }

        public void OnLoadScene(string name)
        {
            // Nothing is counted once Tienda_CompraRealizada holds a nonzero value.
            int compra = PlayerPrefs.GetInt("Tienda_CompraRealizada", 0);
            if (compra == 0)
            {
                int cuantas = PlayerPrefs.GetInt("Tienda_SalidasSinCompra", 0);
                cuantas++;
                PlayerPrefs.SetInt("Tienda_SalidasSinCompra", cuantas);
                int mostrarCada = Config.ConfigActual.config.publicidad.tiendasaltossincompra;

                // A configured threshold of 0 disables the ad. With a threshold of 3, the third
                // exit without a purchase shows it, and deleting the key restarts the count from 1
                // on the next exit.
                if(mostrarCada != 0)
                {
                    if(cuantas >= mostrarCada)
                    {
                        Debug.Log("AdWatcherTienda: Mostraré ad de compra ");
		MonoSingleton<AdManager>.Instance.FetchAndShow("show","interstitial");
	                PlayerPrefs.DeleteKey("Tienda_SalidasSinCompra");
                    }
                }
		else
		{
			Debug.Log("AdWatcherTienda: Ads para tienda desactivados");
		}
		
            }
        }
        
    }
