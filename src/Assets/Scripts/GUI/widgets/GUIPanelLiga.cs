/*
 * Base for the league and cup panels. GUILigas hands each panel the league and itself through
 * Asignar, then drives it through ConfigurarBotonJugar, Actualizar and OnJugar.
 */
using UnityEngine;
using static ComunRed;
using static Retos;
using static Config;

public abstract class PanelLiga : MonoBehaviour
{
	protected GUILigas Controlador;
	protected Liga ligaActual;

	public abstract void Actualizar();

	public virtual void Asignar(Liga liga, GUILigas ctrl)
	{
		ligaActual = liga;
		Controlador = ctrl;
	}

	public virtual void OnJugar() { }

	public abstract void ConfigurarBotonJugar(BotonJugarLiga btnJugar);
}
