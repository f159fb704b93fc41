/*
 * Holds the data shapes for rivals, rival details and a played match (lines, lineup, goal history,
 * stats), plus static fields with the selected rival and current match. TipoRetoActual works out
 * the kind of challenge from those statics and from the player's league and tournament state.
 * LimpiarDatos resets most of them between matches. A LineaPartido's tipo is set from its data
 * only when calcularTipo is called, and until then it stays FIJA.
 */
using System.Collections.Generic;

public class Retos {

	public enum TipoLinea {
		FIJA,
		GOL,
		ACCION,
		CONSEJO
	}

	public enum TipoReto {
		RETO,
		LIGA,
		BOSS,
		TORNEO,
		COPA,
		INVALIDO
	}

	public class ListaRivales {
		public Rival[] rivales;
	}

	public class Rival {
		public int idjuego;
		public int idpersonaje;
		public string nombre;
		public string nombreequipo;
		public int nivel;
		public int? posicion;
		public ImagenCacheable imagenescudo = null;
		public InfoEscudoConfigurable jsonescudo = null;
        /// <summary>
        /// Stores a NivelDesafio value as an int, FACIL (0) by default.
        /// </summary>
        public int niveldesafio = (int)NivelDesafio.FACIL;
    }

    public enum NivelDesafio
    {
        FACIL = 0,
        NORMAL = 1,
        DESAFIANTE = 2,
        IMBATIBLE = 3
    }

	public class FisicoRival {
		public int cabeza;
		public int pelo;
		public int piel;
		public int barba;
		public int colorpelo;
		public bool chinegro;
	}

	public class DetalleRival {
		public FisicoRival fisico;
		public Jugador_Habilidades habilidades;
		public Equipo equipacion;
		public Equipo equipacionoficial;
		public ImagenCacheable imagenlow;
		public ImagenCacheable imagenultralow;
		public string cdn;
        public int niveldesafio = (int)NivelDesafio.FACIL;
        public Incremento bonusequipo = null;

		public DetalleRival() { }

		/// <summary>
		/// Makes a shallow copy: fisico, habilidades, equipacion and the image references are
		/// shared with the source. cdn and niveldesafio are not copied, so the copy has cdn null
		/// and niveldesafio FACIL.
		/// </summary>
		public DetalleRival(DetalleRival detalles) {
			this.fisico = detalles.fisico;
			this.habilidades = detalles.habilidades;
			this.equipacion = detalles.equipacion;
			this.equipacionoficial = detalles.equipacionoficial;
			this.imagenlow = detalles.imagenlow;
			this.imagenultralow = detalles.imagenultralow;
			this.bonusequipo = detalles.bonusequipo;
		}

		/// <summary>
		/// Builds a new Jugador_Habilidades from the rival's base habilidades and passes it by ref
		/// to equipacion.AplicarIncrementos together with bonusequipo, which may be null, its
		/// default. It returns that result, and equipacion must be non-null.
		/// </summary>
		public Jugador_Habilidades HabilidadesTotales() {
			Jugador_Habilidades habReto = new Jugador_Habilidades(this.habilidades);
			this.equipacion.AplicarIncrementos(ref habReto, this.bonusequipo);
			return habReto;
		}

	}

	public class JugadaPartido {
		public int idjugada;
		public string nombre;
	}

	public class AccionesPartido {
		public float jugador11;
		public float jugador12;
		public float jugador21;
		public float jugador22;
		public JugadaPartido idjugada1;
		public JugadaPartido idjugada2;
	}

	public class LineaPartido {
		public TipoLinea tipo = TipoLinea.FIJA;

		public int minuto;
		public string textofijo;

		public int zona;
		public string[] resultado;
		public AccionesPartido acciones;
		public string prejugada;
		public int? accion;
		public int? zonasiguiente;

		public bool? gol;

		public string afavor;
		public string encontra;
		public string companero;
		public string rival;
		public string fallogol;
		public string texto;

		public string titulo;

		public int consejo;
		public string imagentutorial;

		public float tiempoprecision = 0f;

		/// <summary>
		/// Chooses tipo by priority: acciones present gives ACCION, otherwise a nonzero consejo
		/// gives CONSEJO, otherwise gol true gives GOL, otherwise FIJA. A line with acciones and
		/// gol true becomes ACCION, and gol null or false both fall through to FIJA.
		/// </summary>
		public void calcularTipo() {
			if (acciones != null)
				tipo = TipoLinea.ACCION;
			else if (consejo != 0)
				tipo = TipoLinea.CONSEJO;
			else if (gol != null && gol == true)
				tipo = TipoLinea.GOL;
			else
				tipo = TipoLinea.FIJA;
		}
	}

	public class JugadorPartido {
		public string nombre;
		public int numero;
		public int dorsalalternativo;
		public int portero;
		public int posicion;
		public ImagenCacheable imagen;
		public ImagenCacheable imagenhd;
	}

	public class StatusGetPartido {
		public int error;
		public int idpartido;
		public LineaPartido[] partido;
		public JugadorPartido[] alineacion;
		public int precision;
		public int probabilidadolla;

		public int escudosolla = 2;
		public int segundosolla = 10;

