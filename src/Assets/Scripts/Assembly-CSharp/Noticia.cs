/*
 * Serializable news entry that pairs display widgets with news data. RellenarDatos copies the data
 * fields from another entry and leaves this entry's widgets alone. ActualizarComponentes then
 * pushes the data into the labels and the remote image, skipping a missing text label or image,
 * and links the button back to this entry.
 */
using System;
using UnityEngine;

[Serializable]
public class NoticiaNews
{
	public UILabel lbTitulo;
	public UILabel lbTexto;
	public UIRemoteTexture spImagen;
	public AccionesNoticia btnNoticia;
	public int idnoticia;
	public string texto;
	public string titulo;
	public ImagenCacheable imagen;
	public string seccion;
	public string subseccion;
	public string subseccionextra;
	public string enlace;

	public void ActualizarComponentes()
	{
		lbTitulo.text = titulo;
		if (lbTexto != null)
		{
			lbTexto.text = texto;
		}
		if (imagen != null)
		{
			spImagen.LoadTexture(Config.CDN, imagen);
		}
		btnNoticia.NoticiaAsociada = this;
	}

	public void RellenarDatos(NoticiaNews noticiaCopia)
	{
		titulo = noticiaCopia.titulo;
		texto = noticiaCopia.texto;
		imagen = noticiaCopia.imagen;
		idnoticia = noticiaCopia.idnoticia;
		seccion = noticiaCopia.seccion;
		subseccion = noticiaCopia.subseccion;
		subseccionextra = noticiaCopia.subseccionextra;
		enlace = noticiaCopia.enlace;
	}
}
