/*
 * Advertising banner data: a cacheable image plus the link opened on click.
 */
using UnityEngine;

public class BannerPublicidadNoticias {
	
	public ImagenCacheable imagen;
	
	public string enlace;
}
