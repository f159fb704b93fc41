/*
 * Data and widgets for the news screen: a fixed set of news entries plus one advertising banner,
 * filled from server data and then pushed to the UI.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ListaNoticias {

	public List<NoticiaNews> listado;
	
	public BannerPublicidadNoticias banner;
	
	public UIRemoteTexture spBanner;
	
	public AccionesNoticia btnBanner;
	
	public void ActualizarComponentes()
	{
		foreach(NoticiaNews news in listado)
		{
			news.ActualizarComponentes();
		}
		
		if (banner != null && banner.imagen != null)
		{
			spBanner.LoadTexture(Config.CDN, banner.imagen);
			
		}
		
		// Assigned even when banner is null, so the button then falls back to its news entry, if
		// it has one.
		btnBanner.BannerAsociado = banner;
	
		
	}
	
	public void RellenarDatos(ListaNoticias listaCopia)
	{
		
		// Copies entry by entry up to this list's own count, so listaCopia must hold at least as
		// many entries.
		for(int i=0; i<listado.Count; i++)
		{
			
			listado[i].RellenarDatos(listaCopia.listado[i]);
		}
		
		banner = listaCopia.banner;
		
		
	}
	
}
