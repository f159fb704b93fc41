/*
 * Data received when a matchday or cup round advances: next fixtures, other divisions' results
 * keyed by division id as text, updated teams, offers, rewards and whether the cup comes next.
 */
using System.Collections.Generic;

public partial class Liga
{
    public class DatosAvanceJornada {
        public List<PartidoLiga> proximospartidos;
        public Dictionary<string, PartidoLiga[]> resultados;
        public List<EquipoLiga> equiposactualizados;
        public List<Liga.OfertaEquipo> ofertas;
        public ResolucionTrabajo recompensas;
        public Jugador_Recursos nuevosrecursos;
        public Jugador_Habilidades nuevashabilidades;
        public bool tocacopa;

    }
}
