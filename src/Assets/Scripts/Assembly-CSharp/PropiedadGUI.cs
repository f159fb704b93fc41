/*
 * One list cell in the property shop, whose widgets are grouped in WidgetsPropiedad and filled by
 * Asignar from a Propiedad and the player's progress.
 */
using System;
using UnityEngine;

[Serializable]
public class WidgetsPropiedad
{
	public UIRemoteTexture spIcono;

	public UISprite spFondo;

	public UILabel lbNombre;

	public UILabel lbDescripcion;

	public GameObject Moral;

	public UILabel lbMoral;

	public GameObject Tickets;

	public UILabel lbTickets;

	public GameObject spCandado;

	public GameObject ContenedorModificadores;

	public GameObject SelloComprado;
}

public class PropiedadGUI : MonoBehaviour
{
	public WidgetsPropiedad widgets;

	public Propiedad propiedad;

	/// <summary>
	/// First resets the cell to the purchasable look, then overrides it. The equipped skin gets its
	/// own background and hides its bonuses. Any other property that is not next to buy shows the
	/// bought seal if owned (past or current), or the lock otherwise. A null property leaves the
	/// cell unchanged.
	/// </summary>
	public void Asignar(Propiedad prop)
	{
		if (prop == null)
		{
			return;
		}
		propiedad = prop;
		widgets.lbNombre.text = propiedad.nombre;
		widgets.lbDescripcion.text = propiedad.descripcion;
		NGUITools.SetActive(widgets.spCandado, false);
		NGUITools.SetActive(widgets.SelloComprado, false);
		NGUITools.SetActive(widgets.ContenedorModificadores, true);
		widgets.spFondo.spriteName = "celda-compra";
		if (propiedad.moral != 0)
		{
			widgets.lbMoral.text = "+" + propiedad.moral;
		}
		else
		{
			NGUITools.SetActive(widgets.Moral, false);
		}
		if (propiedad.energia != 0)
		{
			widgets.lbTickets.text = "+" + propiedad.energia;
		}
		else
		{
			NGUITools.SetActive(widgets.Tickets, false);
		}
		if (propiedad.imagen != null)
		{
			widgets.spIcono.LoadTexture(Config.CDN, propiedad.imagen);
		}
		bool esSkinActual = DatosJugador.Jugador.propiedades.IsActualSkin(propiedad);
		bool esSiguiente = DatosJugador.Jugador.propiedades.IsNext(propiedad);
		bool esPasada = DatosJugador.Jugador.propiedades.IsPasada(propiedad);
		bool esActual = DatosJugador.Jugador.propiedades.IsActual(propiedad);
		if (esSkinActual)
		{
			widgets.spFondo.spriteName = "celda-compra-propia";
			NGUITools.SetActive(widgets.ContenedorModificadores, false);
		}
		else if (!esSiguiente)
		{
			if (esPasada || (esActual && !esSkinActual))
			{
				NGUITools.SetActive(widgets.SelloComprado, true);
				NGUITools.SetActive(widgets.ContenedorModificadores, false);
			}
			else
			{
				NGUITools.SetActive(widgets.spCandado, true);
			}
		}
	}
}
