using System;

/// <summary>
/// Clase que describe una receta para fabricar un objeto
/// </summary>
public class RecetaObjeto : Receta
{
    public Int32 idcategoria;                       //!< obtiene la categoria del slot del objeto
    public int nivel;                               //!< obtiene el nivel del objeto si existiese

    /// <summary>
    /// Plain cast: idcategoria must use the EInventarioSlot numbering. An unknown id yields an
    /// unnamed enum value, not an exception.
    /// </summary>
    public EInventarioSlot slot
    {
        get { return (EInventarioSlot)idcategoria; }
    }

    public IncrementosVariables incrementos;

    /// <summary>
    /// Funcion que obtiene la info del incremento indicado
    /// </summary>
    public DatoIncrementoVariable GetIncrementoBase(int index)
    {
        // Null when the object has no variable increments, or when the index is past the last
        // present pair.
        if (incrementos == null)
        {
            return null;
        }
        return incrementos.GetIncremento(index);
    }


}
