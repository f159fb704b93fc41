public class Propiedad {
	public class BundlePropiedad {
		public string fichero;
		public int version;
	}

	public int idpropiedad;
	/// <summary>
	/// Set by PropiedadesJugador: 1-based rank within its tipo, in list order.
	/// </summary>
	public int orden;
	public string nombre;
	public string descripcion;
	public ETiposPropiedad tipo;
	public int energia;
	public int moral;
	public int creditos;
	public int escudos;
	public ImagenCacheable imagen;
	public BundlePropiedad bundle;
}
