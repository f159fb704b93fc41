using System.Collections.Generic;

/// <summary>
/// Contenido de un sobre abierto (o de un premio): items obtenidos e inventario resultante.
/// </summary>
public class ContenidoSobre
{
	public List<MaterialInventario> items;
	public Inventario inventario;

	/// <summary>
	/// Cierto si todos los items han cabido en el inventario.
	/// </summary>
	public bool CabeTodo()
	{
		return GetItemsNoCaben().Count == 0;
	}

	/// <summary>
	/// Items de los que alguna unidad no ha cabido (nocaben > 0).
	/// </summary>
	public List<MaterialInventario> GetItemsNoCaben()
	{
		List<MaterialInventario> nocaben = new List<MaterialInventario>();
		if (items != null)
			nocaben.AddRange(items.FindAll(obj => obj.nocaben > 0));
		return nocaben;
	}
}
