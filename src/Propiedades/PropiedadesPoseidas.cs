/// <summary>
/// Holds the id and list position of the casa, jardin, patio and vehiculo a player has, and
/// PropiedadesJugador keeps two of these. The copy constructor copies all eight fields.
/// GetDiferente returns the first tipo, checked in the order casa, jardin, patio, vehiculo, whose
/// id differs from the other record, ignores the orden fields, and returns null when all four ids
/// match.
/// </summary>
public class PropiedadesPoseidas {
	public int idcasa;
	public int idjardin;
	public int idpatio;
	public int idvehiculo;

	public int ordenCasa;
	public int ordenJardin;
	public int ordenPatio;
	public int ordenVehiculo;

	public PropiedadesPoseidas() { }

	public PropiedadesPoseidas(PropiedadesPoseidas prop) {
		this.idcasa = prop.idcasa;
		this.idjardin = prop.idjardin;
		this.idpatio = prop.idpatio;
		this.idvehiculo = prop.idvehiculo;
		this.ordenCasa = prop.ordenCasa;
		this.ordenJardin = prop.ordenJardin;
		this.ordenPatio = prop.ordenPatio;
		this.ordenVehiculo = prop.ordenVehiculo;
	}

	public ETiposPropiedad? GetDiferente(PropiedadesPoseidas other) {
		if (other.idcasa != this.idcasa)
			return ETiposPropiedad.casa;
		if (other.idjardin != this.idjardin)
			return ETiposPropiedad.jardin;
		if (other.idpatio != this.idpatio)
			return ETiposPropiedad.patio;
		if (other.idvehiculo != this.idvehiculo)
			return ETiposPropiedad.vehiculo;
		return null;
	}
}
