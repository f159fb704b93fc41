/*
 * Logs in through Facebook and then through the game server. BeginState decrypts any Facebook id
 * stored in the account. FacebookLogin waits a frame, steps through the manager's login enumerator
 * and, on success, asks the server to log in with the token. When an old id exists, the new and
 * old ids are passed encrypted together. GetLoginFacebook stores the returned account,
 * localisation, config and initial data, installs GUILogin.ServerStCallback and loads the creator
 * or Home level. Failures return to GUILoginSelect.
 */
using UnityEngine;
using System.Collections;
using PRINOTRA;

public class GUILoginFacebook : GUIEstadoBase {
	
	private bool FacebookLogout;
	private bool FacebookLoginDone;

    private string _oldFacebookId = string.Empty;
	
	public override void BeginState() {
		base.BeginState();
		pnFullScreen.MostrarFondo();
        if (Config.Cuenta != null && !string.IsNullOrEmpty(Config.Cuenta.idfb))
        {
            // This must be set before FacebookLogin builds checkids from _oldFacebookId.
            _oldFacebookId = PRINOTRA.CryptoManager.Decrypt(Config.Cuenta.idfb, PRINOTRA.CryptoManager.GlobalKey);
            Debug.Log("Old Facebook id is " + _oldFacebookId);
        }
        StartCoroutine(FacebookLogin());
	}
	
    private void GetLoginFacebook(ErrorRedBase error, UtilidadesRedConfig.ConfigInicialCompleta conf)
    {
		if (error.codigo != 0)
        {
			StateManager.Instance.currentState = "GUILoginSelect";
			ColaMensajes.EncolarMensajeBasicoServer(error);
			return;
		}

        Debug.Log("Got Facebook login !");

		// A successful reply without an account stops here and leaves the state unchanged.
		if (conf.status.cuenta == null) {
			PRINOTRADebug.LogError("Could not get account from login");
			return;
		}
		
		// Configuracion.
		Config.ConfigActual.cuenta = conf.status.cuenta;
        Config.ActualizarVersionTesting();
		if (conf.status.localizacion != null) {
			Config.ConfigActual.localizacion = conf.status.localizacion;
		}
		if (conf.status.config != null) {
			Config.ConfigActual.config = conf.status.config;
		}
		if (conf.datosiniciales != null) {
			DatosJugador.SetDatosIniciales(conf.datosiniciales);
		}
		
		ComunRed.ServerStatusCallback = GUILogin.ServerStCallback;
		ApsFlyerWrapper.LogEvent("registration", string.Empty);
		if (Config.Cuenta.alta) {
			StateManager.Instance.LoadLevel("CreadorPersonaje");
		}
        else
        {
			StateManager.Instance.LoadLevel("Home");
		}

	}
	
	public IEnumerator FacebookLogin () {
		
		yield return new WaitForEndOfFrame();
		
		if(PRINOTRAFacebookManager.Supported)
        {
			PRINOTRAFacebookManager fb = PRINOTRAFacebookManager.Instance;
			IEnumerator fb_login = fb.StartLogin(false);
			if(fb_login != null)
            {
				// Each step of the login enumerator is yielded from here, so this coroutine waits
				// on the same things the enumerator does.
				yield return fb_login.Current;
				while(fb_login.MoveNext())
                {
					yield return fb_login.Current;
				}
			}
			
			if(fb.Status != PRINOTRAFacebookManager.AuthStatus.LOGGED_IN)
            {
				StateManager.Instance.currentState = "GUILoginSelect";
				yield break;
			}
			
			string checkids = string.Empty;
			if(!string.IsNullOrEmpty(_oldFacebookId))
            {
				// With both ids present, checkids reads "new:old" before encryption. Without an
				// old id it stays empty.
				checkids = string.Format("{0}:{1}", fb.UserId, _oldFacebookId);
				Debug.Log("CheckIds " + checkids);
				
				checkids = CryptoManager.Encrypt(checkids, CryptoManager.GlobalKey);
			}

			StartCoroutine(UtilidadesRedRegistro.GetLoginFacebook (fb.AuthToken, fb.UserMail, fb.UserId, fb.UserId, fb.UserCompleteName, checkids, GetLoginFacebook));

		}
        else
        {
			StateManager.Instance.currentState = "GUILoginSelect";
		}
	}
	
	public void FacebookDidLogin () {
		Debug.Log ("Facebook did login ...");
		FacebookLoginDone = true;
	}
	
	public void FacebookDidNotLogin() {
		Debug.Log ("Facebook did not login ...");
		// Vuelta a la intro
		FacebookLogout = true;
	}
	
	public void FacebookSessionInvalidated () {
        FacebookLogout = true;
    }
	
	public void FacebookSessionDidExtendToken () {
		FacebookLogout = false;
	}
}
