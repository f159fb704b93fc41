/*
 * Shows the fatal-error screen and restarts the game. Start picks a message from the server status
 * code saved in PlayerPrefs, preferring translated strings with English fallbacks, and then
 * deletes the saved keys. Reboot clears account and player data, ends any valid
 * PRINOTRAFacebookManager session, destroys Player and singleton objects and loads the Preloader
 * scene.
 */
using UnityEngine;

public class UIFatalError : MonoBehaviour {
	public UILabel lbReintentar;
	public UILabel lbMensaje;
	public UITexture spImagen;
	public Texture2D imagenDefault;
	public Texture2D imagenMantenimiento;
	
	private bool _rebooting = false;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () {
		
		if (lbMensaje != null)
		{
			// Codes other than the three listed get the connection-lost message.
			ComunRed.ServerStatusCode statusCode = (ComunRed.ServerStatusCode) PlayerPrefs.GetInt("BeALegend.StatusCode", 0);
			switch (statusCode)
			{
				case ComunRed.ServerStatusCode.NEEDS_LOGIN:
				case ComunRed.ServerStatusCode.SESSION_CLOSED:
					lbMensaje.text = I18N.ExisteCadena("aviso_otro_usuario") ? I18N.GetString("aviso_otro_usuario") : "A SESSION WAS STARTED WITH YOUR ACCOUNT IN ANOTHER DEVICE. PLEASE LOGOUT AND TRY AGAIN";
					break;
				case ComunRed.ServerStatusCode.CLOSED_GAME:
					lbMensaje.text = I18N.ExisteCadena("aviso_servidor_mantenimiento") ? I18N.GetString("aviso_servidor_mantenimiento") : "SERVER UNDER MAINTENANCE. PLEASE TRY AGAIN LATER";
					spImagen.mainTexture = imagenMantenimiento;
					break;
				default:
					lbMensaje.text = I18N.ExisteCadena("aviso_error_servidor") ? I18N.GetString("aviso_error_servidor") : "SERVER CONECTION LOST. CHECK YOUR INTERNET CONECTION AND TRY AGAIN.";
					break;
			}
			
			// Both keys are removed once read, so a later error screen does not reuse this code.
			PlayerPrefs.DeleteKey("PRINOTRADebug.FatalError");
			PlayerPrefs.DeleteKey("BeALegend.StatusCode");
		}
		
		lbReintentar.text = I18N.ExisteCadena("aviso_error_reintentar") ? I18N.GetString("aviso_error_reintentar") : "RETRY";
	}
	
	void Reboot()
	{
		// The flag makes repeated calls on this instance do the reset only once.
		if (!_rebooting)
		{
			_rebooting = true;
			
			Config.ClearDatosCuenta();
			DatosJugador.ClearDatosJugador();
			Config.ConfigActual = null;
			StateManager.loadedLevelName = string.Empty;
			
	        PRINOTRAFacebookManager fbm = MonoSingleton<PRINOTRAFacebookManager>.Instance;
	        if (PRINOTRAFacebookManager.Supported && fbm.IsSessionValid)
	        {
	           fbm.Logout();
	        }

            // Destruimos objetos con el tag "Player"
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject go in players)
            {
                Destroy(go);
            }

            // Destruimos AdManager y posibles singletons
            GameObject[] singletons = GameObject.FindGameObjectsWithTag("singleton");
            foreach (GameObject go in singletons)
            {
                Destroy(go);
            }

            // Crashed is set to 1 before Preloader loads, so the next scene can tell the game
            // restarted from this screen.
            PlayerPrefs.SetInt("Crashed", 1);
            Application.LoadLevel("Preloader");
		}
	}
}
