/*
 * Drives the Crafting scene end to end through Partida command scripts. Each test logs in, reaches
 * the crafting screen through the shared script constants, sends UI events, and then checks the
 * text dump from Ver and the requests read with Peticion. Objetos and Materiales both extend
 * ACrafting, so every test replays the whole login path. Some tests replace one server response by
 * rewriting a fixture JSON file before the game starts. Several read the shield count from
 * DatosJugador to check what an action charged.
 */
using System;
using System.IO;
using Xunit;

namespace Pruebas
{
	// La escena Crafting (escenas/Crafting.json) desde el arranque: Login, Home y la barra de menú.
	// Recetas del servidor sustituto: objetos 000 Camiseta dorada (hay materiales), 001 Botas de cuero (faltan),
	// 002 Balón de leyenda (especial), 003 Amuleto (fabricándose, 90 s), 004 Medias rápidas (acabadas);
	// materiales 000 Hilo de oro (hay), 001 Cuero fino (faltan).
	public class CraftingTests
	{
		/// <summary>
		/// Script prefix shared by every test: the login path from Partida.Entrar, then the menu
		/// bar's crafting button, with frame waits so each screen can load before the next event is
		/// sent.
		/// </summary>
		const string ACrafting = Partida.Entrar + "frames 20\nenviar BarraMenu/btnCrafting OnClick\nframes 20\n";
		const string Objetos = ACrafting + "enviar StateManager/GUICraft OnObjetos\nframes 10\n";
		const string Materiales = ACrafting + "enviar StateManager/GUICraft OnMateriales\nframes 10\n";
		/// <summary>
		/// Path prefixes for the rows of the object and material lists. A row is addressed by its
		/// three-digit index, which is not the recipe id sent to the server: row 000 sends idreceta
		/// 11.
		/// </summary>
		const string O = "StateManager/GUIObjetos/PanelGUI/ListadoRecetas/";
		const string M = "StateManager/GUIMateriales/PanelGUI/ListadoRecetas/";
		const string Mensaje = "Root_FullScreen/MensajeBasico/widgetsMensajes/";
		const string Obtencion = "Root_FullScreen/MensajeObtencion/widgets/";
		/// <summary>
		/// Accepts the basic message box; tests append it to confirm a prompt or to dismiss an
		/// error.
		/// </summary>
		const string Aceptar = "enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 10";

		[Fact]
		public void ListaLasRecetasDeObjetosYDeMaterialesConSusCostesYLaCuentaAtras()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Objetos);
				string ver = p.Ver();
				Assert.Contains(O + "000/widgets/lbNombre \"Camiseta dorada\"", ver);
				Assert.Contains(O + "000/widgets/Botones/lbCosteFabricar \"100\"", ver);
				Assert.Contains(O + "001/widgets/Costes/lbCoste1 \"2/0\"", ver);
				Assert.Contains(O + "001/widgets/Botones/lbCosteComprarFabricar \"4\"", ver);
				Assert.Contains(O + "002/widgets/Especial/lbCosteEspecial \"15\"", ver);
				// Recipe 003 runs a 90 s countdown, so once a little time has passed it reads one
				// minute and 29 seconds.
				Assert.Contains(O + "003/widgets/Fabricando/lbTiempoFabricacion \"1m 29s\"", ver);
				Assert.Contains(O + "004/widgets/Fabricando/goParaRecoger", ver);

