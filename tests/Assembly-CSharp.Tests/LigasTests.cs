/*
 * Plays the league and cup screens from a fresh start: each test builds a Partida, optionally with
 * edited server answers, and runs the Ligas script that logs in, opens Retos and then the leagues
 * screen. Answers are edited through ConLiga, which changes the default ligas/getLiga data and
 * returns a directory into which some tests write further answer files, before the game starts or
 * while it runs. Tests then send commands to GUILigas and its panels and check the text dump, the
 * recorded requests, the player's money and shields, and the current state or loaded scene. The
 * path constants are joined to build the exact dump lines the assertions look for.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// Ligas y copa desde el arranque: Login -> Home -> barra de menú "Retos" -> botón de ligas de GUIRetos (escenas/retos_ligas.json, Oferta.json).
	public class LigasTests
	{
		/// <summary>
		/// Ends with GoLigas sent to GUIRetos, so every test starts on the leagues screen, with 10
		/// frames for it to build.
		/// </summary>
		const string Ligas = Partida.Entrar + "frames 30\nenviar BarraMenu/btnRetos OnClick\nframes 20\n"
			+ "enviar StateManager/GUIRetos GoLigas\nframes 10";
		const string Panel = "StateManager/GUILigas/PanelGUI/";
		const string Liga = Panel + "bloquePanelesLiga/";
		/// <summary>
		/// Sits between a list path and a team widget; (Clone) is the name Unity gives instantiated
		/// prefabs, here one match row.
		/// </summary>
		const string Partido = "/grListado/PartidoLiga(Clone)/";
		/// <summary>
		/// Ends in a space so a quoted label can be appended to form a whole dump line, e.g. Boton
		/// + "\"JUGAR JORNADA\"".
		/// </summary>
		const string Boton = Panel + "btnJugar/goBotonJugar/lbBotonJugar ";
		/// <summary>
		/// An offer in single-quoted JSON, which Json.NET's parser accepts; tests wrap it in
		/// brackets and parse it as a JArray for ofertaspendientes, and its costeescudos of 5 is
		/// below the player's 10 shields.
		/// </summary>
		const string Oferta = "{ 'datosequipo': { 'idequipo': 9, 'nombreequipo': 'Club Premium', 'niveldivision': 1 }, 'nombredivision': 'Primera',"
			+ " 'puesto': 1, 'rechazable': 1, 'temporadas': 2, 'creditos': 500, 'costeescudos': 5 }";

		// la liga por defecto (ligas/getLiga) con un cambio
		static string ConLiga(Action<JObject> cambio)
		{
			// The lambda receives only the "datos" object, so paths like l["divisiones"][0] are
			// relative to it; the return value is the answer directory, which callers may add more
			// files to.
			JObject j = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/ligas/getLiga.json")));
			cambio((JObject)j["datos"]);
			return Partida.Respuestas(("ligas/getLiga", j.ToString()));
		}

		/// <summary>
		/// A null respuestas starts the game with the default answers.
		/// </summary>
		static Partida Entrar(string respuestas = null)
		{
			var p = new Partida(respuestas);
			p.Ejecutar(Ligas);
			return p;
		}

		[Fact]
		public void LaTemporadaMuestraJornadaYClasificacionSimulaLosOtrosPartidosYJuegaElMio()
		{
			using (var p = Entrar())
			{
				// Default league: name, season 2, a last match of 3 - 1, jornada 2 against Real
				// Sierra, and standings that include the player's team "Equipo".
				string v = p.Ver();
				Assert.Contains("StateManager/GUILigas/lbNombreLiga \"Liga Ribera\"", v);
				Assert.Contains(Liga + "Temporada/lbTemporada \"TEMPORADA 2\"", v);
				Assert.Contains(Liga + "Temporada/ultimoPartido/EquipoIzquierdo/lbResultado \"3 - 1\"", v);
				Assert.Contains(Liga + "Jornada/lbJornada \"JORNADA 2\"", v);
				Assert.Contains(Liga + "Jornada/pnListado" + Partido + "EquipoDerecho/lbNombre \"Real Sierra\"", v);
				Assert.Contains(Liga + "Clasificacion/grListado/EquipoLiga(Clone)/lbNombre \"Equipo\"", v);

				// la pestaña de la otra división muestra su tabla
				p.Objeto(Liga + "Clasificacion/grTabs").transform.GetChild(1).gameObject.SendMessage("OnClick");
				// The second tab is clicked by child index; then the jornada advances to 3 and the
				// standings list the other division, without "Equipo".
				p.Ejecutar("frames 3\nenviar " + Liga + "Jornada OnJornadaSiguiente\nframes 3");
				v = p.Ver();
				Assert.Contains("Clasificacion/grListado/EquipoLiga(Clone)/lbNombre \"Unión Valle\"", v);
				Assert.DoesNotContain("Clasificacion/grListado/EquipoLiga(Clone)/lbNombre \"Equipo\"", v);
				Assert.Contains("Jornada/lbJornada \"JORNADA 3\"", v);

				// en la página de la jornada: comenzar simula el otro partido, y luego se juega el mío
				p.Ejecutar("enviar " + Liga + "Jornada OnJornadaPrevia\nenviar StateManager/GUILigas OnCambiarPanel 1\nframes 3");
				Assert.Contains(Boton + "\"COMENZAR JORNADA\"", p.Ver());
				// 200 frames let the other match be simulated: its result 2 and TERMINADO show,
				// and the button switches to "JUGAR JORNADA".
				p.Ejecutar("enviar StateManager/GUILigas OnJugar\nframes 200");
				v = p.Ver();
				Assert.Contains(Partido + "EquipoIzquierdo/lbResultado \"2\"", v);
				Assert.Contains(Partido + "lbEstadoPartido \"TERMINADO\"", v);
				Assert.Contains(Boton + "\"JUGAR JORNADA\"", v);
				// The second OnJugar opens rival selection; starting the challenge requests the
				// league match with idliga 3 and loads JugarReto.
				p.Ejecutar("enviar StateManager/GUILigas OnJugar\nframes 10");
				Assert.Equal("GUISeleccionarRival", StateManager.Instance.currentState);
				p.Ejecutar("enviar StateManager/GUISeleccionarRival GoPlayChallenge\nframes 30");
				Assert.Equal("3", p.Peticion("ligas", "getPartido")["idliga"]);
				Assert.Equal("JugarReto", StateManager.loadedLevelName);
			}
		}

		[Fact]
		public void AlAcabarLaTemporadaMuestraLosPremiosRecogeElGanadoYPasaALasOfertas()
		{
			// jornadaactual 3 with premiospendientes set ends the season, and the pending offer
			// sends the game to the Oferta scene once the prize is collected.
			using (var p = Entrar(ConLiga(l => { l["divisiones"][0]["jornadaactual"] = 3; l["premiospendientes"] = true; l["ofertaspendientes"] = JArray.Parse("[" + Oferta + "]"); })))
			{
				// OnPremios shows the prize table, including a "puestos 2 a 3" band marked
				// DESCENSO.
				p.Ejecutar("enviar " + Liga + "Temporada OnPremios\nframes 3");
				string v = p.Ver();
				Assert.Contains(Panel + "pnPremios/lbTitulo \"PREMIOS DE LA LIGA\"", v);
				Assert.Contains("pnPremios/grListado/PremioLiga(Clone)/lbRango \"puestos 2 a 3\"", v);
				Assert.Contains("PremioLiga(Clone)/AscensoDescenso/lbAscensoDescenso \"DESCENSO\"", v);

				// After closing the table, OnJugar on the jornada page opens the collect panel for
				// 1st place and +1,000.
				p.Ejecutar("enviar " + Panel + "pnPremios OnCerrar\nenviar StateManager/GUILigas OnCambiarPanel 1\nframes 3\nenviar StateManager/GUILigas OnJugar\nframes 3");
				v = p.Ver();
				Assert.Contains(Panel + "pnRecogerRecompensas/lbMensajeResultado \"HAS QUEDADO 1º\"", v);
				Assert.Contains(Panel + "pnRecogerRecompensas/dinero/lbDinero \"+1,000\"", v);
				// Collecting sends setLigaFinalizada for league 3 and money goes from 1000 to
				// 2000; the failure test below shows 1000 as the start.
				p.Ejecutar("enviar StateManager/GUILigas OnRecoger\nframes 30");
				Assert.Equal("3", p.Peticion("ligas", "setLigaFinalizada")["idliga"]);
				Assert.Equal(2000, DatosJugador.Jugador.recursos.dinero);
				Assert.Equal("Oferta", StateManager.loadedLevelName);
			}
		}

		[Fact]
		public void SiElServidorNoPagaElPremioVuelveConSuMensajeYNoLoSuma()
		{
			// Same end of season, but the setLigaFinalizada file in the answer directory is
			// overwritten with an error before the game starts.
			string r = ConLiga(l => { l["divisiones"][0]["jornadaactual"] = 3; l["premiospendientes"] = true; });
			File.WriteAllText(Path.Combine(r, "ligas/setLigaFinalizada.json"), "{ \"estado\": 0, \"error\": { \"codigo\": 7, \"titulo\": \"ERROR\", \"mensaje\": \"No se pudo cobrar el premio\" } }");
			using (var p = Entrar(r))
			{
				p.Ejecutar("enviar StateManager/GUILigas OnCambiarPanel 1\nframes 3\nenviar StateManager/GUILigas OnJugar\nframes 3\nenviar StateManager/GUILigas OnRecoger\nframes 30");
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"No se pudo cobrar el premio\"", p.Ver());
				// The server's message is shown, the state falls back to GUIRetos and money stays
				// at 1000.
				Assert.Equal("GUIRetos", StateManager.Instance.currentState);
				Assert.Equal(1000, DatosJugador.Jugador.recursos.dinero);
			}
		}

		[Fact]
		public void LaCopaMuestraSusRondasSimulaLaOtraEliminatoriaYJuegaLaMia()
		{
			// tocacopa switches the screen to the cup.
			using (var p = Entrar(ConLiga(l => l["tocacopa"] = true)))
			{
				// Five frames bring the cup start message, the name "Copa Ribera", the semifinal
				// and final tabs, and the first tie with Unión Valle.
				p.Ejecutar("frames 5");
				string v = p.Ver();
				string rondas = Panel + "bloquePanelesCopa/Rondas/";
				Assert.Contains("MensajeObtencion/widgets/lbMensaje \"Empieza la copa: gana las eliminatorias\"", v);
				Assert.Contains("StateManager/GUILigas/lbNombreLiga \"Copa Ribera\"", v);
				Assert.Contains(rondas + "grTabs/BotonClasificacion(Clone)/lbNombre \"semifinal\"", v);
				Assert.Contains(rondas + "grTabs/BotonClasificacion(Clone)/lbNombre \"final\"", v);
				Assert.Contains(rondas + "pnListado" + Partido + "EquipoIzquierdo/lbNombre \"Unión Valle\"", v);

				// After dismissing the message, OnJugar with 80 frames simulates the other tie,
				// giving the right-hand team 1, and the button becomes "JUGAR RONDA".
				p.Ejecutar("enviar Root_FullScreen/MensajeObtencion OnAceptar\nenviar StateManager/GUILigas OnCambiarPanel 1\nframes 3\nenviar StateManager/GUILigas OnJugar\nframes 80");
				v = p.Ver();
				Assert.Contains(rondas + "pnListado" + Partido + "EquipoDerecho/lbResultado \"1\"", v);
				Assert.Contains(Boton + "\"JUGAR RONDA\"", v);
				// Playing the round requests copa getPartido for league 3 and loads JugarReto.
				p.Ejecutar("enviar StateManager/GUILigas OnJugar\nframes 10\nenviar StateManager/GUISeleccionarRival GoPlayChallenge\nframes 30");
				Assert.Equal("3", p.Peticion("copa", "getPartido")["idliga"]);
				Assert.Equal("JugarReto", StateManager.loadedLevelName);
			}
		}

		[Fact]
		public void UnEmpateDeCopaSeDecideEnLosPenaltisYElResultadoLosLleva()
		{
			// Real Sierra, el rival de la copa, más flojo: falla sus penaltis y la tanda acaba 3-0 sea cual sea el tiro del jugador
			using (var p = Entrar(ConLiga(l => { l["tocacopa"] = true; l["divisiones"][0]["equipos"][2]["detalles"]["habilidades"] = JObject.Parse("{ 'ataque': 5, 'defensa': 5, 'moral': 5, 'tecnica': 5, 'velocidad': 5 }"); })))
			{
				// After the weakened rival is set, the script reaches the cup match and runs
				// RetosTests.Jugar with 360 frames, ending in the draw that leads to penalties.
				p.Ejecutar("frames 5\nenviar Root_FullScreen/MensajeObtencion OnAceptar\nenviar StateManager/GUILigas OnCambiarPanel 1\nframes 3\nenviar StateManager/GUILigas OnJugar\nframes 80\n"
					+ "enviar StateManager/GUILigas OnJugar\nframes 10\n" + RetosTests.Jugar + "\nframes 360");
				// At this point the player has scored penalty P2 and the rival missed it, and the
				// player is asked to shoot, with IZQUIERDA as option 1.
				string v = p.Ver(), penaltis = "StateManager/JugarReto/PanelGUI/ContenedorPenaltis/";
				Assert.Contains("ContenedorExito/LabelExito \"TE TOCA LANZAR\"", v);
				Assert.Contains("ContenedorInferior/LabelOpcion1 \"IZQUIERDA\"", v);
				Assert.Contains(penaltis + "PenaltisJugador/P2/Ganado", v);
				Assert.Contains(penaltis + "PenaltisOponente/P2/Perdido", v);
				// Option 1 and 400 frames finish the shoot-out; the result field is decrypted with
				// the global key and compared as a whole, and acciones must carry penaltisfavor 3.
				p.Ejecutar("enviar StateManager/JugarReto SeleccionarOpcion1\nframes 400");
				var envio = p.Peticion("copa", "setPartido");
				Assert.Equal("101_1:1_3:0", PRINOTRA.CryptoManager.Decrypt(envio["resultado"], PRINOTRA.CryptoManager.GlobalKey));
				Assert.Contains("\"penaltisfavor\":3", envio["acciones"]);
				Assert.Contains("StateManager/GUIFinalReto/PanelGUI/LabelResultadoFinal \"VICTORIA\"", p.Ver());
			}
		}

		[Fact]
		public void UnPremioDeLigaQueSubeDeNivelMuestraLaSubidaYLosPuntosARepartir()
		{
			string r = ConLiga(l => { l["divisiones"][0]["jornadaactual"] = 3; l["premiospendientes"] = true; });
			string fichero = Path.Combine(r, "ligas/setLigaFinalizada.json");
			// Edits the finished-league answer by text: nivelsubido 0 to 2, every "nivel": 1 to 2
			// and hpuntos 0 to 3; each Replace only takes effect if the file has that exact
			// spacing.
			File.WriteAllText(fichero, File.ReadAllText(fichero).Replace("\"nivelsubido\": 0", "\"nivelsubido\": 2").Replace("\"nivel\": 1", "\"nivel\": 2").Replace("\"hpuntos\": 0", "\"hpuntos\": 3"));
			using (var p = Entrar(r))
			{
				const string subida = "StateManager/GUISubidaNivel/PanelGUI/";
				// Collecting opens GUISubidaNivel showing NIVEL 2 and a next button.
				p.Ejecutar("enviar StateManager/GUILigas OnCambiarPanel 1\nframes 3\nenviar StateManager/GUILigas OnJugar\nframes 3\nenviar StateManager/GUILigas OnRecoger\nframes 30");
				string v = p.Ver();
				Assert.Contains(subida + "vtNormal/lbNivelSubido \"NIVEL 2\"", v);
				Assert.Contains(subida + "vtNormal/btnSiguiente", v);
				// OnContinuar moves to the points view with +3; one point on attack is sent, and
				// the state returns to GUILigas rather than Home.
				p.Ejecutar("enviar StateManager/GUISubidaNivel OnContinuar\nframes 10");
				Assert.Contains(subida + "vtMejora/lbPuntos \"+3\"", p.Ver());
				p.Ejecutar($"enviar {subida}vtMejora AumentarAtaque\nenviar {subida}vtMejora Aceptar\nframes 10");
				Assert.StartsWith("{\"ataque\":1,", p.Peticion("skills", "setPuntos")["puntos"]);
				Assert.Equal("GUILigas", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void GanadaLaFinalDeCopaSeRecogeSuPremioYVuelveLaLiga()
		{
			// A two-round cup at round 2: semifinals 1 v 3 and 5 v 6, a final 1 v 5 won 3-1 by
			// team 1, and 2000 credits for position 1.
			string copa = "{ 'rondaactual': 2, 'rondastotales': 2, 'partidos': [ [ { 'id1': 1, 'id2': 3, 'r1': 2 }, { 'id1': 5, 'id2': 6, 'r1': 2, 'r2': 1 } ],"
				+ " [ { 'id1': 1, 'id2': 5, 'r1': 3, 'r2': 1 } ] ], 'premios': [ { 'posmin': 1, 'posmax': 1, 'escudos': 10, 'creditos': 2000 } ] }";
			using (var p = Entrar(ConLiga(l => { l["tocacopa"] = true; l["premiospendientes"] = true; l["copa"] = JObject.Parse(copa); })))
			{
				// With the cup prize pending, the jornada page button offers to collect it.
				p.Ejecutar("enviar StateManager/GUILigas OnCambiarPanel 1\nframes 3");
				Assert.Contains(Boton + "\"RECOGER PREMIO DE COPA\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUILigas OnJugar\nframes 3");
				string v = p.Ver();
				// Champion message with +2,000; collecting sends setCopaFinalizada for league 3,
				// money goes from 1000 to 3000 and the screen returns to "Liga Ribera".
				Assert.Contains(Panel + "pnRecogerRecompensas/lbMensajeResultado \"CAMPEÓN DE COPA\"", v);
				Assert.Contains(Panel + "pnRecogerRecompensas/dinero/lbDinero \"+2,000\"", v);
				p.Ejecutar("enviar StateManager/GUILigas OnRecoger\nframes 10");
				Assert.Equal("3", p.Peticion("copa", "setCopaFinalizada")["idliga"]);
				Assert.Equal(3000, DatosJugador.Jugador.recursos.dinero);
				Assert.Contains("StateManager/GUILigas/lbNombreLiga \"Liga Ribera\"", p.Ver());
			}
		}

		// una copa de dos rondas acabada, con el jugador (equipo 1) eliminado en semifinales
		const string SemifinalPerdida = "{ 'rondaactual': 2, 'rondastotales': 2, 'partidos': [ [ { 'id1': 1, 'id2': 3, 'r1': 0, 'r2': 2 }, { 'id1': 5, 'id2': 6, 'r1': 2, 'r2': 1 } ],"
			+ " [ { 'id1': 3, 'id2': 5, 'r1': 3, 'r2': 1 } ] ], ";

		[Fact]
		public void EliminadoEnSemifinalesQuedaCuartoDeCopa()
		{
			// SemifinalPerdida is an unclosed JSON prefix; each caller appends its premios and the
			// closing brace.
			string copa = SemifinalPerdida + "'premios': [ { 'posmin': 1, 'posmax': 1, 'escudos': 10, 'creditos': 2000 } ] }";
			using (var p = Entrar(ConLiga(l => { l["tocacopa"] = true; l["premiospendientes"] = true; l["copa"] = JObject.Parse(copa); })))
			{
				// With the player out in the semifinal, the collect panel reads 4th place.
				p.Ejecutar("enviar StateManager/GUILigas OnCambiarPanel 1\nframes 3\nenviar StateManager/GUILigas OnJugar\nframes 3");
				Assert.Contains(Panel + "pnRecogerRecompensas/lbMensajeResultado \"HAS QUEDADO 4º\"", p.Ver());
			}
		}

		[Fact]
		public void SiElServidorNoCierraLaRondaDeCopaLaLigaNoAvanzaYSiLaCierraVuelveLaLiga()
		{
			// An empty prize list and no pending prizes; the round-confirmation answer is written
			// as an error.
			string copa = SemifinalPerdida + "'premios': [] }";
			string r = ConLiga(l => { l["tocacopa"] = true; l["copa"] = JObject.Parse(copa); });
			string ronda = Path.Combine(r, "copa/confirmarVisionRondaProcesada.json");
			File.WriteAllText(ronda, "{ \"estado\": 0, \"error\": { \"codigo\": 4, \"titulo\": \"ERROR\", \"mensaje\": \"Ronda no procesada\" } }");
			using (var p = Entrar(r))
			{
				// OnJugar sends confirmarVisionRondaProcesada; after the error the cup is still
				// shown.
				p.Ejecutar("enviar StateManager/GUILigas OnCambiarPanel 1\nframes 3\nenviar StateManager/GUILigas OnJugar\nframes 10");
				Assert.Contains(p.Peticiones, x => x["task"] == "confirmarVisionRondaProcesada");
				Assert.Contains("StateManager/GUILigas/lbNombreLiga \"Copa Ribera\"", p.Ver());
				// acabada la copa el servidor no manda más partidos
				File.WriteAllText(ronda, "{ \"estado\": 0, \"error\": null, \"datos\": { \"resultados\": {}, \"equiposactualizados\": [], \"ofertas\": [] } }");
				// The answer file is rewritten while the game runs, so the next OnJugar gets an
				// empty success and the league name comes back.
				p.Ejecutar("enviar StateManager/GUILigas OnJugar\nframes 10");
				Assert.Contains("StateManager/GUILigas/lbNombreLiga \"Liga Ribera\"", p.Ver());
			}
		}

		[Fact]
		public void LaOfertaPremiumDeFinDeTemporadaCuestaEscudosYLlevaALaNuevaTemporada()
		{
			// Only offers are pending; 20 frames bring up GUIOferta and its first message.
			using (var p = Entrar(ConLiga(l => l["ofertaspendientes"] = JArray.Parse("[" + Oferta + "]"))))
			{
				p.Ejecutar("frames 20");
				string v = p.Ver();
				Assert.Contains("StateManager/GUIOferta/PanelGUI/PanelOfertaSimple/Panel/LabelNombre \"Club Premium\"", v);
				// The premium offer's cost of 5 shields shows on the button and in the first
				// message.
				Assert.Contains("btnAceptarEscudos/lbCosteOfertaPremium \"5\"", v);
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Club Premium te ficha por 5 escudos\"", v);

				// Each OnAceptar dismisses one message in turn: the manager's advice, then, after
				// GUIOferta OnAceptar, a confirmation to sign.
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5");
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Tu mánager: con Club Premium subes de división\"", p.Ver());
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5\nenviar StateManager/GUIOferta OnAceptar\nframes 5");
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"¿Fichar por Club Premium?\"", p.Ver());
				// Confirming sends seleccionarOferta with club 9 and aceptado 1; shields fall from
				// 10 to 5, season 3 starts and Config.Cuenta switches to the new club.
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 40");
				var enviado = p.Peticion("ligas", "seleccionarOferta");
				Assert.Equal(("9", "1"), (enviado["idequiponuevo"], enviado["aceptado"]));
				v = p.Ver();
				Assert.Contains("BarraRecursos/ValorEscudos \"5\"", v);
				Assert.Contains(Liga + "Temporada/lbTemporada \"TEMPORADA 3\"", v);
				Assert.Equal("Club Premium", Config.Cuenta.equipoactual.nombreequipo);
			}
		}

		[Fact]
		public void SinEscudosParaLaOfertaPremiumOfreceComprarlosYNoFicha()
		{
			// The cost is raised to 50, above the player's 10 shields.
			using (var p = Entrar(ConLiga(l => l["ofertaspendientes"] = JArray.Parse("[" + Oferta.Replace("'costeescudos': 5", "'costeescudos': 50") + "]"))))
			{
				// The same message chain now ends in ESCUDOS INSUFICIENTES, with no
				// seleccionarOferta sent and the shields unchanged.
				p.Ejecutar("frames 20\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5\nenviar StateManager/GUIOferta OnAceptar\nframes 5\n"
					+ "enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 10");
				Assert.Contains("MensajeBasico/widgetsMensajes/lbTitulo \"ESCUDOS INSUFICIENTES\"", p.Ver());
				Assert.DoesNotContain(p.Peticiones, x => x["task"] == "seleccionarOferta");
				Assert.Equal(10, DatosJugador.Jugador.recursos.escudos);
			}
		}

		[Fact]
		public void RechazarLaOfertaSeQuedaEnElEquipoActual()
		{
			using (var p = Entrar(ConLiga(l => l["ofertaspendientes"] = JArray.Parse("[" + Oferta + "]"))))
			{
				// OnAtras asks whether to stay with "Equipo"; accepting sends the current club id
				// 1 with aceptado 0, loads Retos and leaves the shields at 10.
				p.Ejecutar("frames 20\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5\nenviar StateManager/GUIOferta OnAtras\nframes 5");
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"¿Seguir en Equipo?\"", p.Ver());
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 40");
				var enviado = p.Peticion("ligas", "seleccionarOferta");
				Assert.Equal(("1", "0"), (enviado["idequiponuevo"], enviado["aceptado"]));
				Assert.Equal("Retos", StateManager.loadedLevelName);
				Assert.Equal(10, DatosJugador.Jugador.recursos.escudos);
			}
		}

		[Fact]
		public void AbandonarLaLigaPideConfirmacionYMuestraLaNueva()
		{
			// la liga del club nuevo no tiene la división que se ve
			string nueva = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/ligas/setAbandonarLiga.json"));
			// Both iddivision and idmidivision in the abandon answer are changed from 1 to 5 by
			// text replacement.
			using (var p = Entrar(Partida.Respuestas(("ligas/setAbandonarLiga", nueva.Replace("\"iddivision\": 1,", "\"iddivision\": 5,").Replace("\"idmidivision\": 1", "\"idmidivision\": 5")))))
			{
				// OnAbandonar asks for confirmation; after accepting, setAbandonarLiga carries
				// league 3 and the screen shows the new league and its standings.
				p.Ejecutar("enviar " + Liga + "Temporada OnAbandonar\nframes 3");
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"¿Seguro que quieres abandonar la liga?\"", p.Ver());
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 10");
				Assert.Equal("3", p.Peticion("ligas", "setAbandonarLiga")["idliga"]);
				string v = p.Ver();
				Assert.Contains("StateManager/GUILigas/lbNombreLiga \"Liga Costa\"", v);
				Assert.Contains(Liga + "Clasificacion/grListado/EquipoLiga(Clone)/lbNombre \"Puerto Azul\"", v);
			}
		}
	}
}
