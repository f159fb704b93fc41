/*
 * Login method selector. One button loads the character creator with the status handler installed;
 * the others switch to the PRINOTRA or Facebook login state. _entrando ignores further presses
 * until BeginState runs again.
 */
using UnityEngine;

public class GUILoginSelect : GUIEstadoBase {
	
	private bool _entrando;

    public UITexture barraColor;
    public Color clBarraFranquicias;
	
	public override void BeginState() {
		base.BeginState();
		
		_entrando = false;
		// Mostramos el fondo por si hay que ocultarlo al principio
		pnFullScreen.MostrarFondo("fondocrearavatar");

        // Franchises other than the one named in the comparison tint the bar with
        // clBarraFranquicias.
        if (!BALF_Settings.Instance.Franquicia.Equals("balf", System.StringComparison.InvariantCultureIgnoreCase))
        {
            if (barraColor != null) barraColor.color = clBarraFranquicias;
        }
    }
	
	private void OnCrearPersonaje() {
		ComunRed.ServerStatusCallback = GUILogin.ServerStCallback;
		StateManager.Instance.LoadLevel("CreadorPersonaje");
	}

	private void OnPRINOTRALogin() {
		
		if(_entrando) return;
		
		_entrando = true;
		
		StateManager.Instance.currentState = "GUILoginPRINOTRA";
	}
	
	private void OnFacebookLogin() {
		if(_entrando) return;
		
		_entrando = true;
		
		StateManager.Instance.currentState = "GUILoginFacebook";
	}
}
