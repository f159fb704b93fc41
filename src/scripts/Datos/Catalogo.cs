/// <summary>
/// Contiene el catalogo de que paquetes puede cambiar un jugador.
/// </summary>
public class CambioPaquete
{
    public string product;
    public int escudos;
    public int dinero;
    public string precio;
    public int centimos;
    public string nombre;
    public int gratis;
    public int id;
    public string moneda;
    public int especial;
    public ImagenCacheable imagen;
    public string precioDisplay;
    public Tienda.Transaccion transaccionActual;
	public int escudosgratis;
	/// <summary>
	/// A new package starts marked as not available.
	/// </summary>
	public bool noDisponible = true;
}

/// <summary>
/// Contiene todo el catálogo disponible.
/// </summary>
public class Catalogo
{
    public static CambioPaquete[] Escudos;
    public static CambioPaquete[] Dinero;

    /// <summary>
    /// Both catalogs become null, so readers must handle null until they are filled again.
    /// </summary>
    public static void Limpiar()
    {
        Escudos = null;
        Dinero = null;
    }
}
