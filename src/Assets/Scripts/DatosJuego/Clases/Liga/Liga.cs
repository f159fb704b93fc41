/*
 * The player's league save state: divisions and their teams, the player's division and team ids,
 * league fixtures per matchday, an optional cup, and pending offers and prizes. Fixtures arrive
 * holding only team ids. The Preprocesar methods link them to team objects and sort the player's
 * match to the front of each list, and later code that reads element [0] or calls mio relies on
 * this. AvanzarJornada records the player's score and advances the matchday or cup round. It then
 * merges server data, rebuilds the standings and decides whether the cup comes next.
 * ProcesarOfertas replaces or merges league data after an offer and then relinks fixtures and
 * recomputes the table.
 */
using System.Collections.Generic;

public partial class Liga
{
    public int idliga;
    public string titulo;
    public string titulocopa;
    public string descripcion;
    public ImagenCacheable imagenpais;
    public Copa copa;
    public bool tocacopa;
    public List<Division> divisiones;
    public int idmidivision;
    public int idmiequipo;
    /// <summary>
    /// Stored on the current division, so changing idmidivision changes which counter is read and
    /// written.
    /// </summary>
    public int jornadaactual {
        get {
            return divisionActual.jornadaactual;
        }
        set {
            divisionActual.jornadaactual = value;
        }
    }
    public int temporada;
    public List<List<PartidoLiga>> partidos;
    public List<OfertaEquipo> ofertaspendientes;

    /// <summary>
    /// Cached lookup. A negative id returns null, and the cache is looked up again whenever
    /// idmidivision no longer matches the cached division.
    /// </summary>
    public Division divisionActual {
        get
        {
            if (idmidivision < 0) {
                return null;
            }
            if (_divisionActual == null || _divisionActual.iddivision != idmidivision) {
                _divisionActual = divisiones.Find(delegate(Division obj)
                {
                    return obj.iddivision == idmidivision;
                });
            }
            return _divisionActual;
        }
        // Replaces the list entry for the player's division id and drops the cache, so the next
        // read returns the new object.
        set {
            divisiones[divisiones.FindIndex(delegate(Division obj)
            {
                return obj.iddivision == idmidivision;
            })] = value;
            _divisionActual = null;
        }
    }

    private Division _divisionActual;

    public bool premiospendientes;
	public bool flJornadaCambiada = true;

	#region Procesacion de partidos

    /// <summary>
    /// Clears the cached division first, so linking uses the division objects currently in the
    /// list.
    /// </summary>
    public void PreprocesarJornadas() {
        _divisionActual = null;
        for (int ijornada = 0; ijornada < partidos.Count; ijornada++) {
            PreprocesarJornadas(ijornada);
        }
        if (copa != null) {
            for (int i = 0; i < copa.partidos.Count; i++) {
                PreprocesarRondasCopa(i);
            }
        }
    }

    /// <summary>
    /// League fixtures are linked only against the player's division, and matchdays before
    /// jornadaactual are marked finished. Example: jornadaactual=3 marks 0..2 Finalizado. The sort
    /// puts true before false, so the player's match comes first; the order of the other matches
    /// may change.
    /// </summary>
    public void PreprocesarJornadas(int ijornada) {
        List<PartidoLiga> plista = partidos[ijornada];
        foreach (PartidoLiga p in plista) {
            p.Preprocesar(divisionActual, ijornada < jornadaactual);
        }
        plista.Sort(delegate(PartidoLiga p1, PartidoLiga p2)
        {
            return p2.mio.CompareTo(p1.mio);
        });
        flJornadaCambiada = true;
    }

    /// <summary>
    /// Cup fixtures are linked against the whole league, and rounds before copa.rondaactual are
    /// marked finished.
    /// </summary>
    public void PreprocesarRondasCopa(int ijornada) {
        List<PartidoLiga> plista = copa.partidos[ijornada];
        foreach (PartidoLiga p in plista) {
            p.Preprocesar(this, ijornada < copa.rondaactual);
        }
        plista.Sort(delegate(PartidoLiga p1, PartidoLiga p2)
        {
            return p2.mio.CompareTo(p1.mio);
        });
        flJornadaCambiada = true;
    }

