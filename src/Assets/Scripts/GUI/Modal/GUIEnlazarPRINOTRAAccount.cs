/*
 * Screen for linking the current account to an external account. User and password arrive from
 * input callbacks and are stored in fields. A login request runs as a coroutine, and _entrando
 * blocks a second login and the navigation buttons until the reply arrives. Create-account and
 * lost-password open web pages built from configured URL parts.
 */
using UnityEngine;

public class GUIEnlazarPRINOTRAAccount : GUIEstadoBase {
	
	/// <summary>
	/// True while a link request is in flight; cleared in RecibirLogin whatever the result.
	/// </summary>
	private bool _entrando=false;
	
	private string _user;
	private string _pass;
	
	public override void BeginState ()
	{
		base.BeginState ();
		
		pnFullScreen.MostrarFondo("fondocrearavatar");
		
	}
	
	private void RecibirLogin(ErrorRedBase error, int escudos)
	{
		// The server message is queued on success as well as on failure.
		ColaMensajes.EncolarMensajeBasicoServer(error);
		
		if(error.isOK){
			
			// Once linked, the account is no longer anonymous, which GUIMiCuenta uses to hide the
			// promo block.
			Config.Cuenta.cuentaanonima = false;
			StateManager.Instance.currentState = "GUIMiCuenta";
		}
		_entrando = false;
	}
	
	private void OnLogin()
	{
		// Both fields must be non-empty before a request is sent.
		if(!_entrando && !string.IsNullOrEmpty(_user) && !string.IsNullOrEmpty(_pass))
		{
			_entrando=true;
			StartCoroutine(UtilidadesRedRegistro.EnlazarCuentaPRINOTRA(_user, _pass, string.Empty, RecibirLogin));;
		}
	}
	
	private void OnCrearCuenta()
	{
		if(!_entrando)
		{
			if(Config.ConfigActual!=null)
			{
				// The base account URL is followed by the create path, with the configured
				// identifier substituted for {0}.
				string url = Config.Configuracion.URL_FTBACCOUNT +string.Format(Config.Configuracion.URL_FTBACCOUNT_CREATE, Config.Configuracion.identificador);
				Debug.Log("OnCrearCuenta. La URL es "+url);
				Application.OpenURL(url);
			}
			else
			{
				Debug.LogWarning("OnCreaCuenta: No hay config actual");
			}
		}	
	}
	
	private void OnSalir()
	{		
		if(!_entrando)
		{
			StateManager.Instance.currentState = "GUIMiCuenta";
		}
	}
	
	private void OnUser(string texto)
	{
		Debug.Log("Recibido usuario");
		_user = texto;
	}
	
	private void OnPass(string texto)
	{
		Debug.Log("Recibido pass");
		_pass = texto;
	}
	
	private void OnLostPass()
	{
		
		if(!_entrando)
		{
			if(Config.ConfigActual!=null)
			{
				string url = Config.Configuracion.URL_FTBACCOUNT + Config.Configuracion.URL_FTBACCOUNT_FORGOT + "?identidficador="+ Config.Configuracion.identificador;
				
				Application.OpenURL(url);
				// After opening the recovery page, control moves to the login selection state.
				StateManager.Instance.currentState = "GUILoginSelect";
			}
			else
			{
				Debug.LogWarning("OnLostPass: No hay config actual");
			}
		}		
	}
	
}
