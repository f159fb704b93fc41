using System;
using UnityEngine;

public class GUIEscudosGratis : GUIPanelesFront
{
	public ElementoTiendaGratis BotonEmail;
	public ElementoTiendaGratis BotonPRINOTRA;
	public ElementoTiendaGratis BotonTapjoy;

	private bool _onPrinotra;

	protected override void ConfigurarWidgets(MensajeGUI mensaje)
	{
		base.ConfigurarWidgets(mensaje);
		string textoDesc = I18N.GetString("escudos_gratis_cantidad");
		// Email section
		int maxEmailBonus = 10;
		try
		{
			BotonEmail.LabelEscudos.text = string.Format(textoDesc, maxEmailBonus);
		}
		catch(Exception e)
		{
			Debug.LogWarning("GUIEscudos: Error parseando cantidades "+e.Message);
			BotonEmail.LabelEscudos.text = I18N.GetString("tienda_escudos_gratis").ToUpper();
		}		
		// PRINOTRA Section
		int maxPRINOTRABonus = 70;
		try
		{
			BotonPRINOTRA.LabelEscudos.text = string.Format(textoDesc,maxPRINOTRABonus);
		}
		catch(Exception e)
		{
			Debug.LogWarning("GUIEscudos: Error parseando cantidades "+e.Message);
			BotonPRINOTRA.LabelEscudos.text = I18N.GetString("tienda_escudos_gratis").ToUpper();
		}
		
		BotonEmail.Activo = false;
		string textoEmailDesc = I18N.GetString("escudos_gratis_email_desc");
		try
		{
			BotonEmail.LabelDescripcion.text = string.Format(textoEmailDesc,maxEmailBonus);
		}
		catch(Exception e)
		{
			Debug.LogWarning("GUIEscudos: Error parseando cantidades "+e.Message);
			BotonEmail.LabelDescripcion.text = textoEmailDesc;
		}		
		
		BotonPRINOTRA.Activo = Config.Cuenta.cuentaanonima;
		
		string textoPRINOTRADesc = I18N.GetString("escudos_gratis_prinotra_desc");
		try
		{
			BotonPRINOTRA.LabelDescripcion.text = string.Format(textoPRINOTRADesc,maxPRINOTRABonus);
		}
		catch(Exception e)
		{
			Debug.LogWarning("GUIEscudos: Error parseando cantidades "+e.Message);
			BotonPRINOTRA.LabelDescripcion.text = textoPRINOTRADesc;
		}
		
		BotonTapjoy.Activo = true;

		_onPrinotra = false;
	}
	
	public override void OnCerrar ()
	{
		base.OnCerrar ();
	}
	
	private void OnEmail()
	{
	}
	
	private void OnPRINOTRA()
	{
		if(!_onPrinotra)
		{
			// Send to page with buttons.
			_onPrinotra = true;
			Tip.GotoSeccion("Opciones", "GUIMiCuenta", "OnPromo");
			OnCerrar();
		}
	}
	
	private void OnTapjoy()
	{
		#if UNITY_ANDROID || UNITY_IPHONE	
			TapjoyPlugin.ShowOffers();
		#else
			Debug.LogWarning("Tapjoy no soportado en Standalone");
		#endif
		OnCerrar();
	}
	
}
