/*
 * The player's mission list. New missions from an update are appended and flagged, and known ones
 * only have their texts refreshed.
 */
using System.Collections.Generic;

public class Misiones {
    public List<Mision> listado;

    public Misiones() {
        this.listado = new List<Mision>();
    }

    public int GetNuevasCount() {
        int ret = 0;
        foreach (Mision mision in listado) {
            if (mision.nueva) {
                ret++;
            }
        }
        return ret;
    }

    /// <summary>
    /// Clears the flag of the mission it returns, so repeated calls go through the new missions in
    /// list order until none are left and null is returned.
    /// </summary>
    public Mision PopMisionNueva() {
        foreach (Mision mision in listado) {
            if (mision.nueva) {
                mision.nueva = false;
                return mision;
            }
        }
        return null;
    }

    /// <summary>
    /// Missions missing from the incoming list are kept as they are.
    /// </summary>
    public void ProcesarMisiones(List<Mision> nuevoListado) {
        foreach (Mision mision in nuevoListado) {
            Mision existente = listado.Find(delegate(Mision obj) {
                return obj.id == mision.id;
            });
            if (existente == null) {
                mision.nueva = true;
                listado.Add(mision);
            } else {
                existente.texto = mision.texto;
                existente.titulo = mision.titulo;
            }
        }
    }
}
