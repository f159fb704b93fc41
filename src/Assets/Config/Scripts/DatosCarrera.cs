using System.Collections.Generic;
using UnityEngine;
using static Config;

//Clase donde se guarda la informacion del pais de la carrera
public class DatosPaisCarrera {

	public int idpais;
	public int indice;

	public string clave;
	public string nombre;
	public List<DatosCiudadCarrera> ciudades; 
	public bool pagadosiguiente;
	public Carrera carrera;

	public Coordenada coordenadas;
	
	public List<Coordenada> caminopais;
	public List<Coordenada> caminociudad; 	

	public DatosPaisCarrera () {
		ciudades = new List<DatosCiudadCarrera> ();
	}

	// Llamar cuando se obtienen nuevos datos de una ciudad para actualizar las ya existentes. 
	public void ActualizarCiudad(DatosCiudadCarrera nuevosDatos) {

		for (int i = 0; i < ciudades.Count; i++) {

			if (ciudades[i].idciudad == nuevosDatos.idciudad) {
				
				ciudades[i] = nuevosDatos;
			
				break;
			}
		}	
	}

	// Sobreescribir datos sobre un trabajo en concreto. 
	public void ActualizarTrabajo(TrabajoCarrera nuevosDatos) {

		if (ciudades == null) {

			return;
		}

		for (int i = 0; i < ciudades.Count; i++) {

			for (int j = 0; j < ciudades [i].trabajos.Count; j++) {

				if (ciudades[i].trabajos[j].idtrabajo == nuevosDatos.idtrabajo) {
				
					ciudades[i].trabajos[j] = nuevosDatos;
					// Without this, IsCompletada and GetPorcentaje keep returning values computed
					// before the update.
					ciudades[i].InvalidarCache();
					// break only leaves the inner loop, so the remaining cities are still
					// searched.
					break;
				}

			}
		}	
	}

	// Llamar cuando se obtienen nuevos datos de una ciudad para actualizar las ya existentes. 
	// No sobreescribimos porque en los trabajos en concreto los datos calculados los como la pocision del mapa no venian en muchas ocaisones
	public void ActualizarTrabajos(DatosCiudadCarrera datos) {
		
		for (int i = 0; i < ciudades.Count; i++) {
			
			if (ciudades[i].idciudad == datos.idciudad) {
				
				// The list is assigned by reference, so this city and datos now share it.
				// Rebinding then points each job's ciudad at this city.
				ciudades[i].trabajos = datos.trabajos;
				ciudades[i].RevincularTrabajos();
				ciudades[i].InvalidarCache();
			}
		}	
	}

	// El vinculo que se hace desde el servidor no es correcto. Las ciudades de un pais hacen referencia a ellos por referencia
	// Pero por algún motivo el deserializador crea uno nuevo para cada objeto.
	public void RevincularCiudades(ref int index) {

		if (ciudades == null) {
			return;
		}

		foreach (DatosCiudadCarrera ciudad in ciudades) {

			// The counter is shared across countries, so indices run on through the whole race. A
			// first country with 3 cities leaves index at 3 for the next one. A null list leaves
			// it unchanged.
			ciudad.indice = index++;
			ciudad.pais = this;
			ciudad.RevincularTrabajos();
		}
	}

	// Devolvemos la ciudad siguiente a esta. Si no hay en esta nos planteamos con el pais siguiente.
	// Si no llegamos al final del juego.
	public DatosCiudadCarrera GetSiguienteCiudad(DatosCiudadCarrera ciudad) {

		// IndexOf compares by reference, so the argument must be the same object held in this
		// list. A city that is not found gives -1 and returns the first city. An empty list counts
		// as being at the last city.
		int pos = ciudades.IndexOf(ciudad);
		if (pos == ciudades.Count - 1) {

			DatosPaisCarrera pais = carrera.GetSiguientePais(this);

			// Only the first city of the next country is returned. A next country with no cities
			// ends the race with null.
			if (pais.ciudades != null && pais.ciudades.Count > 0) {

				return pais.ciudades[0];
			} 
		
			// Caso que llegemos al final del juego. devolvemos nulo
			return null;
		
		}
		
		return ciudades[pos + 1];
	}	


	public bool IsCompletada() {

		foreach (DatosCiudadCarrera ciudad in ciudades) {

			if (!ciudad.IsCompletada()) {
				return false;
			}
		}

		return true;
	}


	// Si al menos 1 ciudad esta empezada el pais esta empezado
	public bool IsEmpezado() {
	
		foreach(DatosCiudadCarrera ciudad in ciudades) {
			
			if (ciudad.IsEmpezado()) {
				return true;
			}
		}
		
		return false;	
	}

	public bool isCompletadaSinBosses() {

		foreach (DatosCiudadCarrera ciudad in ciudades) {
			
			if (!ciudad.IsCompletaSinBoss()) {
				return false;
			}
		}
		
		return true;
	}

	// El total de escudos que nos quedan por hacer una vez ya pagado
	public int GetCosteEscudosRestantes() {

		int escudosRestantes = 0;
		foreach (DatosCiudadCarrera ciudad in ciudades) {

			escudosRestantes += ciudad.GetCosteEscudosRestantes();
		}

		return escudosRestantes;
	}	

	// Te calcula el coste que tendria comprar el desbloqueo.
	public int GetCosteEscudosDesbloqueo() {
		// The cast truncates. Three unfinished bosses of 10 energy each give 30, and a factor of
		// 1.25 would give 37, not 37.5.
		return (int)(GetCosteEscudosRestantes() * Config.Configuracion.factorcostedesbloqueopaises);
	}

