using System.Collections.Generic;

/// <summary>
/// Clase que describe un conjunto de recetas
/// </summary>
public class IndiceCrafting
{
    /// <summary>
    /// Both lists start empty in the constructor, so loops over them never meet null unless a
    /// caller replaces them.
    /// </summary>
    public List<RecetaMaterial> recetasMateriales;      //!< Lista de Recetas que crean materiales
    public List<RecetaObjeto> recetasObjetos;           //!< Lista de Recetas que crean objetos finales 

	public IndiceCrafting()
	{
        recetasMateriales = new List<RecetaMaterial>();
        recetasObjetos = new List<RecetaObjeto>();
	}

    /// <summary>
    /// Metodo que consume los componentes de una receta ya fabricada en todas las que componen el indice
    /// </summary>
    /// <param name="recetaFabricada"> Receta fabricada y de la que se consumirán sus componentes </param>
    /// <param name="materialFabricado"> Indica si el material que se ha fabricado es un componente de la receta original.</param>
    public void ConsumirMateriales(Receta recetaFabricada, bool materialFabricado)
    {
        //Para cada uno de los materiales que conforman el indice de recetas
        foreach (Receta rec in this.recetasMateriales)
        {
            // Every recipe in both lists is updated, so the disponibles shown for any recipe
            // reflect the materials just used.
            rec.ConsumirMateriales(recetaFabricada, materialFabricado);
        }
        //Para cada uno de los objetos que conforman el indice de recetas
        foreach (Receta rec in this.recetasObjetos)
        {
            rec.ConsumirMateriales(recetaFabricada, materialFabricado);
        }
    }

    public bool HayRecetasEnFabricacion()
    {
        // Only recetasObjetos are checked. Any recipe with a tiempofabricacion value counts as
        // being made.
        foreach (Receta r in recetasObjetos)
        {
            if (r.tiempofabricacion != null)
                return true;
        }
        return false;
    }
}
