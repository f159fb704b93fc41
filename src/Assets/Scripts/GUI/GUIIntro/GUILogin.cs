/*
 * Intro state that decides where to send the player after startup. It also holds the server-status
 * handler that the other login states install. DecidirSalto waits one frame, then goes to the
 * Facebook login state when the stored account has a Facebook id. With no account it goes to the
 * login selector; otherwise it loads the character creator or the Home level. ServerStCallback
 * maps status codes to a level and clears images and player data before loading it.
 */
using UnityEngine;
using System.Collections;
using PRINOTRA;

public class GUILogin : GUIEstadoBase {
	
	public static void ServerStCallback(int open, ComunRed.ServerStatusCode status, ErrorRedBase error) {
		
		string lev = string.Empty;
		switch (status) {
		case ComunRed.ServerStatusCode.OBSOLETE_VERSION:
		case ComunRed.ServerStatusCode.USER_BLOCKED:
		case ComunRed.ServerStatusCode.USER_IS_CHEATER:
		case ComunRed.ServerStatusCode.CLOSED_GAME:
		case ComunRed.ServerStatusCode.DISCONNECTED:
			lev = "Preloader";
			break;
		case ComunRed.ServerStatusCode.NO_SECTION:
		case ComunRed.ServerStatusCode.DEVICE_UID_MISMATCH:
		case ComunRed.ServerStatusCode.USER_NOT_EXISTS:
			lev = "Login";
			break;
		case ComunRed.ServerStatusCode.NEEDS_LOGIN:
		case ComunRed.ServerStatusCode.SESSION_CLOSED:
            PlayerPrefs.SetInt("BeALegend.StatusCode", -8);
			lev = "FatalError";
			break;
		}
		
		// Codes that aren't listed leave lev empty, so nothing is cleared or loaded.
		if (!string.IsNullOrEmpty(lev)) {
			ImageManager.ClearGameObject();
			DatosJugador.ClearDatosJugador();
			Application.LoadLevel(lev);
		}

	}
	
	public override void Awake() {
		base.Awake();
        ComunRed.ServerStatusCallback = null;
	}
	
	public override void BeginState() {
		base.BeginState();
		
		// Mostramos el fondo por si hay que ocultarlo al principio
		pnFullScreen.MostrarFondo();
		StartCoroutine(DecidirSalto());
	}
	
	IEnumerator DecidirSalto() {
		yield return new WaitForEndOfFrame();
		if (Config.Cuenta != null) {
			if(!string.IsNullOrEmpty(Config.Cuenta.idfb)) {
				// Login por facebook
				StateManager.Instance.currentState = "GUILoginFacebook";
			}
			else {
				ApsFlyerWrapper.LogEvent("registration", string.Empty);
				ComunRed.ServerStatusCallback = ServerStCallback;
				if (Config.Cuenta.alta) {
					StateManager.Instance.LoadLevelForced("CreadorPersonaje");
				}
				else {
					StateManager.Instance.LoadLevelForced("Home");
				}
			}
		}
		else {
			StateManager.Instance.currentState = "GUILoginSelect";
		}
	}
	
}
