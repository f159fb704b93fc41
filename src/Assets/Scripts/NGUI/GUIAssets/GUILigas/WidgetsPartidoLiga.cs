/*
 * One row for a league match. Asignar fills in names and shields, highlights matches involving the
 * player, and dims the loser of a past match. ActualizarComponentes draws the state and the score.
 * JugarPartido animates a match between two rivals, adding goals one at a time at equal intervals
 * until the running score matches r1 and r2, and then finalises it. WidgetsEquipoPartidoLiga
 * groups each side's widgets, which are set in the inspector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetsPartidoLiga : MonoBehaviour
{
	public WidgetsEquipoPartidoLiga EquipoIzquierdo;
	public WidgetsEquipoPartidoLiga EquipoDerecho;
	public UILabel lbEstadoPartido;
	public UISprite spFondoEstadoPartido;
	public UISprite spFondo;
	public Color cTextoPartidoMio;
	
	private PartidoLiga partidoActual;

	/// <summary>
	/// These are the running goals shown during the animation. Each starts at 0 for each row.
	/// </summary>
	int resultadoAnfitrionEnCurso = 0;
	int resultadoVisitanteEnCurso = 0;

	public void Asignar(PartidoLiga partido, bool pasado = false)
	{
		// The host and visitor links must already be resolved. If not, nothing is drawn and
		// partidoActual stays unset.
		if (partido.equipoAnfitrion == null || partido.equipoVisitante == null)
		{
			Debug.Log("No he precargado los enlaces entre partido y liga");
			return;
		}

		partidoActual = partido;

		EquipoIzquierdo.lbNombre.text = (partido.equipoAnfitrion.mio)? Config.Cuenta.equipoactual.nombreequipo : partido.equipoAnfitrion.rival.nombreequipo;
		if (partido.equipoAnfitrion.mio)
			EquipoIzquierdo.ecEscudo.ConfigurarMiEscudo();
		else if (partido.equipoAnfitrion.rival.imagenescudo!=null)
			EquipoIzquierdo.ecEscudo.Configurar(partido.equipoAnfitrion.rival.imagenescudo);
		else if (partido.equipoAnfitrion.rival.jsonescudo!=null)
			EquipoIzquierdo.ecEscudo.Configurar(partido.equipoAnfitrion.rival.jsonescudo);

		EquipoDerecho.lbNombre.text = (partido.equipoVisitante.mio)? Config.Cuenta.equipoactual.nombreequipo : partido.equipoVisitante.rival.nombreequipo;
		if (partido.equipoVisitante.mio)
			EquipoDerecho.ecEscudo.ConfigurarMiEscudo();
		else if (partido.equipoVisitante.rival.imagenescudo!=null)
			EquipoDerecho.ecEscudo.Configurar(partido.equipoVisitante.rival.imagenescudo);
		else if (partido.equipoVisitante.rival.jsonescudo!=null)
			EquipoDerecho.ecEscudo.Configurar(partido.equipoVisitante.rival.jsonescudo);

		if (partido.equipoAnfitrion.mio || partido.equipoVisitante.mio)
		{
			spFondo.spriteName = "barra-partido-mio";
			EquipoIzquierdo.lbNombre.color = cTextoPartidoMio;
			EquipoDerecho.lbNombre.color = cTextoPartidoMio;
		}

		// The highlight sprite is destroyed on each side that is not the player's.
		if (!partido.equipoAnfitrion.mio)
			Destroy(EquipoIzquierdo.spResalteMio);
		if (!partido.equipoVisitante.mio)
			Destroy(EquipoDerecho.spResalteMio);

		// A past match dims the loser to half alpha. A draw dims neither side.
		if (pasado && partido.r1 > partido.r2)
		{
			EquipoDerecho.lbNombre.alpha = 0.5f;
			EquipoDerecho.ecEscudo.SetAlpha(0.5f);
		}
		else if (pasado && partido.r2 > partido.r1)
		{
			EquipoIzquierdo.lbNombre.alpha = 0.5f;
			EquipoIzquierdo.ecEscudo.SetAlpha(0.5f);
		}

		ActualizarComponentes();
	}

	void ActualizarComponentes()
	{
		// The state label key is "liga_partido_" followed by the estado name.
		lbEstadoPartido.text = I18N.GetString("liga_partido_" + partidoActual.estado.ToString()).ToUpper();
		// Shows "-" before kickoff, the running goals during EnJuego, and r1 otherwise.
		EquipoIzquierdo.lbResultado.text = (partidoActual.estado == EEstadoPartidoLiga.SinComenzar)? "-" : ((partidoActual.estado == EEstadoPartidoLiga.EnJuego)? resultadoAnfitrionEnCurso : partidoActual.r1).ToString();
		EquipoDerecho.lbResultado.text = (partidoActual.estado == EEstadoPartidoLiga.SinComenzar)? "-" : ((partidoActual.estado == EEstadoPartidoLiga.EnJuego)? resultadoVisitanteEnCurso : partidoActual.r2).ToString();

		if (partidoActual.estado == EEstadoPartidoLiga.EnJuego)
			spFondoEstadoPartido.spriteName = "estado-partido-en-juego";
		if (partidoActual.estado == EEstadoPartidoLiga.Finalizado)
			spFondoEstadoPartido.spriteName = "estado-partido-terminado";
	}

	public IEnumerator JugarPartido()
	{
		// Only unfinished matches between two rivals are animated. The player's match and matches
		// already played are skipped.
		if (partidoActual!=null && !partidoActual.equipoAnfitrion.mio && !partidoActual.equipoVisitante.mio && partidoActual.estado!=EEstadoPartidoLiga.Finalizado)
		{
			partidoActual.estado = EEstadoPartidoLiga.EnJuego;

			ActualizarComponentes();

			// Cup matches run at a quarter of the configured simulation time.
			float duracionTotalPartido = (DatosJugador.Jugador.liga.tocacopa)? Config.Configuracion.ligastiemposimulacionpartido / 4.00f : Config.Configuracion.ligastiemposimulacionpartido;
			int golesRestantes = partidoActual.r1 + partidoActual.r2 - (resultadoAnfitrionEnCurso + resultadoVisitanteEnCurso);
			// With 8 seconds and a final score of 2-1, three goals remain, so one goal appears
			// about every 2.67 seconds.
			float duracionGol = (golesRestantes > 0)? duracionTotalPartido / golesRestantes : duracionTotalPartido;

			do
			{
				yield return new WaitForSeconds(duracionGol);

				// While both sides still owe goals, a coin flip picks the scorer. Random.Range(0,
				// 2) returns 0 or 1. After that, the side still behind gets the remaining goals.
				if (resultadoAnfitrionEnCurso < partidoActual.r1 && resultadoVisitanteEnCurso < partidoActual.r2)
				{
					if (UnityEngine.Random.Range(0, 2) < 1)
						resultadoAnfitrionEnCurso += 1;
					else
						resultadoVisitanteEnCurso += 1;
				}
				else if (resultadoAnfitrionEnCurso < partidoActual.r1)
					resultadoAnfitrionEnCurso += 1;
				else
					resultadoVisitanteEnCurso += 1;
				
				ActualizarComponentes();
			}
			while (resultadoAnfitrionEnCurso < partidoActual.r1 || resultadoVisitanteEnCurso < partidoActual.r2);

			partidoActual.Finalizar();

			ActualizarComponentes();
		}
	}
}

/// <summary>
/// Serializable, so each side's widgets can be assigned in the inspector.
/// </summary>
[Serializable]
public class WidgetsEquipoPartidoLiga
{
	public UILabel lbNombre;
	public UILabel lbResultado;

	public UIEscudoConfigurable ecEscudo;
	public UISprite spResalteMio;
}
