/*
 * Converts between camera positions and inventory slots by casting the underlying enum value, so
 * both enums must keep matching numbers.
 */
using UnityEngine;

public static class EPosicionesCamaraJugadorExtensions {

	public static EInventarioSlot ToSlot(this EPosicionesCamaraJugador posicion)
	{
		return (EInventarioSlot)posicion;
	}

	public static EPosicionesCamaraJugador ToPosicionCamara(this EInventarioSlot slot)
	{
		return (EPosicionesCamaraJugador)slot;
	}
}
