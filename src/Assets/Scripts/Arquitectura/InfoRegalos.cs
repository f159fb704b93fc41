/*
 * Plain data holders for a gift list, a gift and its contents.
 */
using System.Collections.Generic;

public class InfoRegalos {
	public List<Regalo> listado;
}

public class Regalo
{
	public int id;
	public float x;
}

public class ContenidoRegalo
{
	public MaterialInventario material;
	public Inventario inventario;
	public int creditos;
}
