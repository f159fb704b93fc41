/*
 * Tracks which property of each tipo (casa, jardin, patio, vehiculo) the player holds, both in
 * actuales and in skins, against the full propiedades list. A one-time pass, Preprocesar, numbers
 * the properties 1, 2, 3… within each tipo in list order and copies those numbers into both
 * PropiedadesPoseidas records. Every getter and check runs that pass first, then compares
 * positions to classify a property as current, passed or next. A purchase moves actuales to the
 * bought property, adds its moral to the player's team and moves skins to it as well.
 */
using System.Collections.Generic;

public class PropiedadesJugador {
	public List<Propiedad> propiedades;

	public PropiedadesPoseidas actuales;
	public PropiedadesPoseidas skins;

	/// <summary>
	/// Only ever set to true, so the numbering runs once per instance and is not redone if the list
	/// or the held ids change later.
	/// </summary>
	private bool preprocesadas = false;

	/// <summary>
	/// Numbers each tipo from 1 in list order and stores, in actuales and skins, the number of the
	/// property whose id each one holds. Example: casa ids 5, 8, 12 get orden 1, 2, 3, and with
	/// actuales.idcasa 8, actuales.ordenCasa becomes 2. A held id absent from the list leaves that
	/// orden field as it was, and any tipo outside the four cases gets no orden.
	/// </summary>
	private void Preprocesar() {
		if (preprocesadas)
			return;
		// One counter per tipo, so each tipo gets its own 1-based sequence even when types are
		// interleaved in the list.
		int ordenCasa = 1, ordenJardin = 1, ordenPatio = 1, ordenVehiculo = 1;
		foreach (Propiedad prop in propiedades) {
			switch (prop.tipo) {
			case ETiposPropiedad.casa:
				prop.orden = ordenCasa++;
				if (prop.idpropiedad == actuales.idcasa)
					actuales.ordenCasa = prop.orden;
				if (prop.idpropiedad == skins.idcasa)
					skins.ordenCasa = prop.orden;
				break;
			case ETiposPropiedad.jardin:
				prop.orden = ordenJardin++;
				if (prop.idpropiedad == actuales.idjardin)
					actuales.ordenJardin = prop.orden;
				if (prop.idpropiedad == skins.idjardin)
					skins.ordenJardin = prop.orden;
				break;
			case ETiposPropiedad.patio:
				prop.orden = ordenPatio++;
				if (prop.idpropiedad == actuales.idpatio)
					actuales.ordenPatio = prop.orden;
				if (prop.idpropiedad == skins.idpatio)
					skins.ordenPatio = prop.orden;
				break;
			case ETiposPropiedad.vehiculo:
				prop.orden = ordenVehiculo++;
				if (prop.idpropiedad == actuales.idvehiculo)
					actuales.ordenVehiculo = prop.orden;
				if (prop.idpropiedad == skins.idvehiculo)
					skins.ordenVehiculo = prop.orden;
				break;
			}
		}
		preprocesadas = true;
	}

	/// <summary>
	/// Returns the held property's position in its tipo's sequence, not its id; running Preprocesar
	/// first makes sure the numbering exists.
	/// </summary>
	public int GetCasaActual() {
		Preprocesar();
		return actuales.ordenCasa;
	}

	public int GetJardinActual() {
		Preprocesar();
		return actuales.ordenJardin;
	}

	public int GetPatioActual() {
		Preprocesar();
		return actuales.ordenPatio;
	}

	public int GetVehiculoActual() {
		Preprocesar();
		return actuales.ordenVehiculo;
	}

	/// <summary>
	/// The skin getters read the same numbering from skins instead of actuales.
	/// </summary>
	public int GetCasaActualSkin() {
		Preprocesar();
		return skins.ordenCasa;
	}

	public int GetJardinActualSkin() {
		Preprocesar();
		return skins.ordenJardin;
	}

	public int GetPatioActualSkin() {
		Preprocesar();
		return skins.ordenPatio;
	}

	public int GetVehiculoActualSkin() {
		Preprocesar();
		return skins.ordenVehiculo;
	}

	/// <summary>
	/// Compares ids, not orden. The parameter hides the actuales field so IsActualSkin can pass
	/// skins through the same code, and any tipo outside the four cases gives false.
	/// </summary>
	private bool IsActualInterna(Propiedad propiedad, PropiedadesPoseidas actuales) {
		Preprocesar();
		switch (propiedad.tipo) {
		case ETiposPropiedad.casa:
			return (propiedad.idpropiedad == actuales.idcasa);
		case ETiposPropiedad.jardin:
			return (propiedad.idpropiedad == actuales.idjardin);
		case ETiposPropiedad.patio:
			return (propiedad.idpropiedad == actuales.idpatio);
		case ETiposPropiedad.vehiculo:
			return (propiedad.idpropiedad == actuales.idvehiculo);
		}
		return false;
	}

	public bool IsActual(Propiedad propiedad) {
		return IsActualInterna(propiedad, actuales);
	}

	public bool IsActualSkin(Propiedad propiedad) {
		return IsActualInterna(propiedad, skins);
	}