				p.Ejecutar("enviar StateManager/GUIObjetos OnCerrar\nframes 5\nenviar StateManager/GUICraft OnMateriales\nframes 10");
				ver = p.Ver();
				Assert.Contains(M + "000/widgets/spFondo <celda-crafting-abierto>", ver);
				Assert.Contains(M + "001/widgets/Costes/lbCoste2 \"1/3\"", ver);
			}
		}

		[Fact]
		public void FabricarConLosMaterialesPagaCreditosYEmpiezaLaCuentaAtras()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Objetos + "enviar " + O + "000 OnFabricar\nframes 10");
				Assert.Equal("11", p.Peticion("crafting", "setCrearObjeto")["idreceta"]);
				string ver = p.Ver();
				Assert.Contains(O + "000/widgets/Fabricando/lbTiempoFabricacion \"0m 59s\"", ver);
				// Paying the 100 credit cost shown for row 000 takes the balance from 1,000 to
				// 900.
				Assert.Contains("BarraRecursos/ValorDinero \"900\"", ver);
			}
		}

		[Fact]
		public void ElObjetoAcabadoSeRecogeYElQueSeFabricaSeTerminaYaConEscudos()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Objetos + "enviar " + O + "004 OnTerminarYa\nframes 10");
				// OnTerminarYa on a finished item collects it with setRecogerObjeto instead of
				// paying to finish it.
				Assert.Equal("15", p.Peticion("crafting", "setRecogerObjeto")["idreceta"]);
				Assert.Contains(Obtencion + "lbTitulo \"Medias rápidas fabricado\"", p.Ver());

				p.Ejecutar("enviar Root_FullScreen/MensajeObtencion OnAceptar\nframes 10\nenviar " + O + "003 OnTerminarYa\nframes 5");
				Assert.Contains(Mensaje + "lbMensaje \"¿Terminas Amuleto de la suerte ya con escudos?\"", p.Ver());
				p.Ejecutar(Aceptar);
				Assert.Equal("14", p.Peticion("crafting", "setTerminarObjeto")["idreceta"]);
				// Finishing early takes the shields from the starting 10 down to 4.
				Assert.Contains("BarraRecursos/ValorEscudos \"4\"", p.Ver());
			}
		}

		[Fact]
		public void SiNoSeTerminaConEscudosRecogerLuegoOtroObjetoNoLosCobra()
		{
			using (var p = new Partida(Partida.Respuestas(("crafting/setTerminarObjeto", "{ \"estado\": 0, \"error\": { \"codigo\": 2, \"titulo\": \"ERROR\", \"mensaje\": \"No se pudo terminar\" } }"))))
			{
				p.Ejecutar(Objetos + "enviar " + O + "003 OnTerminarYa\nframes 5\n" + Aceptar);
				Assert.Contains(Mensaje + "lbMensaje \"No se pudo terminar\"", p.Ver());
				// Shield count read after the failed finish; the later pickup of 004 must leave it
				// unchanged.
				int escudos = DatosJugador.Jugador.recursos.escudos;
				p.Ejecutar(Aceptar + "\nenviar " + O + "004 OnTerminarYa\nframes 10");
				Assert.Equal("15", p.Peticion("crafting", "setRecogerObjeto")["idreceta"]);
				Assert.Equal(escudos, DatosJugador.Jugador.recursos.escudos);
			}
		}

		[Fact]
		public void SinLosMaterialesSaleElMensajeDelJuegoYAlAceptarSeCompranConEscudosYSeFabrica()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Materiales + "enviar " + M + "001 OnFabricar\nframes 5");
				Assert.Contains(Mensaje + "lbTitulo \"FALTAN MATERIALES\"", p.Ver());
				// Until the player accepts, neither material request may have been sent.
				Assert.DoesNotContain(p.Peticiones, x => x["task"] == "setCrearMaterial" || x["task"] == "setComprarYCrearMaterial");

				p.Ejecutar(Aceptar);
				Assert.Equal("2", p.Peticion("crafting", "setComprarYCrearMaterial")["idreceta"]);
				Assert.Contains(Obtencion + "lbTitulo \"Cuero fino fabricado\"", p.Ver());
				// Buying the missing Cuero fino with shields takes the count from 10 to 8.
				Assert.Equal(8, DatosJugador.Jugador.recursos.escudos);
			}
		}

		[Fact]
		public void AlAcabarLaCuentaAtrasElObjetoSeRecogeSinPagar()
		{
			string f = Path.Combine(AppContext.BaseDirectory, "respuestas", "crafting", "getRecetasObjetos.json");
			// Rewrites the 90 s build time to 1 s in the object recipes fixture so the countdown
			// ends within the test. Replace only matches while the fixture keeps that exact text;
			// otherwise the response is unchanged and the LISTO assertion fails.
			using (var p = new Partida(Partida.Respuestas(("crafting/getRecetasObjetos", File.ReadAllText(f).Replace("\"tiempofabricacion\": 90", "\"tiempofabricacion\": 1")))))
			{
				p.Ejecutar(Objetos + "frames 40");
				Assert.Contains(O + "003/widgets/Fabricando/lbTiempoFabricacion \"LISTO\"", p.Ver());
				p.Ejecutar("enviar " + O + "003 OnTerminarYa\nframes 10");
				Assert.Equal("14", p.Peticion("crafting", "setRecogerObjeto")["idreceta"]);
				// Once the timer reads LISTO, OnTerminarYa collects for free: no finish request is
				// sent and the shield count stays at 10.
				Assert.DoesNotContain(p.Peticiones, x => x["task"] == "setTerminarObjeto");
				Assert.Equal(10, DatosJugador.Jugador.recursos.escudos);
			}
		}

		[Fact]
		public void UnaRecetaEspecialSeDesbloqueaTrasConfirmarSuPrecio()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Objetos + "enviar " + O + "002 OnDesbloqueoEspecial\nframes 5");
				// Unlocking asks first and quotes the 15 shield cost shown in row 002.
				Assert.Contains(Mensaje + "lbMensaje \"¿Desbloqueas Balón de leyenda por 15 escudos?\"", p.Ver());
				p.Ejecutar(Aceptar);
				Assert.Equal("13", p.Peticion("crafting", "setComprarReceta")["idreceta"]);
				Assert.Contains(Obtencion + "lbTitulo \"Receta de Balón de leyenda\"", p.Ver());
			}
		}

		[Fact]
		public void LoQueFaltaSeVeYLlevaALaTiendaDeMateriales()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Objetos + "enviar " + O + "001 OnRevistarMateriales\nframes 5");
				// The prompt lists the shortfall, 2 x Cuero fino, which matches the 2/0 cost shown
				// for row 001.
				Assert.Contains(Mensaje + "lbMensaje \"¿Vas a la tienda de materiales?\n2 x Cuero fino\"", p.Ver());
				p.Ejecutar(Aceptar);
				Assert.Equal("Tienda", UnityEngine.Application.loadedLevelName);
				Assert.Equal("GUITiendaItems", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void LaTiendaDeMaterialesDelCraftingVuelveAlCrafting()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(ACrafting + "enviar StateManager/GUICraft OnComprarMateriales\nframes 10");
				// The shop opened from crafting lists the material pack, and closing it returns to
				// GUICraft.
				Assert.Contains("GUITiendaItems/PanelGUI/ListadoItems/Sobre_de_materiales/lbNombre \"SOBRE DE MATERIALES\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUITiendaItems OnCerrar\nframes 10");
				Assert.Equal("GUICraft", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void UnMaterialQueNoCabeLlevaAGestionarElInventario()
		{
			string f = Path.Combine(AppContext.BaseDirectory, "respuestas", "crafting", "setCrearMaterial.json");
			// Setting nocaben to 1 makes the crafted material not fit. The player is sent to
			// inventory management, with GUIMateriales stored as the state to return to.
			using (var p = new Partida(Partida.Respuestas(("crafting/setCrearMaterial", File.ReadAllText(f).Replace("\"nocaben\": 0", "\"nocaben\": 1")))))
			{
				p.Ejecutar(Materiales + "enviar " + M + "000 OnFabricar\nframes 10");
				Assert.Equal("GUIGestionInventario", StateManager.Instance.currentState);
				Assert.Equal("GUIMateriales", ((GestionInventarioController)StateManager.Instance.GetStateObject("GUIGestionInventario")).estadoRetorno);
			}
		}
	}
}
