/*
 * Row widget in the fans list; each button handler forwards its action by name to the Master
 * object through SendMessage.
 */
using UnityEngine;

public class WidgetFan : MonoBehaviour {

	public UILabel nombre;
	
	public UILabel nivel;
	
	public UIEscudoConfigurable escudo;
	
	public UISprite estrella;
	
	public GameObject btnInvitar;
	
	public GameObject btnRetar;
	
	public GameObject Master;
	
	private void OnFavorito()
	{
		Master.SendMessage("OnFavorito");
	}
	
	private void OnVisitar()
	{
		Master.SendMessage("OnVisitar");
	}
	
	private void OnRetar()
	{
		Master.SendMessage("OnRetar");
	}
		
}
