/*
 * Holds fan rewards, the fan list and invitation mail text.
 */
using System.Collections.Generic;


public class Premio
{ 
	public string descripcion;
	public ImagenCacheable imagen;
	public int sociosnecesarios;
}

public class InfoFans 
{
	public List<Premio> premios;
	public List<Fan> fans;
	public string codigofan;
	public string cuerpomail;
	public string asuntomail;  
	
	/// <summary>
	/// Walks premios in list order and returns the first that needs more members than there are
	/// fans. Example: 3 fans with thresholds 1, 5, 10 gives the 5 reward, and 10 fans give null.
	/// </summary>
	public Premio GetProximoPremio()
	{
		int numfans = fans.Count;
		
		foreach(Premio i in premios)
		{
			if(i.sociosnecesarios > numfans) return i ;
		}
		return null;
	}
}


public class DatosFanVisita
{
	public int idpersonaje;
	public string nombre;
	public int idcasa;
	public Jugador_Fisico fisico;
	public Equipo equipo;
	public int regalospendientes;
	public Regalo regalo;
}
