/*
 * A newspaper signing screen that shows the entered name and takes a 512×512 portrait of the 3D
 * player. When a franchise offer exists, the player is dressed in the official kit only for the
 * photo and the saved configuration string is restored afterwards. OnAceptar moves on to contract
 * signing, and OnAtras returns to character data.
 */
using System.Collections;
using UnityEngine;

public class GUIPeriodicoFichaje : GUIEstadoBase
    {
        public UILabel lbNombreJugador;
        public Transform Jugador;
        public ScreenshotCamera CamaraScreenShotsPeriodico;
        public UITexture TexturaRetrato;
        public GameObject txSpinner;

        private Character _characterJugador;

        public override void BeginState()
        {
            base.BeginState();
            GUIDatosPersonaje _datos = StateManager.Instance.GetComponentInChildren<GUIDatosPersonaje>();
            _characterJugador = Jugador.GetComponentInChildren<Character>();
            lbNombreJugador.text = _datos.NombreJugador;
            pnFullScreen.MostrarFondo("fondocrearavatar");
            StartCoroutine(PrepararFoto());
        }

        /// <summary>
        /// Freezes the player in a front-facing photo pose, then waits frame by frame first for the
        /// character to be ready and then for the screenshot before restoring idle and showing the
        /// image.
        /// </summary>
        private IEnumerator PrepararFoto()
        {
            NGUITools.SetActive(txSpinner, true);
            _characterJugador.SaveConfig();
            _characterJugador.StopIdle();
            _characterJugador.StopAllAnims();
            _characterJugador.GetComponent<ControlesJugador>().SetRotacion(0f);
            _characterJugador.PlayAnimation("posefoto", true, 0f, 1f);

            bool franquicia = false;
            string config = string.Empty;
            if (Config.ConfigActual != null)
            {
                if (Config.ConfigActual.config.ofertafranquicia != null) //hay que ponerle camiseta auténtica, pero tenemos que volver a la config trucha en cuanto acabe
                {
                    franquicia = true;
                    config = _characterJugador.GetConfigString();
                    _characterJugador.ShowFromEquipo(Config.ConfigActual.config.ofertafranquicia.datosequipo.equipacionoficial);
                }
            }

            while (!_characterJugador.IsCharacterReady)
            {
                yield return new WaitForEndOfFrame();
            }

            CamaraScreenShotsPeriodico.RequestScreenshot(512, 512);
            while (!CamaraScreenShotsPeriodico.ScreenShotReady)
            {                
                yield return new WaitForEndOfFrame();
            }

            // Restores the configuration saved before the kit swap, so the photo kit does not
            // remain on the player.
            if (franquicia)
            {
                _characterJugador.ShowFromConfig(config);
            }
            _characterJugador.GoIdle();
            TexturaRetrato.mainTexture = CamaraScreenShotsPeriodico.LastScreenShot;
            NGUITools.SetActive(txSpinner, false);
        }

        public void OnAceptar()
        {
            StateManager.Instance.currentState = "GUIFirmaContrato";
        }

        public void OnAtras()
        {
            StateManager.Instance.currentState = "GUIDatosPersonaje";
        }
}
