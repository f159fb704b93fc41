/*
 * Abstract base for inventory screens that item cells call back when a material is deleted or
 * incorporated.
 */
using UnityEngine;

public abstract class GUIInventarioInterface : GUIEstadoBase
{
	public abstract void OnBorrar(MaterialInventario item);
	public abstract void OnIncorporar(MaterialInventario item);

}
