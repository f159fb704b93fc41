/*
 * About screen state: shows the app version and, after confirmation, opens the home page in the
 * current language.
 */
using UnityEngine;

public class GUIAbout : GUIEstadoBase {
	
	public UILabel LabelVersion;
	
	
	public override void BeginState ()
	{
		base.BeginState ();
		// The version label is optional, so a missing reference is skipped rather than
		// dereferenced.
		if(LabelVersion!=null){
			
			string versionstring = BALF_Settings.Instance.GetVersionString(true);
			LabelVersion.text = versionstring;
		}
		
	}
	
	public void OnVolver()
	{
		StateManager.Instance.currentState = "GUIOpciones";
	}
	
	public  void OnIrAWeb()
	{
		if (!string.IsNullOrEmpty(Config.Configuracion.enlacesayuda.politicaurl))
		{
			ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("confirmacion_iraftbhome"), this.OnRealmenteIrAWeb);	
		}
	}
	
	public void OnRealmenteIrAWeb(bool aceptar)
	{
		if(aceptar){
			
			// {0} in the home page template becomes the current language.
			string url = string.Format(Config.Configuracion.enlacesayuda.ftbhome, Config.Localizacion.idioma);
			
			Application.OpenURL(url);
		}
	}
	
}
