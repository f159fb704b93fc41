using System.Collections.Generic;
using System;

/// <summary>
/// Contiene el catalogo de una tienda.
/// </summary>
public class Tienda
{
    /// <summary>
    /// Objetos de la tienda (agrupados por templates).
    /// </summary>
    public List<Item> objetos;
	
	/// <summary>
	/// Ordena los objetos de la tienda.
	/// Especiales primero, luego por coste escudos descendente y coste dinero descendente.
	/// </summary>
	/// <param name="lista">Lista a ordenar.</param>
	public static void OrdenarObjetos(ref List<Item> lista)
	{
		// Sorts in place. List.Sort is not stable, so items that compare equal may swap order.
		lista.Sort(
			(x, y) => {
				//Los especiales van antes
				if (y.IsEdicionLimitada() != x.IsEdicionLimitada())
				{
					// Comparing y against x gives descending order, so true (limited edition)
					// sorts first.
					return y.IsEdicionLimitada().CompareTo(x.IsEdicionLimitada());
				}
				
				//Los mas caros en escudos van antes
				if (y.costeEscudos != x.costeEscudos)
				{
					// Shield cost descending, so an item costing 50 comes before one costing 20.
					return y.costeEscudos.CompareTo(x.costeEscudos);
				}
				
				//Luego ordenamos por coste en dinero
				return y.costeDinero.CompareTo(x.costeDinero);
			});
	}
	
	/// <summary>
	/// Sobres de refuerzo.
	/// </summary>
	public List<Sobre> sobres;
	
	/// <summary>
	/// Tiempo de recarga de objetos.
	/// </summary>
	public int tiemporecargaobjetos;
	
	/// <summary>
	/// Coste en escudos de recargar objetos.
	/// </summary>
	public int costerecargaobjetos;
	
	/// <summary>
	/// Contenido del último sobre comprado.
	/// </summary>
	public ContenidoSobre contenidoUltimoSobre;

    public class Transaccion
    {
        public int idtransaccion;
    }

    public Tienda()
    {
        objetos = new List<Item>();
        sobres = new List<Sobre>();
    }
}

public class Sobre
{
    public int id;
    public string nombre;
	public float vo;
    public int costeDinero;
    public int costeEscudos;
    public string descripcion;
    public ImagenCacheable imagen;
}

public class ResultadoCompraItem
{
	//Si se ha obtenido el item, y cual es.
	public Item objeto;

	//Items del sobre, si aplica.
	public List<Item> listarenovada;
}
