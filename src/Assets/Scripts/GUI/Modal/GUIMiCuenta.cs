/*
 * Account settings screen. On entry it fills name, id, member code, position, language and sound
 * labels from the current account, showing the promo and linked-account blocks according to the
 * account type. Logout and language change both run as coroutines with callbacks: logout clears
 * account, player and social login data and loads the Login level, while a language change swaps
 * the localization and reloads player data. Sound preference lives in the PlayerPrefs key
 * "volumen_sonidos" and is read on entry and written on toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMiCuenta : GUIEstadoBase {
	
	public UILabel lbNombre;
	public UILabel lbId;
	public UILabel lbCodigo;
	public GameObject goCodigo;
	public UILabel lbDorsalPosicion;
	public UILabel lbIdioma;
	public UILabel lbCerrarSesion;
	public UILabel lbSonidos;
	public UICheckbox cbSonido;
	
	public UITweener anSonido;
	
	public GameObject bloquePromoPRINOTRAAccount;
	public GameObject bloqueCuentaPRINOTRAAccount;
	
	private Idioma idiomatemp;
	
	public override void BeginState ()
	{
		base.BeginState ();
		ConfigurarComponentes ();
	}
	
	private void ConfigurarComponentes()
	{
		if(Config.Cuenta!=null)
		{
			lbNombre.text = Config.Cuenta.nombreusuario;
			lbId.text = Config.Cuenta.idusuario;
			lbCodigo.text = Config.Cuenta.codigosocio;
			
			// The promo block is shown only for anonymous accounts; the linked block only when
			// idftbaccount is non-zero.
			NGUITools.SetActive (bloquePromoPRINOTRAAccount, Config.Cuenta.cuentaanonima);
			NGUITools.SetActive (bloqueCuentaPRINOTRAAccount, (Config.Cuenta.idftbaccount != 0));
			
			ConfigurarComponentesLocalizables ();			
						
			NGUITools.SetActive (goCodigo, BloqueoSubsecciones.CheckPermitido (BloqueoSubsecciones.SeccionesBloqueables.fans));
		}
		CheckForRedirection();
	}
	
	private void ConfigurarComponentesLocalizables()
	{
		lbDorsalPosicion.text = I18N.GetString(Config.Cuenta.codigoposicion).ToUpper ();
		// Anonymous accounts see a delete-account label instead of log-out, matching the
		// confirmation text in OnLogout.
		lbCerrarSesion.text = I18N.GetString(Config.ConfigActual.cuenta.cuentaanonima ? "settings_borrarcuenta" : "settings_cerrarsesion").ToUpper ();
		
		// Idioma actual
		Idioma idiomaactual = Config.Configuracion.GetIdiomaActual ();
		if (idiomaactual != null)
		{
			lbIdioma.text = idiomaactual.ToString().ToUpper ();
		}
		else
		{
			lbIdioma.text = string.Empty;	
		}
		
		// A missing key reads as 0, so sound shows as off until a positive value is stored.
		if(PlayerPrefs.GetInt("volumen_sonidos") > 0)
		{
			cbSonido.isChecked = true;
			lbSonidos.text = I18N.GetString("sound_on").ToUpper ();
		}
		else
		{
			cbSonido.isChecked = false;
			lbSonidos.text = I18N.GetString("sound_off").ToUpper ();
		}
	}
	
	
	
	public void OnVolver()
	{
		StateManager.Instance.currentState = "GUIOpciones";
	}
	
	public void OnLogout()
	{
		ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje( Config.ConfigActual.cuenta.cuentaanonima ? "settings_borrarcuenta" : "settings_cerrarsesion" ), this.OnRealmenteLogout);
	}
	
	public void OnRealmenteLogout(bool aceptar)
	{
		if (!aceptar) return;
	
		// The loading overlay stays up until LogOut hides it, on success or failure.
		StartCoroutine(UtilidadesRedRegistro.LogOut(LogOut));
        pnFullScreen.MostrarLoading(true);	
	}
	
	public void OnBorrarCache()
	{
		// Removes every PlayerPrefs key, including the sound setting and any stored redirections.
		PlayerPrefs.DeleteAll();
		Caching.CleanCache();
		ImageManager.Instance.ClearCache(true);
	}
	
	public void LogOut(ErrorRedBase error, Config.DatosLocalizacion localizacion)
	{
		if (!error.isOK)
		{
			ColaMensajes.EncolarMensajeBasicoServer(error);
		}
		else 
		{
			// On success all cached account and player data is cleared before the Login level is
			// loaded.
			Config.ClearDatosCuenta();
			DatosJugador.ClearDatosJugador ();
			PlayerPrefs.DeleteKey("Geosophic:Nick");
			
			//Desconectado de Facebook
			PRINOTRAFacebookManager fbmanager = MonoSingleton<PRINOTRAFacebookManager>.Instance;
			if ( PRINOTRAFacebookManager.Supported)
			{
				fbmanager.Logout();
			}
			//Desconectado de Twitter
			PRINOTRATwitterManager twtmanager = MonoSingleton<PRINOTRATwitterManager>.Instance;
			if (twtmanager.IsLoggedIn)
			{
				twtmanager.Logout();
			}
			
			// Stores a flag that the session ended by logout rather than by closing the app.
			PlayerPrefs.SetInt("Logout", 1);
			StateManager.Instance.LoadLevel("Login");
			
			if (localizacion != null)
			{
				Config.ConfigActual.localizacion = localizacion;
			}
			
		}
        pnFullScreen.MostrarLoading(false);	
	}
	
	
	public void OnAbrirSelectorIdiomas()
	{
		List<object> opciones = new List<object>();
		// The selector takes a list of objects, so each language is copied in, with the current
		// one preselected.
		Config.Configuracion.idiomas.ForEach(delegate(Idioma obj) {
			opciones.Add(obj);
		});
		
		ColaMensajes.EncolarMensajeSelector(opciones, Config.Configuracion.GetIdiomaActual(), this.OnIdiomaChange);
	}
		
	public void OnCambiadoIdioma(ErrorRedBase error, UtilidadesRedConfig.DatosCambioIdioma datos)
	{
		if (!error.isOK)
		{
			ColaMensajes.EncolarMensajeBasicoServer(error);
		}
		else 
		{
			if (datos.localizacion != null)
			{
				// The new localization is applied first so LocalizeAll and the label refresh use
				// the new language.
				Config.ConfigActual.localizacion = datos.localizacion;
				
				UII18N.LocalizeAll();
				
				if (Config.Cuenta != null)
				{
					ConfigurarComponentesLocalizables();
				}
				
				// Player data is rebuilt from the initial data and resources returned with the
				// language change.
				DatosJugador.ClearDatosJugador();
				DatosJugador.SetDatosIniciales(datos.iniciales);
				DatosJugador.Jugador.recursos = datos.recursos;
			}
		}
	}
	
	public void OnIdiomaChange(object seleccionado)
	{
		idiomatemp = (Idioma)seleccionado;
		StartCoroutine(UtilidadesRedConfig.CambiarIdioma(idiomatemp.locale, OnCambiadoIdioma));		
	}
	
	public void OnPromo()
	{
		StateManager.Instance.currentState = "GUIEnlazarPRINOTRAAccount";
	}
	
	public void OnMiCuentaPRINOTRA()
	{
		if (!string.IsNullOrEmpty(Config.Configuracion.enlacesayuda.ayudaurl))
		{
			ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("confirmacion_iraftbmicuenta"), this.OnRealmenteMiCuentaPRINOTRA);	
		}
	}
	
	public  void OnRealmenteMiCuentaPRINOTRA (bool aceptado)
	{
		if(aceptado){
			
			string url = Config.Configuracion.URL_FTBACCOUNT + Config.Configuracion.URL_FTBACCOUNT_MYACCOUNT;
			
			Application.OpenURL(url);
		}
	}
	
	public void OnSonidoToggle()
	{
		// The checkbox has already changed state when this runs. Turning sound on stores 1 and
		// sets the volume to 1; off stores 0 and sets it to 0; the tween plays in the matching
		// direction.
		if(cbSonido.isChecked)
		{
			PlayerPrefs.SetInt("volumen_sonidos", 1);
			NGUITools.soundVolume = 1f;
			lbSonidos.text = I18N.GetString("sound_on").ToUpper ();
			anSonido.PlayReverse();
		}
		else
		{
			NGUITools.soundVolume = 0f;
			PlayerPrefs.SetInt("volumen_sonidos", 0);
			lbSonidos.text = I18N.GetString("sound_off").ToUpper ();
			anSonido.PlayForward();
		}
	}
}
