/*
 * Username and password login screen. OnUser and OnPass store the typed text. OnLogin checks that
 * both are non-empty, swaps the form for a spinner and starts the server login. RecibirLogin
 * restores the form and either shows the error or stores the returned account, localisation,
 * config and initial data, installs the status handler and loads the creator or Home level. The
 * account-creation and lost-password buttons open URLs built from the configuration.
 */
using UnityEngine;
using System;
using System.Text;
using PRINOTRA;

public class GUILoginPRINOTRA : GUIEstadoBase
{
	
	public GameObject ContenedorLogin;
	public GameObject Spinner;
	
	/// <summary>
	/// Set when a login request starts. While it is set, OnLogin, OnCrearCuenta, OnSalir and
	/// OnLostPass do nothing.
	/// </summary>
	private bool _entrando;
	private string _user;
	private string _pass;

	public override void BeginState ()
	{
		base.BeginState ();
		pnFullScreen.MostrarFondo("fondocrearavatar");
		
		NGUITools.SetActive(ContenedorLogin, true);
		NGUITools.SetActive(Spinner, false);
	}
	
	private void RecibirLogin(ErrorRedBase error, UtilidadesRedConfig.ConfigInicialCompleta conf)
	{
		// The form comes back on every reply, whether the login failed or succeeded.
		NGUITools.SetActive(ContenedorLogin, true);
		NGUITools.SetActive(Spinner, false);
		if (error.codigo != 0)
        {
			ColaMensajes.EncolarMensajeBasico ("ERROR", error.mensaje);
		}
		else
		{
			if (conf.status.cuenta == null)
			{
				Debug.Log("¡He logado pero no me han dado cuenta!");
				return;
			}
			
			// Configuracion.
			Config.ConfigActual.cuenta = conf.status.cuenta;
            Config.ActualizarVersionTesting();
			if (conf.status.localizacion != null)
            {
				Config.ConfigActual.localizacion = conf.status.localizacion;
			}
			if (conf.status.config != null)
            {
				Config.ConfigActual.config = conf.status.config;
			}

			if (conf.datosiniciales != null)
            {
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

			// An account whose email isn't validated also gets a reminder message, whichever level
			// was chosen.
			if (!Config.Cuenta.emailvalidado) {
				ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("prinotra_recordatorio_validacion"));
			}
		}
		
		_entrando = false;
	}
	
	private void OnLogin()
	{
		if(_entrando) return;

        if (string.IsNullOrEmpty(_user))
        {
            ColaMensajes.EncolarMensajeBasico(I18N.GetString("login_usuario_vacio_titulo").ToUpper(), I18N.GetString("login_usuario_vacio"));
            return;
        }

        if (string.IsNullOrEmpty(_pass))
        {
            ColaMensajes.EncolarMensajeBasico(I18N.GetString("login_pass_vacio_titulo").ToUpper(), I18N.GetString("login_pass_vacio"));
            return;
        }
		
		// Set before the request so that a second press during the round trip is ignored.
		_entrando = true;

		// Cambiamos el contenedor por el spinner
		NGUITools.SetActive(ContenedorLogin, false);
		NGUITools.SetActive(Spinner, true);
		
		StartCoroutine (UtilidadesRedRegistro.GetLogin (_user, _pass, string.Empty, RecibirLogin));
	}

    private void OnCrearCuenta()
    {
        if (_entrando) return;
        if (Config.ConfigActual != null)
        {
            // The create path is formatted with the configured identifier and appended to the base
            // account URL.
            string url = Config.Configuracion.URL_FTBACCOUNT + string.Format(Config.Configuracion.URL_FTBACCOUNT_CREATE, Config.Configuracion.identificador);
            Debug.Log("OnCrearCuenta. La URL es " + url);
            Application.OpenURL(url);
        }
        else
        {
             Debug.LogWarning("OnCreaCuenta: No hay config actual");
         }
    }

    private void OnSalir()
    {
        if (_entrando) return;
        StateManager.Instance.currentState = "GUILoginSelect";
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
        if (_entrando) return;
        if (Config.ConfigActual != null)
        {
            string url = Config.Configuracion.URL_FTBACCOUNT + Config.Configuracion.URL_FTBACCOUNT_FORGOT;
            Application.OpenURL(url);
        }
        else
        {
             Debug.LogWarning("OnLostPass: No hay config actual");
         }
    }
}
