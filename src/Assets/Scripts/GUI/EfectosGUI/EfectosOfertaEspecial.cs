/*
 * Shows the current special store offer with a live countdown and opens the matching store on
 * click. Reset restarts Refresh, which waits until player resources exist. It then, once per
 * second, picks the icon from tipoofertatienda and shows the time left until ofertaespecial, read
 * as Unix seconds. An unknown offer type or a time already past deactivates the object and ends
 * the loop.
 */
using UnityEngine;
using System.Collections;
using System;

public class EfectosOfertaEspecial : MonoBehaviour {

	public Texture2D TexturaEscudos;
	public Texture2D TexturaDineros;

	public UITexture Icono;
	public UILabel LabelTiempo;

	private int _tipoOferta = 0;

	// Use this for initialization
	void Start () {
		this.Reset();
	}

	public void Reset()
	{
		// Stopping first keeps a second Reset from running two loops; the string form lets
		// StopCoroutine find the one started by name.
		this.StopCoroutine("Refresh");
		this.StartCoroutine("Refresh");
	}

	void OnClick()
	{
		// Offer types other than the two cases ignore the click.
		switch((ETiposOfertaTienda)_tipoOferta)
		{
			case ETiposOfertaTienda.Escudos:
				ColaMensajes.EncolarMensajeTiendaEscudos();
				break;
			case ETiposOfertaTienda.Monedas:
				ColaMensajes.EncolarMensajeTiendaDinero();
				break;
		}
	}

	IEnumerator Refresh()
	{
		while(!DatosJugador.ExisteInstancia) yield return new WaitForEndOfFrame();
		while(DatosJugador.Jugador == null) yield return new WaitForEndOfFrame();
		while(DatosJugador.Jugador.recursos == null) yield return new WaitForEndOfFrame();

		while(true)
		{
			// Pongo el icono que toca
			_tipoOferta = DatosJugador.Jugador.recursos.tipoofertatienda;
			switch((ETiposOfertaTienda)_tipoOferta)
			{
				case ETiposOfertaTienda.Escudos:
					this.Icono.mainTexture = TexturaEscudos;
					break;
				case ETiposOfertaTienda.Monedas:
					this.Icono.mainTexture = TexturaDineros;
					break;
				default:
					NGUITools.SetActive(this.gameObject, false);
					yield break;
			}

			// Establezco el cálculo de tiempo
			System.DateTime tiempo_final_unix =
				new System.DateTime(1970, 1, 1, 0, 0, 0);
				// Seconds since 1970-01-01 are added to build the end time, which is compared
				// against UtcNow.
				tiempo_final_unix += new System.TimeSpan(0,0,(int)DatosJugador.Jugador.recursos.ofertaespecial);
			System.DateTime tiempo_ahora = System.DateTime.UtcNow;
			System.TimeSpan intervalo = tiempo_final_unix - tiempo_ahora;
			// Muestro el tiempo que toca
			if (intervalo.TotalSeconds > 0)
			{
				// Days are folded into hours, so 1 day 2 h 5 m 9 s shows 26:05:09.
				LabelTiempo.text = string.Format("{0:D2}:{1:D2}:{2:D2}", intervalo.Hours + intervalo.Days*24, intervalo.Minutes, intervalo.Seconds);
			}
			else
			{
				NGUITools.SetActive(this.gameObject, false);
				yield break;
			}

			yield return new WaitForSeconds(1f);
		}
	}
}
