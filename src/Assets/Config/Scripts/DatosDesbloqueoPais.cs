using System.Collections.Generic;

// Datos que recibe el cliente despues de desbloquear un pais. Contiene el nuevo pais.

public class RachaPuntos {
	/// <summary>
	/// Nullable, so a value absent from the received data stays null instead of reading as 0.
	/// </summary>
	public int? cantidad;
	public int? puntos;
}

public class PuntosTorneo {
	public int partido;
	public RachaPuntos racha;
	public RachaPuntos puntosvictorias;
	public int goles;
	public int total;
	public int totalacumulado;
}

// Datos que recibe el cliente despues de jugar para resolver las acciones del juego (recursos, misiones, etc.)
public class ResolucionTrabajo { 

	// Recursos y habilidades
	public int creditos;
	public int fama; 

	public int nivel; // Nivel alcanzado por el usuario si ha subido de nivel.

	public int intactual; // Partidas hasta el siguiente premio
	public int inttotal;	// Total de partidas

	public ImagenCacheable imagenciudaddesbloqueada;
	public ImagenCacheable imagenciudadcompletada;
	public ImagenCacheable imagenpais;

	public Carrera nuevosdatoscarrera;

	// Premios obtenidos
	public List<PremioTrabajo> premios;

	// Misiones y logros
	public int? puntos;
	public PuntosTorneo puntostorneo;

	public int newposicion;
	public int oldposicion;

	public Inventario inventario; // Equipo obtenido, reemplza a new equipo
	public List<Mision> misionesactualizadas;
	// Hace falta para construir los mensajes de obtencion
	public Jugador_Recursos nuevosrecursos;
	public Jugador_Habilidades nuevashabilidades;
	public Equipo nuevoequipo;

	public int GetTotalDineroGanado() {

		int total = creditos;

		if (premios != null) {
			foreach (PremioTrabajo p in premios) {
				if (p != null) {
					// Null premios, null entries and prizes without credits add nothing: 100 base
					// credits plus prizes of 50 and of none give 150.
					total += (p.creditos.HasValue) ? p.creditos.Value : 0;
				}
			}
		}

		return total;
	}
}

public class PremioTrabajo {
	
	public int idpremio;
	
	public ImagenCacheable imagen;
	
	public int tipo;
	/// <summary>
	/// Null when the prize carries none. GetTotalDineroGanado counts null credits as 0.
	/// </summary>
	public int? creditos;
	public int? escudos; 

	public int cantidad;
	public string nombre;

	public int nocaben;

	public Item objetonuevo;
}

//Clase para desbloquear país carrera
public class DatosDesbloqueoPais {
	
	public ImagenCacheable imagenciudaddesbloqueada;
	public ImagenCacheable imagenciudadcompletada;
	public ImagenCacheable imagenpais;

	public DatosPaisCarrera paisDesbloqueado;
}
