using UnityEngine;
using System.Collections.Generic;
using System;

public class Carrera 
{
    public List<DatosPaisCarrera> paises;
    public bool primeracceso;
    
    public DatosPaisCarrera _ultimoPaisZoom;

    public ResolucionTrabajo ultimaResolucion;

    public Carrera()
    {
        paises = new List<DatosPaisCarrera>();
    }

    /// <summary>
    /// Actualiza la información en la carrera de los datos de una ciudad determinados.
    /// El método recibe por argumento los datos nuevos (presumiblemente traídos del servidor).
    /// </summary>
    /// <param name="nuevosDatos"></param>
    public void ActualizarCiudad(DatosCiudadCarrera nuevosDatos)
    {
        // Every country receives the new data.
        foreach (DatosPaisCarrera p in paises)
        {
            p.ActualizarCiudad(nuevosDatos);
        }
    }

    public void ActualizarTrabajo(TrabajoCarrera nuevosDatos)
    {
        foreach (DatosPaisCarrera p in paises)
        {
            p.ActualizarTrabajo(nuevosDatos);
        }
    }

    public void ActualizarTrabajos(DatosCiudadCarrera datos)
    {
        foreach (DatosPaisCarrera p in paises)
        {
            p.ActualizarTrabajos(datos);
        }
    }

    /// <summary>
    /// Sets each country's back-reference and index in list order. idciudad is passed by ref so
    /// city numbering continues across countries instead of restarting at 0. Call after the country
    /// list changes.
    /// </summary>
    public void RevincularPaises()
    {
        int idciudad = 0;
        int idpais = 0;
        foreach (DatosPaisCarrera p in paises)
        {
            p.carrera = this;
            p.indice = idpais++;
            p.RevincularCiudades(ref idciudad);
        }
    }

    /// <summary>
    /// Busca el siguiente pais al que recibe por argumento y lo devuelve
    /// </summary>
    /// <param name="pais"></param>
    /// <returns></returns>
    public DatosPaisCarrera GetSiguientePais(DatosPaisCarrera pais)
    {
        int index = paises.IndexOf(pais);
        // The last country has no successor and yields null.
        if (index == paises.Count - 1)
            return null;
        return paises[index + 1];
    }

    /// <summary>
    /// Busca el anterior pais al que recibe por argumento y lo devuelve
    /// </summary>
    /// <param name="pais"></param>
    /// <returns></returns>
    public DatosPaisCarrera GetAnteriorPais(DatosPaisCarrera pais)
    {
        int index = paises.IndexOf(pais);
        if (index == 0)
            return null;
        return paises[index - 1];
    }

    /// <summary>
    /// The current city is the first city, in country order, that is not IsCompletaSinBoss. Under
    /// the A/B test, the search also stops at a country's last city when that country has not paid
    /// for the next one, still has an incomplete city, and its next country is missing or not
    /// started.
    /// </summary>
    public DatosCiudadCarrera GetCiudadActual()
    {
        DatosCiudadCarrera encontrada = null;

        foreach (DatosPaisCarrera p in paises)
        {
			// Countries without a city list are skipped here but still go through the A/B check
			// below.
			if(p.ciudades!=null)
            foreach (DatosCiudadCarrera c in p.ciudades)
            {
                if (!c.IsCompletaSinBoss())
                {
                    encontrada = c;
                    break;
                }
            }
            if (encontrada != null)
                break;

            if (Config.CheckTestAB(Config.ETestsAB.TestAB_CarreraBloqueada_1_4_0))
            {
                DatosPaisCarrera siguiente = p.carrera.GetSiguientePais(p);
                if (!p.pagadosiguiente
                    && p.ciudades != null
                    && p.ciudades.Find(obj => !obj.IsCompletada()) != null
                    && (siguiente == null || !siguiente.IsEmpezado()))
                {
                    encontrada = p.ciudades[p.ciudades.Count - 1];
                    break;
                }
            }
        }

        if (encontrada == null)
        {
            // Fallback when every city is done: the last city of the last country that has cities.
            // If no country has cities, ultimo is null and the next line throws.
            DatosPaisCarrera ultimo = paises.FindLast(obj => obj.ciudades != null && obj.ciudades.Count > 0);
            encontrada = ultimo.ciudades[ultimo.ciudades.Count - 1];
        }

        return encontrada;
    }





    /// <summary>
    /// Merges by idpais. An existing country only takes lists it lacks (null or empty), so its
    /// non-empty lists are never replaced. Countries not yet known are appended in the order
    /// received.
    /// </summary>
    public void AmpliarDatos(Carrera nuevosDatos)
    {
        if (nuevosDatos.paises == null)
            return;

        //Busco el mismo pais en mi modelo
        foreach (DatosPaisCarrera p in nuevosDatos.paises)
        {
            DatosPaisCarrera actual = paises.Find(obj => (obj.idpais == p.idpais));
            if (actual != null)
            {
                if (actual.ciudades == null || actual.ciudades.Count == 0)
                    actual.ciudades = p.ciudades;

                if (actual.caminociudad == null || actual.caminociudad.Count == 0)
                    actual.caminociudad = p.caminociudad;

                if (actual.caminopais == null || actual.caminopais.Count == 0)
                    actual.caminopais = p.caminopais;
            }
            else
            {
                paises.Add(p);
            }
        }
        //Vuelvo a aplicar las relaciones ya que ha puesto todos los objetos a 'null'
        RevincularPaises();
    }
}
