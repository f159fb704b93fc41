using System.Collections.Generic;

public class Torneos
{
    /// <summary>
    /// Represents the collection of Tournaments
    /// </summary>
    public List<Torneo> torneos;

    /// <summary>
    /// Static, so the selection is shared across all instances and survives until LimpiarDatos.
    /// </summary>
    private static Torneo _torneoSel;

    /// <summary>
    /// Represents the actual selected tournament
    /// </summary>
    public static Torneo TorneoSeleccionado
    {
        get
        {
            return _torneoSel;
        }

        set
        {
            _torneoSel = value;
        }
    }

    /// <summary>
    /// Class that represents Tournament information
    /// </summary>
    public class Torneo
    {
        /// <summary>
        /// Tournament Identifier.
        /// </summary>
        public int idtorneo;

        /// <summary>
        /// Tournament name.
        /// </summary>
        public string nombre;

        /// <summary>
        /// Tournament description.
        /// </summary>
        public string descripcion;

        /// <summary>
        /// Number of days until the end of the tournament.
        /// </summary>
        public int dias;

        /// <summary>
        /// Number of hours until the end of the tournament.
        /// </summary>
        public int horas;

        /// <summary>
        /// Number of minutes until the end of the tournament.
        /// </summary>
        public int minutos;

        /// <summary>
        /// Actual player position.
        /// </summary>
        public int posicion;

        /// <summary>
        /// Actual player points.
        /// </summary>
        public int puntos;

        public ImagenCacheable imagen;
		
		public int costetickets;
		
		public bool finalizado;
		
		public bool comenzado;

        public List<RequisitoTorneo> requisitos;
		
		public bool requiereaceptarterminos;

        public class BannerInformativo
        {
            public string titulo;
            public string descripcion;
            public ImagenCacheable imagen;
        }

        public BannerInformativo bannerinformativo;

        /// <summary>
        /// list of prizes available for the winners
        /// </summary>
        public List<PremioTorneo> premios;

        public bool GetCumplido()
        {
            // An empty requirements list counts as fulfilled. A null list throws.
            foreach (RequisitoTorneo req in requisitos)
            {
                if (!req.cumplido)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Relies on premios ordered by ascending posmax, with posmax 0 marking the last,
        /// open-ended bracket. With brackets ending at 1, 3 and 10, position 5 returns 3. Position
        /// 1 returns null.
        /// </summary>
        public int? GetNextRango(int posicion)
        {
            int? result = null;
            foreach (PremioTorneo premio in premios)
            {
                if (premio.posmax == 0 || posicion <= premio.posmax)
                    break;

                result = premio.posmax;
            }

            return result;
        }

        public PremioTorneo GetPremio()
        {
            foreach (PremioTorneo premio in premios)
            {
                // The first match wins, and posmax 0 matches any position, so such an entry must
                // come last. Returns null when no bracket matches.
                if (premio.posmax == 0 || (premio.posmin <= posicion && premio.posmax >= posicion))
                    return premio;
            }

            return null;
        }
    }

    public class RequisitoTorneo
    {
        public bool cumplido;
        public string texto;
    }

    public class PremioTorneo
    {
        public int posmin;
        public int posmax;
        public int creditos;
        public int escudos;
        public int fama;
        public List<Item> objetos;
        public List<MaterialInventario> materiales;
    }

    public static void LimpiarDatos()
    {
        TorneoSeleccionado = null;
    }

    public static string GetId()
    {
        if (TorneoSeleccionado == null)
            return null;
        // Returns null when no tournament is selected, otherwise the id as a string.
        return TorneoSeleccionado.idtorneo.ToString();
    }
}
