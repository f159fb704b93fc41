/*
 * Keeps a minimum and maximum improvement bound for each of six attributes of a crafted item. It
 * hands them out by index, skipping any attribute whose bounds are both zero.
 * DatoIncrementoVariable carries one attribute name with its range, and GetIncremento builds a new
 * list of these on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Información acerca del incremento variable de un item del crafting
/// </summary>
public class DatoIncrementoVariable
{
    public string Atributo;
    public int MejoraMin;
    public int MejoraMax;
}

public class IncrementosVariables
{
    public int ataquemin;
    public int ataquemax;
    public int defensamin;
    public int defensamax;
    public int tecnicamin;
    public int tecnicamax;
    public int velocidadmin;
    public int velocidadmax;
    public int moralmin;
    public int moralmax;
    public int energiamin;
    public int energiamax;

    /// <summary>
    /// The index counts only the attributes that are present, in the fixed order ataque, defensa,
    /// moral, tecnica, velocidad, energia, which is not the order the fields are declared in.
    /// Example: with only defensa 1..3 and energia 0..2 set, index 0 gives defensa, index 1 gives
    /// energia, and index 2 or higher gives null. A negative index reaches the List indexer and
    /// throws.
    /// </summary>
    public DatoIncrementoVariable GetIncremento(int index)
    {
        DatoIncrementoVariable ret = null;
        //Ataque
        List<DatoIncrementoVariable> incrementos = new List<DatoIncrementoVariable>();
        // A pair such as min 0 and max 5 still counts; an attribute is skipped only when both
        // bounds are zero.
        if (this.ataquemin != 0 || this.ataquemax != 0)
        {
            incrementos.Add(new DatoIncrementoVariable { Atributo = "ataque", MejoraMin = this.ataquemin, MejoraMax = this.ataquemax });
        }
        //Defensa
        if (this.defensamin != 0 || this.defensamax != 0)
        {
            incrementos.Add(new DatoIncrementoVariable { Atributo = "defensa", MejoraMin = this.defensamin, MejoraMax = this.defensamax });
        }
        //Moral
        if (this.moralmin != 0 || this.moralmax != 0)
        {
            incrementos.Add(new DatoIncrementoVariable { Atributo = "moral", MejoraMin = this.moralmin, MejoraMax = this.moralmax });
        }
        //Tecnica
        if (this.tecnicamin != 0 || this.tecnicamax != 0)
        {
            incrementos.Add(new DatoIncrementoVariable { Atributo = "tecnica", MejoraMin = this.tecnicamin, MejoraMax = this.tecnicamax });
        }
        //Velocidad
        if (this.velocidadmin != 0 || this.velocidadmax != 0)
        {
            incrementos.Add(new DatoIncrementoVariable { Atributo = "velocidad", MejoraMin = this.velocidadmin, MejoraMax = this.velocidadmax });
        }
        //Energia
        if (this.energiamin != 0 || this.energiamax != 0)
        {
            incrementos.Add(new DatoIncrementoVariable { Atributo = "energia", MejoraMin = this.energiamin, MejoraMax = this.energiamax });
        }

        if (index < incrementos.Count)
        {
            ret = incrementos[index];
        }
        return ret;
    }
}
