/*
 * Checks game data rules directly on objects deserialized with JsonFx from inline JSON shaped like
 * the server's, with no Partida running: inventory slots, career job progress, pack contents, item
 * durability and the league table. Dispose calls Estaticos.Restaurar and Engine.Reset, so the
 * league stored in DatosJugador.Jugador does not carry over to other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// Reglas de los datos del juego, con los datos leídos del JSON como llegan del servidor.
	public class ReglasTests : IDisposable
	{
		public void Dispose()
		{
			Estaticos.Restaurar();
			Engine.Reset();
		}

		[Fact]
		public void ElInventarioCuentaHuecosYBorraSoloElItemDeEsaPosicion()
		{
			Inventario inv = JsonReader.Deserialize<Inventario>("""
				{ "total": 5, "escudosaumento": 10, "items": [ { "id": 0, "iditem": 3 }, { "id": 1, "iditem": 3 }, { "id": 2, "iditem": 4 } ] }
				""");
			// Free slots: total 5 minus 3 items = 2.
			Assert.Equal(2, inv.total - inv.items.Count);

			// Two items share iditem 3, and only the one whose position id is 1 is removed.
			inv.Borrar(new MaterialInventario { id = 1, iditem = 3 });
			Assert.Equal(new[] { 0, 2 }, inv.items.Select(i => i.id));
		}

		[Fact]
		public void UnTrabajoProgresaYElUltimoAntesDelBossEsElPenultimo()
		{
			DatosCiudadCarrera ciudad = JsonReader.Deserialize<DatosCiudadCarrera>("""
				{ "idciudad": 1, "trabajos": [ { "idtrabajo": 1, "intentosnecesarios": 2, "intentosrealizados": 1 },
				  { "idtrabajo": 2, "intentosnecesarios": 1 }, { "idtrabajo": 3, "intentosnecesarios": 1, "energia": 20 } ] }
				""");
			ciudad.RevincularTrabajos();
			List<TrabajoCarrera> t = ciudad.trabajos;
			// Attempts needed add up to 2 + 1 + 1 = 4, with 1 done, which gives 25%; after the
			// next Progresar it is 2 of 4, or 50%.
			Assert.Equal(25, ciudad.GetPorcentaje());
			Assert.False(t[0].Acabado());

			t[0].Progresar();
			Assert.True(t[0].Acabado());
			Assert.Equal(50, ciudad.GetPorcentaje());
			// The last job in the list is the boss, so the second job is the last one before it.
			Assert.Equal(new[] { false, true, false }, t.Select(x => x.UltimoTrabajoCiudadNoBoss()));

			t[1].Progresar();
			Assert.True(ciudad.IsCompletaSinBoss());
			Assert.False(ciudad.IsCompletada());
			// 20 matches the energia of the only unfinished job, the boss.
			Assert.Equal(20, ciudad.GetCosteEscudosRestantes());
		}

		[Fact]
		public void DeUnSobreNoCabenLosItemsConUnidadesSobrantes()
		{
			ContenidoSobre sobre = JsonReader.Deserialize<ContenidoSobre>("""
				{ "items": [ { "iditem": 1, "cantidad": 2 }, { "iditem": 2, "cantidad": 3, "nocaben": 1 } ], "inventario": { "total": 3 } }
				""");
			// The second item has one unit that does not fit, so not everything fits, and only
			// that item is listed; an empty pack fits everything.
			Assert.False(sobre.CabeTodo());
			Assert.Equal(new[] { 2 }, sobre.GetItemsNoCaben().Select(m => m.iditem));
			Assert.True(new ContenidoSobre().CabeTodo());
		}

		[Fact]
		public void UnItemSeDeterioraHastaRompersePorSuDuracion()
		{
			Item item = JsonReader.Deserialize<Item>("""
				{ "duracionactual": 6, "duracionmaxima": 10, "incrementos": { "ataque": 4 } }
				""");
			Assert.Equal(EEstadoDuracion.Perfecto, item.GetEstadoDuracion());
			item.Deteriorar();
			Assert.Equal(EEstadoDuracion.Deteriorado, item.GetEstadoDuracion());
			// In the deteriorated state the attack bonus of 4 is given as 2.
			Assert.Equal(2, item.GetIncrementoSegunDuracionActual().ataque);
			for (int i = 0; i < 6; i++) item.Deteriorar();
			// After seven Deteriorar calls in all, durability is 0 and the item is broken; Reparar
			// brings it back to perfect.
			Assert.Equal((EEstadoDuracion.Roto, 0f), (item.GetEstadoDuracion(), item.duracionactual));
			item.Reparar();
			Assert.Equal(EEstadoDuracion.Perfecto, item.GetEstadoDuracion());
		}

		// Liga de 4 equipos (el mío es el 1) y dos jornadas; los otros resultados llegan con el avance de jornada.
		[Fact]
		public void LaLigaSumaLosPartidosYOrdenaLaClasificacion()
		{
			Liga liga = JsonReader.Deserialize<Liga>("""
				{ "idliga": 1, "idmidivision": 10, "idmiequipo": 1,
				  "divisiones": [ { "iddivision": 10, "equipos": [ { "id": 1 }, { "id": 2 }, { "id": 3 }, { "id": 4 } ],
				    "premios": [ { "posmin": 1, "posmax": 1, "ascensodescenso": "ascenso1" }, { "posmin": 2, "posmax": 4 } ] } ],
				  "partidos": [ [ { "id1": 3, "id2": 4 }, { "id1": 1, "id2": 2 } ], [ { "id1": 3, "id2": 1 }, { "id1": 2, "id2": 4 } ] ] }
				""");
			// Stored on the player's global data; Dispose puts it back.
			DatosJugador.Jugador.liga = liga;
			liga.PreprocesarJornadas();
			liga.CalcularPosiciones();

			liga.AvanzarJornada(2, 1, JsonReader.Deserialize<Liga.DatosAvanceJornada>("""{ "resultados": { "10": [ { "id1": 3, "id2": 4, "r1": 3, "r2": 0 } ] } }"""));
			// Team 3 won 3-0 and leads on goal difference, ahead of team 1, which also has 3
			// points.
			Assert.Equal(new[] { 3, 1, 2, 4 }, liga.divisionActual.equipos.Select(e => e.id));
			Assert.Equal((3, 2, 1, 2), (liga.GetMio().p, liga.GetMio().posicion, liga.GetMio().golaverage, liga.GetMio().ga));
			Assert.False(liga.LigaAcabada);

			// de visitante: 3-1 a favor
			liga.AvanzarJornada(3, 1, JsonReader.Deserialize<Liga.DatosAvanceJornada>("""{ "resultados": { "10": [ { "id1": 2, "id2": 4, "r1": 1, "r2": 1 } ] } }"""));
			Assert.Equal(new[] { 1, 3, 2, 4 }, liga.divisionActual.equipos.Select(e => e.id));
			// Points 6, 3, 1, 1: team 1 won twice, team 3 once, and 2 and 4 drew 1-1; after two
			// rounds the league ends with first place, which carries ascenso1.
			Assert.Equal(new[] { 6, 3, 1, 1 }, liga.divisionActual.equipos.Select(e => e.p));
			Assert.True(liga.LigaAcabada && liga.premiospendientes);
			Assert.True(liga.PremioGanado.Ascenso1);
		}
	}
}
