public partial class Liga
{
    public class OfertaEquipo {
        public Config.DatosEquipoActualCuenta datosequipo;
        public int iddivision;
        public int idliga;
        public string nombredivision;
        public int puesto;
        public ImagenCacheable imagenpais;
        public int rechazable;
        public int temporadas;
        public int creditos;
        public int escudos;
        public int costeescudos;

        /// <summary>
        /// An offer is premium only when accepting it costs a positive number of escudos.
        /// </summary>
        public bool isPremium {
            get {
                return costeescudos > 0;
            }
        }
	}
}
