using System;
using System.Collections.Generic;
using P31RestKit;

/// <summary>
/// Clase que implementa las recetas de crafteo
/// </summary>
public class Receta
{
    public Int32 		idReceta;               //!< Identificador de la base de datos
	public Int32 		idResultado;            //!< id del material o el objeto que hará la receta
	public string       nombreResultado;        //!< Título de la receta
	public ImagenCacheable  			imagen;   //!< Icono descargable del item del rastro o receta
    public List<MaterialInventario>     componentes;    //!< Lista de materiales para fabricar el producto
    public bool especial;                       //!< Indica si esta receta es única (especial) o se puede fabricar más de una vez (normal)
	public Nullable<int> tiempocaducidad;		//!< Pasado este tiempo desde que se crea el item en el inventario se borrará
    public bool enPropiedad;                    //!< Indica si la receta ya ha expirado la propiedad

    public float vo;                            //!< Valor en escudos (calculado)
    public bool unico;                          //!< Flag ->Unico
    public System.Nullable<int> tiempofabricacion;   //!< tiempo en segundos de fabricacion
    public TimeSpan tsTiempoFabricacion;        //!< Tiempo en segundos

    public int costefabricacion;                //!< Coste total en escudos de la receta (suma total del valor del mercado de los componentes)
    public int costeDesbloquear;                //!< Coste en escudos de desbloquear despues de haberla fabricado y haber caducado
    public int costeAcelerar;                   //!< Coste en escudos de acelerar la fabricacion de la receta
    public int costeComprarComponentesYFabricar;        //!< Coste en escudos de comprar los componentes que se necesitan, más un % y acelerar la fabricación

    /// <summary>
    /// True only for a special recipe whose ownership has expired; an owned special recipe reports
    /// false.
    /// </summary>
    public bool isEspecial
    {
        get
        {
            return this.especial && !this.enPropiedad;
        }
    }

    /// <summary>
    /// Comprueba si disponemos de todos los materiales suficientes para fabricar la receta
    /// </summary>
    /// <returns>true si tenemos los materiales suficientes, false en caso contrario.</returns>
    public bool MaterialesSuficientes()
    {
        bool suficientes = true;
        // With no componentes the loop never runs and the method returns true.
        foreach (MaterialInventario miaux in componentes)
        {
            if (miaux.cantidad > miaux.disponibles)
            {
                suficientes = false;
                break;
            }
        }
        return suficientes;
    }

    /// <summary>
    /// Obtiene coste en escudos de comprar los materiales que nos faltan (20% de la suma total del valor del mercado de los materiales que nos faltan)
    /// </summary>
    /// <returns> Coste en escudos para comprar todo lo que falta por fabricar esta receta. </returns>
    public int EscudosNecesariosParaComprarSegunDisponibles()
    {
        // The cost is 20% of the market value of the missing units, rounded up. Example: 3 missing
        // at vo 10 plus 1 missing at vo 7.5 gives 37.5, times 0.2 is 7.5, which rounds up to 8.
        const float margen = 0.2f;
        float total = 0;
        foreach(MaterialInventario m in this.componentes)
        {
            int mnecesarios = m.cantidad - m.disponibles;
            // A surplus is clamped to zero so extra stock never lowers the cost of other
            // components.
            if (mnecesarios < 0)
                mnecesarios = 0;
            total += m.vo * mnecesarios;
        }
        return UnityEngine.Mathf.CeilToInt(total * margen);
    }

    /// <summary>
    /// Obtiene coste en escudos de finalizar ya la fabricacion de la receta.
    /// </summary>
    /// <returns> Coste en escudos de finalizar ya la fabricación de la receta. </returns>
    public int EscudosNecesariosParaTermnarFabricacionYa()
    {
        return costeAcelerar;
    }

    /// <summary>
    /// Obtiene el componente i-esimo de la receta
    /// </summary>
    public MaterialInventario GetComponente(int i)
    {
        // An index past the end gives null. A negative index reaches the list indexer and throws.
        if (i < this.componentes.Count)
            return this.componentes[i];
        return null;
    }

    /// <summary>
    /// Consume los componentes de la receta indicada como fabricada.
    /// </summary>
    /// <param name="fabricada"> Receta fabricada de la que se consumirán sus componentes en esta receta actual. </param>
    public void ConsumirMateriales(Receta fabricada, bool materialFabricado)
    {
        //Iteramos por cada componente de la receta original y comparamos con la receta que acabamos de fabricar
        foreach (MaterialInventario r in this.componentes)
        {
            foreach (MaterialInventario rMat in fabricada.componentes)
            {
                // Components match by iditem. If the fabricated recipe lists the same item more
                // than once, each entry is subtracted.
                if (rMat.iditem == r.iditem) //Si  coinciden tiene materiales en común y hay que restar los disponibles de los materiales que hemos usado.
                {
                    r.disponibles -= rMat.cantidad;
                    // disponibles never goes below zero.
                    r.disponibles = (r.disponibles >= 0) ? r.disponibles : 0;
                }
            }

            // This runs after the subtraction, so the unit just made is added on top of the
            // reduced count and is not wiped out by it.
            if (materialFabricado && fabricada.idResultado == r.iditem)
            {
                r.disponibles++;
            }
        }
    }
}
