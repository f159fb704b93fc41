/*
 * Decides whether a lockable game section is open by comparing the player's level with a
 * per-section minimum level read from the loaded configuration.
 */
using UnityEngine;

public static class BloqueoSubsecciones {


    /// <summary>
    /// Each value maps to one field of the configuration's lock table in CheckPermitido; a new
    /// value needs its own case there, or the default case gives it level 0.
    /// </summary>
    public enum SeccionesBloqueables
    {
        fans,
        crafting,
        tienda_materiales,
        ligas,
        propiedades,
        crafting_materiales,
        torneos
    };


    /// <summary>
    /// True when the player's level reaches the section's required level; with no configuration or
    /// no lock table loaded, every section is allowed. Example: torneos requiring 10 opens at level
    /// 10 and stays locked at 9.
    /// </summary>
    public static bool CheckPermitido(SeccionesBloqueables seccion)
    {     
        if (Config.Configuracion == null || Config.Configuracion.bloqueosecciones == null)
            return true;

        int nivel_requerido = 0;

        switch(seccion)
        {
            case SeccionesBloqueables.fans:
                nivel_requerido = Config.Configuracion.bloqueosecciones.fans;
                break;
            case SeccionesBloqueables.crafting:
                nivel_requerido = Config.Configuracion.bloqueosecciones.crafting;
                break;
            case SeccionesBloqueables.tienda_materiales:
                nivel_requerido = Config.Configuracion.bloqueosecciones.tienda_materiales;
                break;
            case SeccionesBloqueables.ligas:
                nivel_requerido = Config.Configuracion.bloqueosecciones.ligas;
                break;
            case SeccionesBloqueables.propiedades:
                nivel_requerido = Config.Configuracion.bloqueosecciones.propiedades;
                break;
            case SeccionesBloqueables.crafting_materiales:
                nivel_requerido = Config.Configuracion.bloqueosecciones.crafting_materiales;
                break;
            case SeccionesBloqueables.torneos:
                nivel_requerido = Config.Configuracion.bloqueosecciones.torneos;
                break;
            default:
                nivel_requerido = 0;
                break;
        }

        return nivel_requerido <= DatosJugador.Jugador.recursos.nivel;
    }
}
