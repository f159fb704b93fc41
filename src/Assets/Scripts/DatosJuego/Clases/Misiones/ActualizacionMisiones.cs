/*
 * Holds the list of updated missions sent in a mission update.
 */
using System.Collections.Generic;

public class ActualizacionMisiones {
    public List<Mision> misionesactualizadas;
}
