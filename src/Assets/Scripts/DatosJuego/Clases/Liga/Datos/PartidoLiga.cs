/*
 * One fixture between two team ids, with r1 as the host's score and r2 as the visitor's.
 * Preprocesar must run first to turn the ids into EquipoLiga references, since Finalizar and mio
 * read those references. Finalizar applies the result to both teams' table rows once. After that
 * the match is marked finished, and further calls do nothing.
 */
using UnityEngine;

public class PartidoLiga {
    public EEstadoPartidoLiga estado;
    public int id1;
    public int id2;
    public int r1;
    public int r2;

    public EquipoLiga equipoAnfitrion;
    public EquipoLiga equipoVisitante;

    public PartidoLiga() {
        this.estado = EEstadoPartidoLiga.SinComenzar;
    }

    public PartidoLiga(int idanf, int idvis) {
        this.id1 = idanf;
        this.id2 = idvis;
        this.estado = EEstadoPartidoLiga.SinComenzar;
    }

    /// <summary>
    /// Looks up both teams in a single division. An unmatched id leaves its reference null and is
    /// only logged. Marking a past matchday Finalizado here makes a later Finalizar return early,
    /// so those scores are not added to the table a second time.
    /// </summary>
    public void Preprocesar(Liga.Division division, bool jonadaAcabada) {
        this.equipoAnfitrion = null;
        this.equipoVisitante = null;
        equipoAnfitrion = division.equipos.Find(delegate(EquipoLiga obj)
        {
            return obj.id == this.id1;
        });
        equipoVisitante = division.equipos.Find(delegate(EquipoLiga obj)
        {
            return obj.id == this.id2;
        });
        if (this.equipoAnfitrion == null) {
            Debug.Log("PartidoLiga::Preprocesar - Se ha quedado un equipo sin conectar en un partido(anfitrion) : id " + this.id1);
        }
        if (this.equipoVisitante == null) {
            Debug.Log("PartidoLiga::Preprocesar - Se ha quedado un equipo sin conectar en un partido(visitante) : id " + this.id2);
        }
        this.estado = jonadaAcabada ? EEstadoPartidoLiga.Finalizado : EEstadoPartidoLiga.SinComenzar;
    }

    /// <summary>
    /// Cup version: teams are searched in every division, and the search stops as soon as both are
    /// found.
    /// </summary>
    public void Preprocesar(Liga liga, bool jonadaAcabada) {
        this.equipoAnfitrion = null;
        this.equipoVisitante = null;
        foreach (Liga.Division d in liga.divisiones) {
            if (this.equipoAnfitrion == null) {
                this.equipoAnfitrion = d.equipos.Find(delegate(EquipoLiga obj) {
                    return obj.id == this.id1;
                });
            }
            if (this.equipoVisitante == null) {
                this.equipoVisitante = d.equipos.Find(delegate(EquipoLiga obj) {
                    return obj.id == this.id2;
                });
            }
            if (this.equipoAnfitrion != null && this.equipoVisitante != null) {
                break;
            }
        }
        if (this.equipoAnfitrion == null) {
            Debug.Log("PartidoLiga::Preprocesar - Se ha quedado un equipo sin conectar en un partido(anfitrion) : id " + this.id1);
        }
        if (this.equipoVisitante == null) {
            Debug.Log("PartidoLiga::Preprocesar - Se ha quedado un equipo sin conectar en un partido(visitante) : id " + this.id2);
        }
        this.estado = jonadaAcabada ? EEstadoPartidoLiga.Finalizado : EEstadoPartidoLiga.SinComenzar;
    }

    /// <summary>
    /// Needs both teams linked. While the global league is in a cup round, the match is only marked
    /// finished and the table is left unchanged. Example: r1=2, r2=1 gives the host +2 goals for,
    /// +1 against, one win and 3 points; the visitor gets the mirror goals and one loss. A draw
    /// gives each team 1 point.
    /// </summary>
    public void Finalizar() {
        if (this.estado == EEstadoPartidoLiga.Finalizado) {
            return;
        }
        if (this.equipoVisitante == null || this.equipoAnfitrion == null) {
            Debug.LogError("Intentando terminar un partido que no tiene bien los vinculos");
            return;
        }

        if (!DatosJugador.Jugador.liga.tocacopa) {
            this.equipoVisitante.ga += r2;
            this.equipoVisitante.gc += r1;
            this.equipoAnfitrion.ga += r1;
            this.equipoAnfitrion.gc += r2;
            this.equipoVisitante.pj++;
            this.equipoAnfitrion.pj++;

            if (this.r1 > this.r2) {
                this.equipoAnfitrion.pg++;
                this.equipoVisitante.pp++;
                this.equipoAnfitrion.p += 3;
            } else if (this.r1 < this.r2) {
                this.equipoVisitante.pg++;
                this.equipoAnfitrion.pp++;
                this.equipoVisitante.p += 3;
            } else {
                this.equipoAnfitrion.pe++;
                this.equipoVisitante.pe++;
                this.equipoAnfitrion.p++;
                this.equipoVisitante.p++;
            }
        }

        this.estado = EEstadoPartidoLiga.Finalizado;
    }

    /// <summary>
    /// Needs both teams linked by Preprocesar first.
    /// </summary>
    public bool mio {
        get {
            return this.equipoAnfitrion.mio || this.equipoVisitante.mio;
        }
    }
}