    /// <summary>
    /// Orders by points, then goal difference, then goals for, and on a full tie puts the player's
    /// team first. Positions are 1-based. Example: two teams on 10 points and +3 rank the one with
    /// 8 goals for above the one with 6.
    /// </summary>
    public void CalcularPosiciones() {
        foreach (Division d in divisiones) {
            d.equipos.Sort(delegate (EquipoLiga e1, EquipoLiga e2) {
                if (e2.p != e1.p) {
                    return e2.p.CompareTo(e1.p);
                } else if (e2.golaverage != e1.golaverage) {
                    return e2.golaverage.CompareTo(e1.golaverage);
                } else if (e2.ga != e1.ga) {
                    return e2.ga.CompareTo(e1.ga);
                } else {
                    return e2.mio.CompareTo(e1.mio);
                }
            });
            for (int i = 1; i < d.equipos.Count+1; i++) {
                d.equipos[i-1].posicion = i;
            }
            d.flClasificacionCambiada = true;
        }
    }

    public EquipoLiga GetMio() {
        return this.divisionActual.equipos.Find(delegate(EquipoLiga eq) {
            return eq.mio;
        });
    }

    /// <summary>
    /// The player's match from the previous matchday or cup round, or null before the first one has
    /// been played.
    /// </summary>
    public PartidoLiga ultimopartido {
        get {
            if (this.tocacopa) {
                if (copa.rondaactual == 0) {
                    return null;
                } else {
                    return copa.partidos[copa.rondaactual-1].Find(delegate(PartidoLiga obj)
                    {
                        return obj.mio;
                    });
                }
            } else {
                if (jornadaactual == 0) {
                    return null;
                } else {
                    return partidos[jornadaactual - 1].Find(delegate(PartidoLiga obj) {
                        return obj.mio;
                    });
                }
            }
        }
    }

    /// <summary>
    /// Finds the player's match in the current round and returns the other team, or null if the
    /// player has no match there. jornadaactual or rondaactual must be within the fixture list.
    /// </summary>
    public EquipoLiga GetRivalActual() {
        PartidoLiga misiguiente = (tocacopa ? copa.partidos[copa.rondaactual] : partidos[jornadaactual]).Find(delegate(PartidoLiga obj) {
            return obj.mio;
        });
        return misiguiente != null ? (misiguiente.equipoAnfitrion.mio ? misiguiente.equipoVisitante : misiguiente.equipoAnfitrion) : null;
    }

	#endregion

	#region FinDeLiga

    public bool LigaAcabada {
        get {
            return this.partidos == null || jornadaactual >= partidos.Count;
        }
    }

    /// <summary>
    /// False when there is no cup at all, so PremioCopaGanado returns null in that case.
    /// </summary>
    public bool CopaAcabada {
        get {
            return copa != null && (this.copa.partidos == null || copa.rondaactual >= copa.rondastotales);
        }
    }

    /// <summary>
    /// Checks tiers in list order using the same rule as Division.GetRangoPremio, so a posmax 0
    /// tier catches every position not matched by an earlier tier.
    /// </summary>
    public PremioLiga PremioGanado {
        get {
            if (!LigaAcabada) {
                return null;
            }
            int posicionActual = this.GetMio().posicion;
            foreach (PremioLiga p in this.divisionActual.premios) {
                if (p.posmax == 0 || (p.posmin <= posicionActual && p.posmax >= posicionActual)) {
                    return p;
                }
            }
            return null;
        }
    }

    public PremioLiga PremioCopaGanado {
        get {
            if (!CopaAcabada) {
                return null;
            }
            // Uses Copa.posicion, the knockout placing, rather than a table position.
            int posicionActual = this.copa.posicion;
            foreach (PremioLiga p in this.copa.premios) {
                if (p.posmax == 0 || (p.posmin <= posicionActual && p.posmax >= posicionActual)) {
                    return p;
                }
            }
            return null;
        }
    }

