/*
 * Holds inspector references to labels, a radial sprite and a texture.
 */
using UnityEngine;

public class UIBalonALaOlla : MonoBehaviour {
	
	public UILabel LabelCantidad;
	public UILabel LabelSegundos;
	public UILabel LabelBoton;
	public UISprite SpriteRadial;
    public UITexture TextureEscudos;

}