		public int penaltis = 1;
		public int precisionpenalty = 75;
		public float tiempopenalty = 1f;

		public DetalleRival detallesactualizados;
		public List<Mision> misionesactualizadas;
	}

	/// <summary>
	/// Selection and match state shared through statics for the whole challenge flow; LimpiarDatos
	/// resets it.
	/// </summary>
	public static Retos.Rival RivalSeleccionado = null;
	public static Retos.StatusGetPartido PartidoJugado = null;
	public static Retos.DataSetPartido HistorialPartido = null;
	public static Retos.HistoriaGoles HistorialGolesActual = null;
	public static ResolucionTrabajo ResultadoPartido = null;
	public static Retos.DetalleRival DetallesRival = null;
	/// <summary>
	/// A value of -1 means none, and TipoRetoActual treats only values above 0 as set.
	/// </summary>
	public  static int IdTrabajo = -1;
	public static int escudosTrabajo = 0;
	public static int IdLiga = -1;
	public static int ticketsPartidoLiga = 0;

	/// <summary>
	/// Gives INVALIDO when no rival is selected. Otherwise it checks, in order, COPA (league set
	/// and its tocacopa flag on), TORNEO (a tournament selected), BOSS (IdTrabajo set), LIGA, and
	/// finally RETO. Example: IdLiga 3 with tocacopa false, no tournament and IdTrabajo 7 gives
	/// BOSS, because the IdTrabajo check comes before the league one.
	/// </summary>
	public static TipoReto TipoRetoActual {
		get {
			if (RivalSeleccionado != null) {
				if (IdLiga > 0 && DatosJugador.Jugador.liga.tocacopa)
					return TipoReto.COPA;
				if (Torneos.TorneoSeleccionado != null)
					return TipoReto.TORNEO;
				if (IdTrabajo > 0)
					return TipoReto.BOSS;
				if (IdLiga > 0)
					return TipoReto.LIGA;
				return TipoReto.RETO;
			}
			return TipoReto.INVALIDO;
		}
	}

	public class DatosFinPartido {
		public int idpartido;
		public int idtorneo;
		public string resultado;
		public string firma;
		public DataSetPartido partido;
		public bool balonalaolla;
		public bool tocacopa;
	}
	/// <summary>
	/// Sets the statics back to their initial values; escudosTrabajo is not touched and keeps its
	/// value.
	/// </summary>
	public static void LimpiarDatos() {
		RivalSeleccionado = null;
		DetallesRival = null;
		PartidoJugado = null;
		HistorialPartido = null;
		ResultadoPartido = null;
		IdTrabajo = -1;
		HistorialGolesActual = null;
		IdLiga = -1;
		ticketsPartidoLiga = 0;
	}

	public class HistoriaGoles {
		public class Gol {
			public int minuto;
			public string autor;
			public bool afavor;
			public bool propio;
		}

		public List<Gol> goles;

		/// <summary>
		/// The list is created here so AddGol and UltimoGolDe can be used straight after
		/// construction.
		/// </summary>
		public HistoriaGoles() {
			goles = new List<Gol>();
		}

		public void AddGol(string autor, int minuto, bool afavor, bool propio) {
			goles.Add(new Gol() { autor = autor, minuto = minuto, afavor = afavor, propio = propio });
		}

		/// <summary>
		/// Changes the author of the most recently added goal, and does nothing while no goal is
		/// recorded.
		/// </summary>
		public void UltimoGolDe(string autor) {
			if (goles.Count > 0)
				goles[goles.Count - 1].autor = autor;
		}
	}

	public class DataSetPartido {
		public int ganadas;
		public int perdidas;
		public int golesfavor;
		public int golescontra;
		public int penaltisfavor;
		public int penaltiscontra;
		public float respuesta_acumulado;
		public float puntos_acumulados;
	}

	public class OpcionSetPartido {
		public int idopcion;
		public int opcionelegida;
		public float puntos;
		public bool acierto;
	}

	public class ImagenesFranquicia {
		//Escudo Color
		public ImagenCacheable iconoescudocolor;

		//Equipo oficial primera equipación
		public ImagenCacheable equipo_oficial_camisa;
		public ImagenCacheable equipo_oficial_pantalon;
		public ImagenCacheable equipo_oficial_medias;

		//Equipo oficial segunda equipación
		public ImagenCacheable equipo_oficial2_camisa;
		public ImagenCacheable equipo_oficial2_pantalon;
		public ImagenCacheable equipo_oficial2_medias;

		//Equipo oficial low equipo primera
		public ImagenCacheable equipo_oficial_low;
		public ImagenCacheable equipo_oficial_low2;
		public ImagenCacheable equipo_oficial_lowportero;
		public ImagenCacheable equipo_oficial_low2portero;

		public ImagenCacheable equipo_oficial_ultralow;
		public ImagenCacheable equipo_oficial_ultralow2;
		public ImagenCacheable equipo_oficial_ultralowportero;
		public ImagenCacheable equipo_oficial_ultralow2portero;
	}

	public class InfoFranquicia {
		public int idjuego;
		public ImagenesFranquicia imagenes;
	}
}
