/*
 * Shows one fan reward: its description, the number of fans it needs, its icon and, until enough
 * fans are reached, a progress bar with a percentage.
 */
using UnityEngine;

[System.Serializable]
public class WidgetsPremios
{
	public UILabel cantidad;
	public UILabel descripcion;
	public UIRemoteTexture icono;
	public UISprite fondo;
	public UISlider pbProgreso;
	public UILabel lbProgreso;
}
	
public class PremioController : MonoBehaviour {
	
	public WidgetsPremios widgets;
	public PanelPremios Controlador;
	
	public void Asignar(Premio premio, int numFans)
	{
		widgets.descripcion.text = premio.descripcion;
		widgets.cantidad.text = premio.sociosnecesarios.ToString();
		// A reached reward gets a different background sprite from one still pending.
		widgets.fondo.spriteName = (numFans >= premio.sociosnecesarios) ? "bg-celda-sin-leer" : "bg-celda-ya-leido"; 
				 
		
		widgets.icono.LoadTexture(Config.CDN, premio.imagen);
		
		
		if(numFans >= premio.sociosnecesarios)
		{
			NGUITools.SetActive(widgets.pbProgreso.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(widgets.pbProgreso.gameObject, true);
			// Float casts avoid integer division. For example, 30 fans against 40 needed gives
			// 0.75, shown as "75%". The branch is reached only when numFans is below
			// sociosnecesarios.
			float val = (float)(numFans)/(float)(premio.sociosnecesarios);
			
			
			widgets.pbProgreso.sliderValue = val;
			widgets.lbProgreso.text = Mathf.RoundToInt(val*100)+"%";
		}
	}
}
