/*
 * A league entry with an id and image, whose display name comes from the localisation config.
 */
using UnityEngine;

public partial class Liga
{
    public class LigaInicial {
        public int idliga;
        public ImagenCacheable imagen;

        /// <summary>
        /// Searches the configured available leagues for a matching idliga. Returns an empty string
        /// when the config, the list or a match is missing.
        /// </summary>
        public string nombre {
            get {
                if (Config.ConfigActual != null && Config.ConfigActual.localizacion.ligasdisponibles != null) {
                    foreach (Config.DatosLigaLocalizados ligaloc in Config.ConfigActual.localizacion.ligasdisponibles) {
                        if (ligaloc.clave == idliga) {
                            return ligaloc.valor;
                        }
                    }
                }
                return string.Empty;
            }
        }
    }
}