	// Mensaje que salen
	public ErrorRedBase GetMensajeDesbloqueo(DatosPaisCarrera paisAnterior) {

		ErrorRedBase error = Localizacion.GetMensaje("carrera_desbloquearpais");

		if (error != null) {

			error.titulo = string.Format (error.titulo, paisAnterior.nombre);
			error.mensaje = string.Format (error.mensaje, paisAnterior.nombre, paisAnterior.GetCosteEscudosDesbloqueo());
		}

		return  error;
	}

	public void MensajeDesbloqueoCallback(bool aceptado) {

		if (aceptado) {

			DatosPaisCarrera paisAnterior = carrera.GetAnteriorPais(this);

			if (paisAnterior == null) {

				Debug.LogError("MensajeDesbloqueoCallback: Â¿No tenemos pais anterior?");	
				return;
			}

			// Same formula as the message text, so the price shown and the price checked match
			// while the previous country does not change in between.
			int escudosNecesarios = paisAnterior.GetCosteEscudosDesbloqueo();

			if (DatosJugador.Jugador.recursos.escudos >= escudosNecesarios) {

				DatosJugador.DesbloquearPaisEscudos(this);			
			} 
			else {

				ColaMensajes.EncolarMensajeCompraEscudos();
			}
		}
	}	
}


//Clase donde se guarda la informacion de las ciudades de la carrera
public class DatosCiudadCarrera {

	public int idciudad;
	public int indice;

	public string nombre;
	public Coordenada coordenadas;  

	public DatosPaisCarrera pais;
	public List<TrabajoCarrera>	trabajos;	

	public List<Coordenada> camino;

	public DatosCiudadCarrera () {

		trabajos = new List<TrabajoCarrera> ();
	}	

	public DatosCiudadCarrera (int _idciudad) {

		idciudad = _idciudad;
		trabajos = new List<TrabajoCarrera> ();
	}

	// En la misma ciudad se guardan las misiones de cada trabajo que necesitan los datos del pais
	// Las guardamos aqui para no acumular clases, ya que de la ciudad solo guardamos el id
	public void AgregarTrabajos(List<TrabajoCarrera> trabajosCarrera) {
		
		// Each job needs a non-null ciudad. Jobs are appended with no duplicate check, so passing
		// the same list twice adds them twice.
		foreach (TrabajoCarrera trabajo in trabajosCarrera) {

			if (trabajo.ciudad.idciudad == idciudad) {
				trabajos.Add(trabajo);
			}
		}
	}


	// Si todos los trabajos estan completados, la ciudad es completada
	private bool? completada = null;
	/// <summary>
	/// Cached until InvalidarCache. A city with no jobs counts as completed.
	/// </summary>
	public bool IsCompletada() {

		if (completada.HasValue)
			return completada.Value;

		foreach (TrabajoCarrera trabajo in trabajos) {

			if (!trabajo.Acabado()) {

				completada = false;
				return false;
			}
		}

		completada = true;
		return true; 
	}

	// Si al menos 1 trabajo esta empezado, la ciudad esta empezada.
	public bool IsEmpezado() {

		foreach (TrabajoCarrera trabajo in trabajos) {
			
			if (trabajo.intentosrealizados > 0) {
				
				return true;
			}
		}
		
		return false;
	}

	// La ciudad se considera completa si todos los trabajos menos el del boss estan completados
	public bool IsCompletaSinBoss() {
		
		// The last job in the list is taken as the boss, so the order of trabajos matters. With
		// one job or none this returns true.
		for (int i = 0; i < trabajos.Count; i++) {

			// Si es el del boss no nos vale si lo tenemos completo
			if (i == trabajos.Count - 1) {
				continue;
			}

			if (!trabajos[i].Acabado()) {
				return false;
			}
		}
		
		return true; 
	}

	// Porcentaje de trabajos completados. No es muy exacto pero sirve cmo indicación
	private int? porcentajeFinalizacion = null;
	public float GetPorcentaje() {

		if (porcentajeFinalizacion.HasValue)
			return porcentajeFinalizacion.Value;

		porcentajeFinalizacion = 0;

		float totalIntentos = 0;
		float intentosRealizados = 0;

		foreach (TrabajoCarrera trabajo in trabajos) {

			totalIntentos += trabajo.intentosnecesarios;
			intentosRealizados += trabajo.intentosrealizados;
		}

		// Truncated whole percentage. Jobs needing 2, 3 and 5 attempts with 1, 1 and 2 done give 4
		// / 10 = 40. Nothing caps it at 100.
		porcentajeFinalizacion = (int)((intentosRealizados / totalIntentos) * 100); 

		return porcentajeFinalizacion.Value;
	}

	public void RevincularTrabajos() { 

		foreach (TrabajoCarrera trabajo in trabajos) {
			trabajo.ciudad = this;
		}
	}

	public void InvalidarCache(){

		porcentajeFinalizacion = null;
		completada= null;
	}


	// El coste en escudos para completar esta ciudad será el de su trabajo final (el boss)
	public int GetCosteEscudosRestantes() {

		// Expects at least one job. The boss's energia is the remaining cost until it is finished.
		TrabajoCarrera trabajoBoss = trabajos[trabajos.Count - 1];

		if (trabajoBoss == null || trabajoBoss.Acabado()) {
			return 0;
		}

		return trabajoBoss.energia;
	}	
}

public class Coordenada {
	
	public float x;
	public float y;

	public Coordenada () {
		
	}
	
	public Coordenada (float _x, float _y) {
		x = _x;
		y = _y;
	}
	
	public override string ToString() {
		
		return "(" + x + ", " + y + ")";
	}
	
	public static Coordenada operator -(Coordenada a1, Coordenada a2)
	{
		return new Coordenada(
			a1.x - a2.x,
			a1.y - a2.y);
	}
}