	/// <summary>
	/// True when the property comes before the owned one in its tipo's sequence. With casa orden 1,
	/// 2, 3 and ordenCasa 2, only orden 1 counts as passed. It always compares against actuales,
	/// never skins.
	/// </summary>
	public bool IsPasada(Propiedad propiedad) {
		Preprocesar();
		switch (propiedad.tipo) {
		case ETiposPropiedad.casa:
			return (propiedad.orden < actuales.ordenCasa);
		case ETiposPropiedad.jardin:
			return (propiedad.orden < actuales.ordenJardin);
		case ETiposPropiedad.patio:
			return (propiedad.orden < actuales.ordenPatio);
		case ETiposPropiedad.vehiculo:
			return (propiedad.orden < actuales.ordenVehiculo);
		}
		return false;
	}

	/// <summary>
	/// True only for the property one step past the owned one: with ordenCasa 2 that is orden 3,
	/// and if the owned property is last in its tipo, none matches.
	/// </summary>
	public bool IsNext(Propiedad propiedad) {
		Preprocesar();
		switch (propiedad.tipo) {
		case ETiposPropiedad.casa:
			return (propiedad.orden == (actuales.ordenCasa + 1));
		case ETiposPropiedad.jardin:
			return (propiedad.orden == (actuales.ordenJardin + 1));
		case ETiposPropiedad.patio:
			return (propiedad.orden == (actuales.ordenPatio + 1));
		case ETiposPropiedad.vehiculo:
			return (propiedad.orden == (actuales.ordenVehiculo + 1));
		}
		return false;
	}

	/// <summary>
	/// Returns null when no property has the id, since List.Find returns the default for a
	/// reference type.
	/// </summary>
	public Propiedad ObtenerPorId(int id) {
		return propiedades.Find((obj) => { return obj.idpropiedad == id; });
	}

	/// <summary>
	/// Sums moral and energia over the owned property and everything before it in each tipo.
	/// Example: casa orden 1 (moral 2), 2 (moral 3) and 3 (moral 5) with ordenCasa 2 give moral 5.
	/// </summary>
	public void CalcularTotalHabilidades(out int moral, out int energia) {
		moral = 0; energia = 0;
		foreach (Propiedad prop in propiedades) {
			if (IsActual(prop) || IsPasada(prop)) {
				moral += prop.moral;
				energia += prop.energia;
			}
		}
	}

	/// <summary>
	/// The same sum, limited to properties of the given tipo.
	/// </summary>
	public void CalcularTotalHabilidades(ETiposPropiedad tipo, out int moral, out int energia) {
		moral = 0; energia = 0;
		foreach (Propiedad prop in propiedades) {
			if (tipo == prop.tipo)
				if (IsActual(prop) || IsPasada(prop)) {
					moral += prop.moral;
					energia += prop.energia;
				}
		}
	}

	/// <summary>
	/// Points skins at the given property, copying its id and the orden currently stored on it. The
	/// id must be in the list: otherwise Find returns null and reading prop.tipo throws
	/// NullReferenceException.
	/// </summary>
	public void ActualizarPostCambio(int idPropiedad) {
		Propiedad prop = propiedades.Find((obj) => { return obj.idpropiedad == idPropiedad; });
		switch (prop.tipo) {
		case ETiposPropiedad.casa:
			skins.idcasa = prop.idpropiedad;
			skins.ordenCasa = prop.orden;
			break;
		case ETiposPropiedad.jardin:
			skins.idjardin = prop.idpropiedad;
			skins.ordenJardin = prop.orden;
			break;
		case ETiposPropiedad.patio:
			skins.idpatio = prop.idpropiedad;
			skins.ordenPatio = prop.orden;
			break;
		case ETiposPropiedad.vehiculo:
			skins.idvehiculo = prop.idpropiedad;
			skins.ordenVehiculo = prop.orden;
			break;
		}
	}

	/// <summary>
	/// Moves actuales to the bought property, adds its moral to the team's moralextra and then
	/// calls ActualizarPostCambio so skins follows it. The id precondition of ActualizarPostCambio
	/// applies here too.
	/// </summary>
	public void ActualizarPostCompra(int idPropiedad) {
		Propiedad prop = propiedades.Find((obj) => { return obj.idpropiedad == idPropiedad; });
		// The bonus is added once for each call, so two calls with the same id add it twice.
		int moralPoints = prop.moral;
		switch (prop.tipo) {
		case ETiposPropiedad.casa:
			actuales.idcasa = prop.idpropiedad;
			actuales.ordenCasa = prop.orden;
			break;
		case ETiposPropiedad.jardin:
			actuales.idjardin = prop.idpropiedad;
			actuales.ordenJardin = prop.orden;
			break;
		case ETiposPropiedad.patio:
			actuales.idpatio = prop.idpropiedad;
			actuales.ordenPatio = prop.orden;
			break;
		case ETiposPropiedad.vehiculo:
			actuales.idvehiculo = prop.idpropiedad;
			actuales.ordenVehiculo = prop.orden;
			break;
		}
		DatosJugador.Jugador.equipo.moralextra += moralPoints;
		ActualizarPostCambio(idPropiedad);
	}
}
