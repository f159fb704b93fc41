/*
 * One team's row in a division table, plus its rival profile and details. The row holds points,
 * match counts and goal totals that PartidoLiga.Finalizar updates.
 */
using UnityEngine;

public class EquipoLiga {
    public int id;
    public int posicion;
    public int p;
    public int pj;
    public int pg;
    public int pe;
    public int pp;
    public int ga;
    public int gc;
    public Retos.Rival rival;
    public Retos.DetalleRival detalles;

    public bool mio {
        get {
            // Compares against the team id held in the global player league data, so it depends on
            // that league being loaded.
            return (this.id == DatosJugador.Jugador.liga.idmiequipo);
        }
    }

    public int golaverage {
        get {
            return ga - gc;
        }
    }
    
    /// <summary>
    /// Returns a copy of the details, or null if there are none. When this team's shirt object id
    /// matches the player's current shirt, the copy switches to the configured second kit so both
    /// sides look different.
    /// </summary>
    public Retos.DetalleRival PrepararDetallesPartido() {
        Retos.DetalleRival ret = null;
        if (this.detalles != null) {
            ret = new Retos.DetalleRival(detalles);
            if (detalles.equipacionoficial.camiseta.idobjeto == Config.Cuenta.equipoactual.equipacionoficial.camiseta.idobjeto) {
                ret.imagenlow = Config.Configuracion.segundaequipacionimagenlow;
                ret.imagenultralow = Config.Configuracion.segundaequipacionimagenultralow;
                ret.equipacionoficial = Config.Configuracion.segundaequipacionoficial;
            }
        }
        return ret;
    }
}
