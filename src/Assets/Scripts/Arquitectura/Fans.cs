/*
 * Holds one fan entry and can copy its name, level, character, team and crest data into a Rival. A
 * null nombre marks an empty entry.
 */
using PRINOTRA;
using static Retos;
public class Fan {

	public string nombre;
	public int nivel;
	public int idpersonaje;
	public int fav;
	public int bot;
	public int lowlevel;
	public string cdn;
	public ImagenCacheable imagenescudo;
	public InfoEscudoConfigurable jsonescudo;
	public string nombreequipo;
	public int idjuego;
	
	public Fan(){
	}
	
	public override string ToString(){
		return nombre + "\nNivel: " + nivel;
	}
	
	/// <summary>
	/// Returns null for an entry without a name, the same test IsValido uses. fav, bot, lowlevel
	/// and cdn are not copied into the Rival.
	/// </summary>
	public Rival GenerarRival(){
		if(this.nombre == null) return null;
		Rival rival = new Rival();
		
		rival.idpersonaje = this.idpersonaje;
		rival.imagenescudo = this.imagenescudo;
		rival.jsonescudo = this.jsonescudo;
		rival.nivel = this.nivel;
		rival.nombre = this.nombre;
		rival.nombreequipo = nombreequipo;
		rival.idjuego = this.idjuego;
		
		return rival;
	}
	
	public bool IsValido {
		get {
			return this.nombre != null;
		}
	}
}
