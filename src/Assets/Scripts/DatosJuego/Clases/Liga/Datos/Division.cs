/*
 * One league division: its teams, current matchday, ticket cost per matchday and prize tiers. It
 * merges updated team data and maps a table position to a prize tier index.
 */
using System.Collections.Generic;

public partial class Liga {
    public class Division {
        public int iddivision;
        public string nombredivision;
        public int orden;
        public int costeticketsjornada;
        public List<EquipoLiga> equipos;
        public int jornadaactual;
        public List<PremioLiga> premios;
        public bool flClasificacionCambiada = true;

        /// <summary>
        /// Teams are matched by id and any unknown id is ignored. The details and four rival fields
        /// are copied onto the existing objects, so references to those teams stay valid.
        /// </summary>
        public void ActualizarHabilidadesEquipos(List<EquipoLiga> nuevosequipos) {
            if (nuevosequipos == null) {
                return;
            }
            foreach (EquipoLiga nequipo in nuevosequipos) {
                EquipoLiga equipocambiar = equipos.Find(delegate(EquipoLiga obj)
                {
                    return obj.id == nequipo.id;
                });
                if (equipocambiar != null) {
                    equipocambiar.detalles = nequipo.detalles;
                    equipocambiar.rival.nombre = nequipo.rival.nombre;
                    equipocambiar.rival.nivel = nequipo.rival.nivel;
                    equipocambiar.rival.idpersonaje = nequipo.rival.idpersonaje;
                    equipocambiar.rival.niveldesafio = nequipo.rival.niveldesafio;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first tier whose posmin..posmax range contains the position; a
        /// tier with posmax 0 matches any position. It returns -1 if no tier matches. Example: with
        /// tiers [1-1, 2-3, posmax 0], position 5 gives 2.
        /// </summary>
        public int GetRangoPremio(int posicion) {
            int rangopremioactual = 0;
            foreach (PremioLiga premiocandidato in premios) {
                if (premiocandidato.posmax == 0 || (premiocandidato.posmin <= posicion && premiocandidato.posmax >= posicion)) {
                    return rangopremioactual;
                }
                rangopremioactual++;
            }
            return -1;
        }
    }
}
