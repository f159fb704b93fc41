using System;
using System.Collections.Generic;

/// <summary>
/// Clase que describe el resultado de una operacion de crafting desde el servidor
/// </summary>

public class ResultadoCrafting
{
	/// <summary>
	/// The recipe index, inventory and updated missions arrive together in one server result.
	/// </summary>
	public IndiceCrafting recetario;
	public Inventario inventario;
	public Int32 nocaben;
	public List<Mision> misionesactualizadas;
}
