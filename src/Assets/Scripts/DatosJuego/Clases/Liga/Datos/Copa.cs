/*
 * Knockout cup state for a league: matches grouped by round, prizes, the current and total round
 * counts, and the ticket cost. It also works out the player's final placing from the round
 * results.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Liga
{
    public class Copa {
        public List<List<PartidoLiga>> partidos;
        public List<PremioLiga> premios;
        public int rondaactual;
        public int costetickets;
        public int rondastotales;

        public bool flCopaCambiada;

        /// <summary>
        /// Walks back from the last round, adding 2^(rondastotales-iround-1) for each round the
        /// player missed or lost, and stops at the last round they won. Only element [0] is
        /// checked, which relies on the player's match being sorted first. Example: with 3 rounds,
        /// no match in round 2 and a loss in round 1: 1+1+2 = 4.
        /// </summary>
        public int posicion {
            get {
                int posicion = 1;
                int iround = rondastotales-1;
                while (iround >= 0) {
                    PartidoLiga p = partidos.Count > iround ? partidos[iround][0] : null;
                    if (p == null || !p.mio || (p.equipoAnfitrion.mio && p.r1 < p.r2) || (p.equipoVisitante.mio && p.r2 < p.r1)) {
                        posicion += (int)Mathf.Pow(2,rondastotales-iround-1);
                    } else {
                        break;
                    }
                    iround--;
                }
                return posicion;
            }
        }

        private bool mensajeMostrado;
        /// <summary>
        /// Setting this to false marks the message as shown; it only ever shows in round 0.
        /// </summary>
        public bool MostrarMensajeBienvenida {
            get {
                return !mensajeMostrado && this.rondaactual == 0;
            }
            set {
                this.mensajeMostrado = !value;
            }
        }
    }
}