    #endregion

    /// <summary>
    /// Must be called after the player's match for the current matchday or round. The order of the
    /// steps matters: the score is recorded before the counter moves, and tocacopa is only updated
    /// at the end.
    /// </summary>
    public void AvanzarJornada(int rFavor, int rContra, DatosAvanceJornada datosjornada) {
        // Takes element [0], which relies on the sort that puts the player's match first. Once the
        // cup has ended, there is no match to record.
        PartidoLiga miultimo = tocacopa ? (CopaAcabada ? null : this.copa.partidos[copa.rondaactual][0]) : partidos[jornadaactual][0];
        if (!tocacopa && miultimo == null) {
            UnityEngine.Debug.Log("¿No tengo partido esta jornada? ¿que ha pasado?");
            return;
        }
        // In a cup round where the first match is not the player's, no score is recorded, but the
        // round still advances.
        if (miultimo != null && miultimo.mio) {
            // rFavor and rContra are the player's goals and the opponent's. Example: the player is
            // visiting and wins 2-1, which gives r1=1 and r2=2.
            miultimo.r1 = (miultimo.equipoAnfitrion.mio) ? rFavor : rContra;
            miultimo.r2 = (miultimo.equipoAnfitrion.mio) ? rContra : rFavor;
            // tocacopa still holds its value from before this call here, so a cup match leaves the
            // table unchanged.
            miultimo.Finalizar();
        }
        if (tocacopa) {
            this.copa.rondaactual++;
        } else {
            this.jornadaactual++;
        }
        // Cup: prizes are pending after the last round, but only if the player's match was
        // recorded. League: they are pending after the last matchday. Example: rondastotales=4 and
        // rondaactual reaching 4 with the player's match present gives true.
        this.premiospendientes = (tocacopa ? copa.rondaactual >= copa.rondastotales && (miultimo != null) && miultimo.mio : jornadaactual >= this.partidos.Count);
        if (datosjornada != null) {
            // Replaces the pending offers outright, including with null.
            this.ofertaspendientes = datosjornada.ofertas;
            foreach (Division d in this.divisiones) {
                d.ActualizarHabilidadesEquipos(datosjornada.equiposactualizados);
            }
            // Preprocesar with false resets each result to SinComenzar, so the following Finalizar
            // applies its score to that division's table.
            if (!tocacopa && datosjornada.resultados != null) {
                foreach (KeyValuePair<string, PartidoLiga[]> resultados in datosjornada.resultados) {
                    Division divact = this.divisiones.Find(delegate(Division d) {
                        return d.iddivision.ToString() == resultados.Key;
                    });
                    if (divact == null) {
                        UnityEngine.Debug.LogError("No he encontrado la division con id " + resultados.Key);
                    } else {
                        foreach (PartidoLiga p in resultados.Value) {
                            p.Preprocesar(divact, false);
                            p.Finalizar();
                        }
                    }
                }
            }
        }
        // Next fixtures are skipped once prizes are pending. The cup Add assumes
        // copa.partidos.Count equals rondaactual, so the new round lands at the index
        // PreprocesarRondasCopa reads. The league branch overwrites an existing slot, so a slot
        // must already exist for every matchday.
        if (datosjornada != null && datosjornada.proximospartidos != null && !premiospendientes) {
            if (tocacopa) {
                copa.partidos.Add(new List<PartidoLiga>(datosjornada.proximospartidos));
                PreprocesarRondasCopa(copa.rondaactual);
            } else {
                this.partidos[jornadaactual] = new List<PartidoLiga>(datosjornada.proximospartidos);
                PreprocesarJornadas(jornadaactual);
            }
        }
        this.CalcularPosiciones();
        // Stays in the cup while cup prizes are pending, even if the server no longer sets
        // tocacopa.
        this.tocacopa = (datosjornada != null && datosjornada.tocacopa) || (this.tocacopa && this.premiospendientes);
    }

