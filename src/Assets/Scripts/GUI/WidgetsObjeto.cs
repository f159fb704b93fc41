/*
 * Inspector-serialized references to an item card's widgets, read by
 * ItemEquipableReparableController: name, icon, background and border, level lock, three bonus
 * rows, durability display, action buttons and repair cost.
 */
using UnityEngine;

[System.Serializable]
public class WidgetsObjeto {

	public UILabel lbNombre;

	public UISprite spFondo;
	public UISprite spBordeElegido;
	public UISprite spIconoRotura;
	public UIRemoteTexture spIconoItem;

	public GameObject BloqueoNivel;
	public UILabel lbNivelMinimoRequerido;

	// incrementos
	public GameObject Incremento1;
	public UILabel lbIncremento1;
	public UISprite spIncremento1;

	public GameObject Incremento2;
	public UILabel lbIncremento2;
	public UISprite spIncremento2;

	public GameObject Incremento3;
	public UILabel lbIncremento3;
	public UISprite spIncremento3;

	// equipado
	public UISprite EstadoRotura;
	public UILabel lbEstadoRotura;

	// botones
	public GameObject btnEquipar;
	public GameObject btnReparar;
	public GameObject btnRomper;
	public UILabel lbCosteReparar;

}
