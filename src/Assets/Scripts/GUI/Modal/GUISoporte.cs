using System;
using System.Text.RegularExpressions;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class GUISoporte : GUIEstadoBase {
	
	public UIPopupList plCategoria;
	public UIInput inEmail;
	public UIInput inAsunto;
	public UIInput inDescripcion;
	
	public enum ECategoriasSoporte {
		Ingame,
		Cuenta,
		Pagos,
		Otros		
	}
	
	public class RespuestaZendesk {
		public string error;
		public string message;			
	}	
	
	public override void BeginState ()
	{
		base.BeginState ();
		ConfigurarComponentes ();
	}
	
	private void ConfigurarComponentes()
	{
		plCategoria.items.Clear ();
		
		string[] categorias = Enum.GetNames (typeof(ECategoriasSoporte));
		
		foreach (string categoria in categorias)
		{
			plCategoria.items.Add(I18N.GetString("settings_soporte_" + categoria).ToUpper ());	
		}
		
		plCategoria.selection = plCategoria.items[0];
		inEmail.text = string.Empty;
		inAsunto.text = string.Empty;
		inDescripcion.text = string.Empty;
	}
		
	public void OnVolver()
	{
		StateManager.Instance.currentState = "GUIOpciones";
	}
	
	public bool CheckEmail(string mail)
	{
        string pattern = @"^(?(\"")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$";
        Regex check = new Regex(pattern, RegexOptions.IgnoreCase);
		return check.IsMatch (mail);
	}
	
	public void OnAceptar()
	{
		if (!CheckEmail(inEmail.text))
		{
			ColaMensajes.EncolarMensajeBasico(I18N.GetString("email_invalido_titulo"), I18N.GetString("email_invalido"));
			return;	
		}
		
		StartCoroutine(EnviarSoporte(inEmail.text, plCategoria.selection, inAsunto.text, inDescripcion.text));
	}
	
	private  static string GetPlatform()
	{
		#if UNITY_IPHONE
			return "ios";
		#elif UNITY_ANDROID
			return "android";
		#elif UNITY_WP8
			return "wp8";
		#else
			return "test";
		#endif
	}
	
	IEnumerator EnviarSoporte (string contacto, string incidencia, string asunto, string mensaje)
	{
		WWWForm wwwData = new WWWForm ();
		string set_tags = GetPlatform ();
		string zendesk_url = BALF_Settings.Instance.SupportURL;
		
		wwwData.AddField ("set_tags", WWW.EscapeURL (set_tags));
		string desc_format = "{0}\n\n TIPO DE INCIDENCIA: {1}\n NOMBRE DEL JUEGO: BeALegend-{2}\n DEVICE UID: {3}\n LLAVERO UID: {11}\n DEVICE TYPE: {4}\n VERSION CLIENTE: {5}\n IDIOMA: {6}\n URL: {7}\n URL MASTER: {12}\n IDUSUARIO: {8}\n  IDPERSONAJE: {9}\n  NOMBREUSUARIO: {10}\n  LAST_ERROR: {13}\n LAST_UNITY_STACKTRACE: \n{14}\n LAST_REQUEST: {15}\n LAST_RESPONSE: {16}\n";
		string descripcion = string.Format (desc_format, mensaje, incidencia,
											   BALF_Settings.Instance.GetVersionString(true),
											   PRINOTRA.PlatformInfo.DeviceUUID, 
											   SystemInfo.deviceName.ToString () + " " + SystemInfo.deviceModel.ToString () + " "+ SystemInfo.operatingSystem,
											   BALF_Settings.Instance.GetVersionString(true),
											   Config.ConfigActual.localizacion.idioma, 
											   ComunRed.ServerURL, 
											   Config.ConfigActual.cuenta.idusuario,
											   Config.ConfigActual.cuenta.idpersonaje,
											   Config.ConfigActual.cuenta.nombreusuario,
											   PRINOTRA.PlatformInfo.LlaveroUUID,
											   BALF_Settings.Instance.MasterURL,
											   PlayerPrefs.GetString ("LastError", String.Empty),
											   PlayerPrefs.GetString ("LastStackTrace", String.Empty),
											   PlayerPrefs.GetString ("LastRequest", String.Empty),
											   PlayerPrefs.GetString ("LastResponse", String.Empty)
											   );		
		
		PlayerPrefs.DeleteKey ("LastError");
		PlayerPrefs.DeleteKey ("LastStackTrace");
		PlayerPrefs.DeleteKey ("LastRequest");
		PlayerPrefs.DeleteKey ("LastResponse");
		
		
		wwwData.AddField ("description", descripcion);
		wwwData.AddField ("email", contacto);
		wwwData.AddField ("subject", asunto);
		wwwData.AddField ("via_id", 17);
		wwwData.AddField ("commit", string.Empty);

		HTTP.Request peticion = new HTTP.Request("post", zendesk_url, wwwData.data);
		peticion.AddHeader("X-Zendesk-Mobile-API", "1.0");
		foreach(object key in wwwData.headers.Keys)
		{
			peticion.AddHeader(key.ToString(), wwwData.headers[key].ToString());
		}
		peticion.Send();
		
		while (!peticion.isDone) {
			yield return new WaitForEndOfFrame ();
		}
		
		if (!string.IsNullOrEmpty (peticion.response.Text)) {
			
			try
			{
				RespuestaZendesk rBase = JsonReader.Deserialize<RespuestaZendesk>(peticion.response.Text);
				
				if (!string.IsNullOrEmpty(rBase.error))
				{
					ColaMensajes.EncolarMensajeBasico (I18N.GetString ("error_envio_soporte"));
				}
				else
				{
					ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("opciones_soporteenviado"));
					OnVolver();
				}
			}
			catch (Exception ex)
			{
				ColaMensajes.EncolarMensajeBasico (I18N.GetString ("error_envio_soporte"));
				Debug.LogWarning ("Error deseralizando respuesta " + ex.Message);
			}
		} else {
			
			Debug.LogWarning ("Error enviando el soporte " + peticion.response.status);
			ColaMensajes.EncolarMensajeBasico (peticion.response.status.ToString ());
		}		
		
		yield break;
	}
	
	public void SoporteResuelto(ErrorRedBase error, string dummy)
	{
		if (error.isOK)
		{
			OnVolver();
		}
		ColaMensajes.EncolarMensajeBasico(error.mensaje);
	}
	
	
}
