/*
 * Drives the game with scripted command strings from login into the challenges hub. It checks
 * on-screen text dumps and recorded server requests for challenges, tournaments, a full match, the
 * end-of-match screens and the shield purchase fallback. Each test builds a Partida, sometimes
 * with server responses patched through Cambio and Partida.Respuestas, and runs Entrar through
 * Retos. It then sends further 'enviar' messages, with 'frames' waits between them, before
 * asserting on Ver, Peticion or Peticiones. The shared Jugar script expects a rival to be chosen
 * already, so callers add the rival selection steps in front of it.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// Retos, JugarReto y FinalReto desde el arranque: Login -> Home -> barra de menú "Retos".
	public class RetosTests
	{
		/// <summary>
		/// Text is appended straight after Partida.Entrar, so that script must end in a line break
		/// for 'frames 30' to be read as a command of its own. The wait before the menu message
		/// lets Home settle, and the wait after it lets the challenges screen load.
		/// </summary>
		const string Entrar = Partida.Entrar + "frames 30\nenviar BarraMenu/btnRetos OnClick\nframes 30";

		// Del versus con un rival elegido hasta el final del partido: gana la jugada 1, pierde la 2 y lanza el balón a la olla
		internal const string Jugar = "enviar StateManager/GUISeleccionarRival GoPlayChallenge\nframes 150\nenviar StateManager/GUIAlineacion Continuar\n" +
			"frames 300\nenviar StateManager/JugarReto SeleccionarOpcion1\nframes 300\nenviar StateManager/JugarReto SeleccionarOpcion2\nframes 400";

		/// <summary>
		/// A null respuestas keeps the default server responses. The caller owns the returned
		/// Partida and must dispose it, as every test here does with using.
		/// </summary>
		static Partida Retos(string respuestas = null)
		{
			var p = new Partida(respuestas);
			p.Ejecutar(Entrar);
			return p;
		}

		// La respuesta por defecto de seccion/task con un cambio
		static (string, string) Cambio(string fichero, System.Action<JObject> cambio)
		{
			// Loads the default response for a route from the 'respuestas' folder next to the test
			// binaries, so the JSON files must be copied to the output directory. For example,
			// 'config/getConfig' is read from respuestas/config/getConfig.json.
			JObject j = JObject.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "respuestas", fichero + ".json")));
			// The callback changes the parsed tree in place. Assigning a missing leaf key adds it,
			// but a missing intermediate key returns null and the next index throws, so patches
			// only reach paths whose parents exist in the default file.
			cambio(j);
			// Returns the route and the re-serialised body as a pair, the same shape as the
			// literal tuples passed to Partida.Respuestas.
			return (fichero, j.ToString());
		}

		[Fact]
		public void ElCentroDeRetosMuestraSusBotonesYElRankingPasaPorGooglePlayYGeosophic()
		{
			using (var p = Retos())
			{
				string ver = p.Ver();
				Assert.Contains("StateManager/GUIRetos/PanelGUI/btnRetos \"Retos\"", ver);
				Assert.Contains("StateManager/GUIRetos/PanelGUI/btnCompeticiones \"Competiciones\"", ver);
				// The first GoRanking is expected to sign the social account in, which the status
				// check right after confirms.
				p.Ejecutar("enviar StateManager/GUIRetos GoRanking\nframes 5");
				Assert.Equal(SocialManager.LoginStatus.LOGGED_IN, MonoSingleton<SocialManager>.Instance.Status);
				// A leader id stored in PlayerPrefs before the second GoRanking changes the path
				// taken. After it, a nick must be saved and no RANKING text may remain on screen.
				PlayerPrefs.SetInt("Geosophic:LeaderID", 3);
				p.Ejecutar("enviar StateManager/GUIRetos GoRanking\nframes 5");
				Assert.Equal("jugador_SOCIO1", PlayerPrefs.GetString("Geosophic:Nick"));
				Assert.DoesNotContain("RANKING", p.Ver());
			}
		}

		[Fact]
		public void ElBloqueoDeNivelEscondeLasLigas()
		{
			// Puts the leagues section behind level 5 in the config. The test expects the account
			// to fall short of that level, so the competitions button must be gone while the
			// challenges button stays.
			string r = Partida.Respuestas(Cambio("config/getConfig", j => j["datos"]["status"]["config"]["bloqueosecciones"]["ligas"] = 5));
			using (var p = Retos(r))
			{
				Assert.Contains("btnRetos", p.Ver());
				Assert.DoesNotContain("btnCompeticiones", p.Ver());
			}
		}

		[Fact]
		public void SeEligeUnRivalDeLaListaYSeVeFrenteAlJugador()
		{
			using (var p = Retos())
			{
				// GoRetos opens the rival picker and GoSelectRival opens the rival list, whose
				// second cell must hold 'RIVAL DOS'.
				p.Ejecutar("enviar StateManager/GUIRetos GoRetos\nframes 5\nenviar StateManager/GUISeleccionarRival GoSelectRival\nframes 10");
				Assert.Contains("StateManager/GUIMenuRival/PanelGUI/Ventana/Celda2/LabelNombre \"RIVAL DOS\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIMenuRival SelectRival2\nframes 40");
				// Picking the second cell must request getRival for id 22. The later match tests
				// rely on this same id.
				Assert.Equal("22", p.Peticion("retos", "getRival")["idrival"]);
				string ver = p.Ver();
				Assert.Contains("StateManager/GUISeleccionarRival/PanelGUI/LabelOponente \"RIVAL DOS\"", ver);
				Assert.Contains("StateManager/GUISeleccionarRival/PanelGUI/LabelNivelOponente \"desafiante\"", ver);
				Assert.Contains("StateManager/GUISeleccionarRival/PanelGUI/BotonJugar \"Jugar\"", ver);
			}
		}

		[Fact]
		public void SiFallanLosDetallesDelRivalSeAvisaYSeQuitaElSpinner()
		{
			// Replaces getRival with a body carrying an error object, so the failure path has to
			// show its mensaje text in the basic message box.
			using (var p = Retos(Partida.Respuestas(("retos/getRival", "{ \"estado\": 0, \"error\": { \"codigo\": 3, \"titulo\": \"ERROR\", \"mensaje\": \"Rival no disponible\" } }"))))
			{
				p.Ejecutar("enviar StateManager/GUIRetos GoRetos\nframes 5\nenviar StateManager/GUISeleccionarRival GoSelectRival\nframes 10\nenviar StateManager/GUIMenuRival SelectRival2\nframes 40");
				string ver = p.Ver();
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Rival no disponible\"", ver);
				// The loading spinner must also be gone, so an error answer may not leave it
				// active.
				Assert.DoesNotContain("StateManager/GUISeleccionarRival/SpinnerCargandoRival", ver);
			}
		}

		[Fact]
		public void LosTorneosSeListanSeRecogeElPremioDelAcabadoYSeJuegaElEnMarcha()
		{
			using (var p = Retos())
			{
				p.Ejecutar("enviar StateManager/GUIRetos GoTorneos\nframes 10");
				// Row 000 is the finished tournament, so its button reads RECOGER and the row
				// shows its shield prize.
				Assert.Contains("grListado/000/widgets/lbNombre \"Torneo de Otoño\"", p.Ver());
				Assert.Contains("goBotonJugar/lbBotonJugar \"RECOGER\"", p.Ver());
				Assert.Contains("grListado/000/widgets/dtARecoger/brTusPremios/Escudos/lbEscudos \"+5\"", p.Ver());
				// OnJugar on the finished tournament claims the prize through setTorneoFinalizado
				// for id 6 instead of starting a match.
				p.Ejecutar("enviar StateManager/GUISeleccionarTorneo OnJugar\nframes 10");
				Assert.Equal("6", p.Peticion("torneos", "setTorneoFinalizado")["idtorneo"]);
				Assert.Contains("lbMensaje \"Premio del torneo recogido\"", p.Ver());
				// OnPremios goes to the row object itself and opens the prize table. Row 2 of that
				// table must have no shield reward.
				p.Ejecutar("enviar StateManager/GUISeleccionarTorneo/PanelGUI/Listado/grListado/000 OnPremios\nframes 5");
				string premios = p.Ver();
				Assert.Contains("StateManager/GUIPremiosTorneo/PanelGUI/tbListado/1/widgets/lbRango \"puestos 1 a 3\"", premios);
				Assert.Contains("tbListado/1/widgets/rRecompensas/Creditos/lbCreditos \"+500\"", premios);
				Assert.Contains("tbListado/2/widgets/rRecompensas/Fama/lbFama \"+10\"", premios);
				Assert.DoesNotContain("tbListado/2/widgets/rRecompensas/Escudos", premios);
				// After going back, the second OnJugar is expected to start the running
				// tournament, id 7, through getRivales and to show the player's position.
				p.Ejecutar("enviar StateManager/GUIPremiosTorneo OnVolver\nframes 5\nenviar StateManager/GUISeleccionarTorneo OnJugar\nframes 10");
				Assert.Equal("7", p.Peticion("torneos", "getRivales")["idtorneo"]);
				Assert.Contains("Celda1/LabelPosicion \"POSICIÓN: 4º\"", p.Ver());
			}
		}

		[Fact]
		public void UnTorneoConBasesPideAceptarlasAntesDeJugar()
		{
			// Marks the tournament terms as not accepted at login, so the play flow must stop at
			// the acceptance panel.
			string r = Partida.Respuestas(Cambio("registro/setLogin", j => j["datos"]["status"]["cuenta"]["basesaceptadas"] = false));
			using (var p = Retos(r))
			{
				// OnSeleccionarTorneo 0 picks the first row between the two OnJugar messages. The
				// tournament match test further down uses the same sequence.
				p.Ejecutar("enviar StateManager/GUIRetos GoTorneos\nframes 10\nenviar StateManager/GUISeleccionarTorneo OnJugar\nframes 10\n" +
					"enviar StateManager/GUISeleccionarTorneo OnSeleccionarTorneo 0\nenviar StateManager/GUISeleccionarTorneo OnJugar\nframes 5");
				Assert.Contains("gAceptarBases", p.Ver());
				// The checkbox is ticked on the component directly rather than through a message.
				// OcultarAceptacion then reads it, and getRivales must carry condicionesaceptadas
				// 1.
				p.Objeto("StateManager/GUISeleccionarTorneo/PanelGUI/gAceptarBases/cbAceptacion").GetComponent<UICheckbox>().isChecked = true;
				p.Ejecutar("enviar StateManager/GUISeleccionarTorneo OcultarAceptacion\nframes 2\nenviar StateManager/GUISeleccionarTorneo OnJugar\nframes 10");
				Assert.Equal("1", p.Peticion("torneos", "getRivales")["condicionesaceptadas"]);
			}
		}

		[Fact]
		public void ElPartidoSeJuegaPorSusJugadasYElResultadoSeEnviaCifradoYFirmado()
		{
			using (var p = Retos())
			{
				p.Ejecutar("enviar StateManager/GUIRetos GoRetos\nframes 5\nenviar StateManager/GUISeleccionarRival GoSelectRival\nframes 10\n" +
					"enviar StateManager/GUIMenuRival SelectRival2\nframes 40\n" + Jugar);
				// The match is fetched for the rival picked earlier, id 22.
				Assert.Equal("22", p.Peticion("retos", "getPartido")["idrival"]);
				string ver = p.Ver();
				// After Jugar the score is one goal each, matching one won play and one lost play.
				Assert.Contains("ContenedorSuperior/LabelGolesJugador \"1\"", ver);
				Assert.Contains("ContenedorSuperior/LabelGolesOponente \"1\"", ver);
				Assert.Contains("BalonALaOlla/LabelBoton \"LANZAR\"", ver);
				p.Ejecutar("enviar StateManager/JugarReto OnBalonALaOlla\nframes 400");
				var envio = p.Peticion("retos", "setPartido");
				// The result travels encrypted and must decrypt to this exact plain string. The
				// signature is an MD5 over a string that joins the rival id, the character id and
				// result fields, so changing field order or separators breaks both checks.
				Assert.Equal("101_2:1_0:0", PRINOTRA.CryptoManager.Decrypt(envio["resultado"], PRINOTRA.CryptoManager.GlobalKey));
				Assert.Equal(ComunRed.Md5Sum("YOUR_GLOBAL_KEY_22_" + ComunRed.IdPersonaje + "_101_2:1_1_1_0:0"), envio["firma"]);
				// balonalaolla is 1 because OnBalonALaOlla was sent before the result went out.
				Assert.Equal("1", envio["balonalaolla"]);
			}
		}

		[Fact]
		public void ConPrecisionLaJugadaMultiplicaSusPuntosPorElFactorUnaVez()
		{
			// Sets the first precision factor to 200 and turns precision on in getPartido. The
			// test name ties the expected '180 vs 10' label to that factor being applied a single
			// time.
			string r = Partida.Respuestas(Cambio("config/getConfig", j => j["datos"]["status"]["config"]["partido"]["precision"][0]["factor"] = 200),
				Cambio("retos/getPartido", j => j["datos"]["precision"] = 1));
			using (var p = Retos(r))
			{
				// Jugar is written out here and cut after SeleccionarOpcion1 with a 50-frame wait,
				// so the label is read before the second play.
				p.Ejecutar("enviar StateManager/GUIRetos GoRetos\nframes 5\nenviar StateManager/GUISeleccionarRival GoSelectRival\nframes 10\n" +
					"enviar StateManager/GUIMenuRival SelectRival2\nframes 40\nenviar StateManager/GUISeleccionarRival GoPlayChallenge\nframes 150\n" +
					"enviar StateManager/GUIAlineacion Continuar\nframes 300\nenviar StateManager/JugarReto SeleccionarOpcion1\nframes 50");
				Assert.Contains("StateManager/JugarReto/LabelNumerosOpcion1 \"180 vs 10\"", p.Ver());
			}
		}

		[Fact]
		public void SinEscudosParaLaOllaSeAbreLaTiendaConLosPaquetesYLaCompraSinPagarSeCancela()
		{
			// Empties the player's shields and sets the first shield pack to 250. The in-match
			// shop must then list both that patched pack and the 500 one.
			string r = Partida.Respuestas(Cambio("home/getRecursos", j => j["datos"]["escudos"] = 0),
				Cambio("tienda/getCatalogoEscudos", j => j["datos"][0]["escudos"] = 250));
			using (var p = new Partida(r))
			{
				// la tienda de escudos de la sección Tienda pide los productos a la de la plataforma y al cerrarse la limpia; la de la olla los lista luego
				p.Ejecutar(Partida.Entrar + "frames 30\nenviar BarraMenu/btnTienda OnClick\nframes 40\nenviar StateManager/GUITienda OnItems\nframes 10\n" +
					"enviar StateManager/GUITiendaItems OnObtenerEscudos\nframes 5\nenviar Root_FullScreen/CompraGenerica OnComprarEscudos\nframes 10\n" +
					"enviar Root_FullScreen/CompraEscudos OnCerrar\nframes 10\n" +
					"enviar BarraMenu/btnRetos OnClick\nframes 30\nenviar StateManager/GUIRetos GoRetos\nframes 5\nenviar StateManager/GUISeleccionarRival GoSelectRival\nframes 10\n" +
					"enviar StateManager/GUIMenuRival SelectRival1\nframes 40\n" + Jugar);
				// With zero shields the pot button offers to buy shields instead of launching the
				// ball.
				Assert.Contains("BalonALaOlla/LabelBoton \"COMPRAR ESCUDOS\"", p.Ver());
				p.Ejecutar("enviar StateManager/JugarReto OnBalonALaOlla\nframes 40");
				string paquetes = "StateManager/JugarReto/PanelGUI/VentanaCompra/tbElementos/";
				// Pack rows are named by their amount padded with zeros to ten digits, for example
				// 250 becomes 0000000250.
				Assert.Contains(paquetes + "0000000250/lbCantidad \"250\"", p.Ver());
				Assert.Contains(paquetes + "0000000500/lbCantidad \"500\"", p.Ver());
				p.Ejecutar("enviar " + paquetes + "0000000500 OnClick\nframes 20");
				Assert.Equal("2", p.Peticion("tienda", "setCompraEscudos")["idproducto"]);
				// The purchase starts with product 2. Since no payment completes, it is cancelled
				// with transaction 1, and the shield count stays at 0.
				Assert.Equal("1", p.Peticion("tienda", "cancelarCompra")["idtransaccion"]);
				Assert.Contains("VentanaCompra/MensajeStandalone/Titulo \"compra cancelada\"", p.Ver());
				Assert.Contains("VentanaCompra/MensajeStandalone/Cuerpo \"la tienda no ha cobrado la compra\"", p.Ver());
				Assert.Equal(0, DatosJugador.Jugador.recursos.escudos);
				p.Ejecutar("enviar StateManager/JugarReto/PanelGUI/VentanaCompra OnCerrar\nframes 5");
				Assert.DoesNotContain("VentanaCompra", p.Ver());
				// No match result may be sent during this flow. Closing the purchase window only
				// removes the window.
				Assert.DoesNotContain(p.Peticiones, q => q.GetValueOrDefault("task") == "setPartido");
			}
		}

		[Fact]
		public void ElFinalMuestraResultadoEstrellasSubidaDeNivelPuntosYDetallesDelRival()
		{
			using (var p = Retos())
			{
				p.Ejecutar("enviar StateManager/GUIRetos GoRetos\nframes 5\nenviar StateManager/GUISeleccionarRival GoSelectRival\nframes 10\n" +
					"enviar StateManager/GUIMenuRival SelectRival2\nframes 40\n" + Jugar + "\nenviar StateManager/JugarReto OnBalonALaOlla\nframes 500");
				string ver = p.Ver();
				// After the ball is launched, the final screen must show a win, the cash reward
				// and the third accuracy star.
				Assert.Contains("StateManager/GUIFinalReto/PanelGUI/LabelResultadoFinal \"VICTORIA\"", ver);
				Assert.Contains("StateManager/GUIFinalReto/PanelGUI/RecompensaDinero/lbCantidad \"+150\"", ver);
				Assert.Contains("EstrellasAcierto/E3 <estrella_verde>", ver);
				p.Ejecutar("enviar StateManager/GUIFinalReto GoDetallesOponente\nframes 10");
				Assert.Contains("StateManager/GUIDetallesJugador/PanelGUI/Ventana/LabelTituloVentana \"RIVAL DOS\"", p.Ver());
				Assert.DoesNotContain("[*", p.Ver());   // todos sus textos están en el diccionario (el título "Equipo" del rival)
				// GoContinuar leads to the level-up panel. Each OnContinuar on the extras screen
				// moves one step, and the second one returns to the challenges hub.
				p.Ejecutar("enviar StateManager/GUIDetallesJugador OnCerrar\nframes 10\nenviar StateManager/GUIFinalReto GoContinuar\nframes 30");
				Assert.Contains("plSubidaNivel/lbNivelSubido \"NIVEL 2\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIExtrasFinalReto OnContinuar\nframes 10");
				Assert.Contains("StateManager/GUIExtrasFinalReto/PanelGUI/widgets/vtMejora/Habilidades/lbPuntos \"+3\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIExtrasFinalReto OnContinuar\nframes 30");
				Assert.Equal("GUIRetos", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void TrasUnPartidoDeTorneoSeVenSusPuntosYElCambioDePosicion()
		{
			using (var p = Retos())
			{
				p.Ejecutar("enviar StateManager/GUIRetos GoTorneos\nframes 10\nenviar StateManager/GUISeleccionarTorneo OnJugar\nframes 10\n" +
					"enviar StateManager/GUISeleccionarTorneo OnSeleccionarTorneo 0\nenviar StateManager/GUISeleccionarTorneo OnJugar\nframes 10\nenviar StateManager/GUIMenuRival SelectRival1\nframes 40\n" +
					Jugar + "\nenviar StateManager/JugarReto OnBalonALaOlla\nframes 500");
				// A tournament match sends its result to setPartido with tournament id 7.
				Assert.Equal("7", p.Peticion("torneos", "setPartido")["idtorneo"]);
				string estadisticas = p.Ver(), torneo = "ExtraTorneo/EstadisticasTorneo/";
				Assert.Contains("ExtraTorneo/LabelPuntosTorneo \"12\"", estadisticas);
				Assert.Contains(torneo + "PaginaVictoria/spResultado <victoria>", estadisticas);
				// Assert.Matches takes a regex, so the parentheses are escaped. The description
				// text may be anything, but it must end with the count 5 in brackets.
				Assert.Matches(torneo + "PaginaVictoriasTotales/LabelDesc \".* \\(5\\)\"", estadisticas);
				Assert.Contains(torneo + "PaginaVictoriasTotales/LabelPuntos \"+5\"", estadisticas);
				// The longer 200-frame wait lets the tournament changes panel appear with the new
				// position and the points gained.
				p.Ejecutar("enviar StateManager/GUIFinalReto GoContinuar\nframes 200");
				string ver = p.Ver();
				Assert.Contains("plCambiosTorneo/lbNombreTorneo \"Torneo de Invierno\"", ver);
				Assert.Contains("plCambiosTorneo/lbNuevaPosicion \"8\"", ver);
				Assert.Contains("plCambiosTorneo/lbPuntosadquiridos \"+12\"", ver);
			}
		}
	}
}
