/*
 * Options screen state. Entering it shows only the main panel and the fans and news buttons, and
 * sets the background. Every other action either switches StateManager to another screen state or
 * opens an external help page. Each help page needs a non-empty URL in the configuration, asks for
 * confirmation through the message queue, and opens the page only if the player accepts. The fans
 * permission is checked once per component and cached, so later visits reuse the first answer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain holder for the help and home page URL strings.
/// </summary>
public class DatosAyuda
{
	public string  avisolegalurl;
	public string ayudaurl;
	public string politicaurl;
	public string basesurl;
	public string ftbhome;
}

public class GUIOpciones : GUIEstadoBase {
	
	public GameObject AvisoLegal;
	
	
	public GameObject Ayuda;
	
	
	public GameObject PoliticaPrivacidad;
	
	
	public GameObject BasePremios;
	
	public UITable grAvisoLegal;
	
	public UITable grAyuda;
	
	public UITable grPoliticaPrivacidad;
	
	public UITable grBasePremios;
	
	public GameObject Principal;
	
	public GameObject btnFans;
	
	public GameObject btnNews;
	
	public List<ReferenciasFormato> refFormatos;
	
	/// <summary>
	/// Null until the first BeginState; after that it holds the cached result of the fans
	/// permission check.
	/// </summary>
	private bool? _fansActivos = null;
	
	public override void BeginState ()
	{
		base.BeginState ();
		OcultarTodos ();
		NGUITools.SetActive(Principal, true);
		
		// The permission check runs only on the first entry; later entries reuse the stored value.
		if (_fansActivos == null)
		{
			_fansActivos = BloqueoSubsecciones.CheckPermitido (BloqueoSubsecciones.SeccionesBloqueables.fans);	
		}
		
		NGUITools.SetActive(btnFans.gameObject, _fansActivos.GetValueOrDefault());
	
		NGUITools.SetActive(btnNews.gameObject, true);
		
		
		pnFullScreen.MostrarFondo("fondocrearavatar");
	}
	
	
	
	/// <summary>
	/// Hides the four help panels and the main panel; callers re-enable whichever panel they need.
	/// </summary>
	public void OcultarTodos()
	{
		NGUITools.SetActive(AvisoLegal.gameObject, false);
		
		NGUITools.SetActive(PoliticaPrivacidad.gameObject, false);
		
		NGUITools.SetActive(BasePremios.gameObject, false);
		
		NGUITools.SetActive(Ayuda.gameObject, false);
		
		NGUITools.SetActive(Principal, false);
	}
	
	public void OnCerrar()
	{
		
		
		StateManager.Instance.LoadLevel("Home");
	}
	
	
	public void OnVolver()
	{
		OcultarTodos();
		NGUITools.SetActive(Principal, true);
		// GetValueOrDefault gives false if BeginState has not yet filled the cache, which hides
		// the fans button.
		NGUITools.SetActive(btnFans.gameObject, _fansActivos.GetValueOrDefault());
		Debug.Log("Al volver los fans estarÃ¡n " + BloqueoSubsecciones.SeccionesBloqueables.fans );
		NGUITools.SetActive(btnNews.gameObject, true);
	}
	
	public void OnMiCuenta()
	{
		StateManager.Instance.currentState = "GUIMiCuenta";
	}
	
	public void OnSoporte()
	{
		StateManager.Instance.currentState = "GUISoporte";
	}
	
	public void OnFans()
	{
		StateManager.Instance.currentState = "GUIFans";
	}
	
	public void OnNews()
	{
		StateManager.Instance.currentState = "GUINews";
	}
	
	public void OnAbout()
	{
		StateManager.Instance.currentState = "GUIAbout";
	}
	
	public void OnCodigosPromocionales()
	{
		StateManager.Instance.currentState = "GUICodigosPromocionales";
	}
	
	/// <summary>
	/// With no legal notice URL configured the button does nothing; otherwise OnRealmenteAvisoLegal
	/// receives the player's answer.
	/// </summary>
	public void OnAvisoLegal()
	{
		if (!string.IsNullOrEmpty(Config.Configuracion.enlacesayuda.avisolegalurl)){
		  ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("confirmacion_iraaviso"), this.OnRealmenteAvisoLegal);	
		}
		
	}
		
	public void OnPolitica()
	{
		if (!string.IsNullOrEmpty(Config.Configuracion.enlacesayuda.politicaurl)){
		  ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("confirmacion_irapolitica"), this.OnRealmentePolitica);	
		}
		
	}
	
	public void OnBasePemios()
	{
		if (!string.IsNullOrEmpty(Config.Configuracion.enlacesayuda.basesurl)){
		  ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("confirmacion_irabases"), this.OnRealmenteBases);	
		}
		
	}
	
	public void OnAyuda()
	{
		if (!string.IsNullOrEmpty(Config.Configuracion.enlacesayuda.ayudaurl))
		{
			ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("confirmacion_iraayuda"), this.OnRealmenteAyuda);	
		}	
	}
	
	public void OnRealmenteAyuda(bool aceptado)
	{
		if(aceptado){
			
			// The configured URL is a format template: {0} becomes the landing-page language code
			// before the page is opened.
			string url = string.Format(Config.Configuracion.enlacesayuda.ayudaurl, Config.Localizacion.idiomalanding);
			
			Application.OpenURL(url);
		}
	}
	
	public void OnRealmenteBases(bool aceptado)
	{
		if(aceptado){
			
			string url = string.Format(Config.Configuracion.enlacesayuda.basesurl, Config.Localizacion.idiomalanding);
			
			Application.OpenURL(url);
		}
	}
	
	public void OnRealmentePolitica(bool aceptado)
	{
		if(aceptado){
			
			string url = string.Format(Config.Configuracion.enlacesayuda.politicaurl, Config.Localizacion.idiomalanding);
			
			Application.OpenURL(url);
		}
	}
	
	public void OnRealmenteAvisoLegal(bool aceptado)
	{
		if(aceptado){
			
			string url = string.Format(Config.Configuracion.enlacesayuda.avisolegalurl, Config.Localizacion.idiomalanding);
			
			Application.OpenURL(url);
		}
	}
}
