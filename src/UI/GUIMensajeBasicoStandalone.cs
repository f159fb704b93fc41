/*
 * Holds inspector references to a title label, a body label and two texture widgets.
 */
using UnityEngine;

public class GUIMensajeBasicoStandalone : MonoBehaviour {
	public UILabel Titulo;
	public UILabel Cuerpo;
	public UIRemoteTexture TexturaRemota;
	public UITexture Textura;
}