    /// <summary>
    /// Only acts in the cup's last round. It steps past that round without recording a match and
    /// clears pending prizes, after which CopaAcabada is true.
    /// </summary>
    public void AvanzarCopaNoParticipada() {
        if (tocacopa && this.copa.rondaactual == this.copa.rondastotales-1) {
            this.copa.rondaactual++;
            this.premiospendientes = false;
        }
    }

    /// <summary>
    /// True if any match in the current matchday or round, other than the player's, has not
    /// finished. Once past the last matchday or round, the answer is false.
    /// </summary>
    public bool FaltanEquiposPorJugar() {
        if (!tocacopa) {
            if (jornadaactual < partidos.Count) {
                foreach (PartidoLiga p in partidos[jornadaactual]) {
                    if (p.estado != EEstadoPartidoLiga.Finalizado && !p.mio) {
                        return true;
                    }
                }
            }
        } else {
            if (copa.rondaactual < copa.rondastotales) {
                foreach (PartidoLiga p in copa.partidos[copa.rondaactual]) {
                    if (p.estado != EEstadoPartidoLiga.Finalizado && !p.mio) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Always ends by clearing the pending offers, even when liga is null. A different league or
    /// season replaces the stored league wholesale. The same division keeps its fixtures, while a
    /// different division also takes over the incoming fixtures and division id. In both merge
    /// cases, incoming divisions replace stored ones with the same id; one or two are expected, and
    /// ids not already stored are ignored.
    /// </summary>
    public static void ProcesarOfertas(Liga liga) {
        if (DatosJugador.Jugador.liga == null) {
            UnityEngine.Debug.LogError("¿No tengo liga y estoy aceptando una oferta?");
            return;
        }
        Liga lig = DatosJugador.Jugador.liga;
        if (liga != null) {
            if (liga.idliga != lig.idliga || liga.temporada != lig.temporada) {
                DatosJugador.Jugador.liga = liga;
                DatosJugador.Jugador.liga.PreprocesarJornadas();
                DatosJugador.Jugador.liga.CalcularPosiciones();
            } else if (liga.idmidivision == lig.idmidivision) {
                lig.idmiequipo = liga.idmiequipo;
                if (liga.divisiones.Count > 2 || liga.divisiones.Count < 1) {
                    UnityEngine.Debug.LogError("Solo debería recibir datos de hasta dos divisiones aqui, pero he recibido como " + liga.divisiones.Count);
                } else {
                    foreach (Liga.Division d in liga.divisiones) {
                        for (int i = 0; i < lig.divisiones.Count; i++) {
                            if (lig.divisiones[i].iddivision == d.iddivision) {
                                lig.divisiones[i] = d;
                            }
                        }
                    }
                }
                lig.divisionActual.flClasificacionCambiada = true;
                lig.flJornadaCambiada = true;
                // PreprocesarJornadas clears the division cache, so fixtures link to the newly
                // copied division objects.
                DatosJugador.Jugador.liga.PreprocesarJornadas();
                DatosJugador.Jugador.liga.CalcularPosiciones();
            } else {
                lig.partidos = liga.partidos;
                lig.idmiequipo = liga.idmiequipo;
                lig.idmidivision = liga.idmidivision;
                if (liga.divisiones.Count > 2 || liga.divisiones.Count < 1) {
                    UnityEngine.Debug.LogError("Solo debería recibir datos de hasta dos divisiones aqui, pero he recibido como " + liga.divisiones.Count);
                } else {
                    foreach (Liga.Division d in liga.divisiones) {
                        for (int i = 0; i < lig.divisiones.Count; i++) {
                            if (lig.divisiones[i].iddivision == d.iddivision) {
                                lig.divisiones[i] = d;
                            }
                        }
                    }
                }
                lig.divisionActual.flClasificacionCambiada = true;
                lig.flJornadaCambiada = true;
                DatosJugador.Jugador.liga.PreprocesarJornadas();
                DatosJugador.Jugador.liga.CalcularPosiciones();
            }
        }
        DatosJugador.Jugador.liga.ofertaspendientes = null;
    }
}
