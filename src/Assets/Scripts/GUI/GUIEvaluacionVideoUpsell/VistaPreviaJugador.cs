/*
 * Fills a player preview card with the number, the upper-cased name, a picture and a colour bar. A
 * supplied texture is used directly; otherwise the player's image is loaded from Config.CDN. The
 * bar colour comes from the position enum only when no texture is given and posicion isn't 0.
 * Otherwise it stays ColorTu and the name turns black.
 */
using UnityEngine;

public class VistaPreviaJugador : MonoBehaviour {
	
	public UILabel LabelDorsal;
	public UILabel LabelJugador;
	public UISprite SpriteColorJugador;
    public UIRemoteTexture TexturaJugador;
	
	public Color ColorPortero;
	public Color ColorDefensa;
	public Color ColorCentral;
	public Color ColorDelantero;
	public Color ColorTu;
	
	public void Actualizar(Retos.JugadorPartido jugador, Texture2D textura_jugador)
    {
		LabelDorsal.text = jugador.numero.ToString();
		LabelJugador.text = jugador.nombre.ToUpper();
		
		if(textura_jugador != null)
        {
			TexturaJugador.GetComponent<UITexture>().mainTexture = textura_jugador;
		}
        else if(jugador.imagen != null)
        {
			TexturaJugador.LoadTexture(Config.CDN, jugador.imagen);
		}
		
		Color skin = ColorTu;
		// Positions not listed in the switch also keep ColorTu, but there the name colour is left
		// unchanged.
		if (jugador.posicion != 0 && textura_jugador == null) {
			EJugadorPosiciones pos = (EJugadorPosiciones)jugador.posicion;
			switch (pos) {
			case EJugadorPosiciones.Portero:
				skin = ColorPortero;
				break;
			case EJugadorPosiciones.DefensaLateralDerecho:
			case EJugadorPosiciones.DefensaCentralDerecho:
			case EJugadorPosiciones.DefensaCentralIzquierdo:
			case EJugadorPosiciones.DefensaLateralIzquierdo:
				skin = ColorDefensa;
				break;
			case EJugadorPosiciones.CentrocampistaMedioDerecho:
			case EJugadorPosiciones.CentrocampistaMedioDefensivo:
			case EJugadorPosiciones.CentrocampistaMedioCentro:
			case EJugadorPosiciones.CentrocampistaMedioIzquierdo:
				skin = ColorCentral;
				break;
			case EJugadorPosiciones.Delantero:
			case EJugadorPosiciones.SegundoDelantero:
				skin = ColorDelantero;
				break;
			}
		}
		else {
            LabelJugador.color = UnityEngine.Color.black;
		}
		
		SpriteColorJugador.color = skin;
	}
	
}
