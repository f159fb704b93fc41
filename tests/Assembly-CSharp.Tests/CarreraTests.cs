/*
 * Plays the career scene of a fresh Partida per test through command scripts. Each test then
 * checks the Ver dump, where each line is an object path with its label text or icon name, and the
 * requests sent, read with Peticion(section, task) or Peticiones. The constants hold those
 * scripts. Respuestas and Bloqueada edit one canned answer file by plain text replacement and give
 * a Partida the answer directory to start from.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// La escena Carrera (escenas/Carrera.json) desde el arranque: Login, Home y la barra de menú.
	// La carrera del servidor sustituto: España (Madrid con su jefe pendiente, Barcelona a medias) y Francia (París, Lyon).
	public class CarreraTests
	{
		/// <summary>
		/// The login steps of Partida.Entrar, then the menu bar's career button, each followed by
		/// twenty frames; every test starts with it.
		/// </summary>
		const string ACarrera = Partida.Entrar + "frames 20\nenviar BarraMenu/btnCarrera OnClick\nframes 20";
		const string Mapa = "StateManager/GUICarrera/PanelGUI/";
		/// <summary>
		/// Jobs in this list are named by position, so 0 is the first job, and Trabajar always
		/// picks it.
		/// </summary>
		const string Trabajos = "StateManager/GUICiudad/PanelGUI/pnPanelTrabajos/grListaTrabajos/";
		const string Trabajar = "enviar " + Trabajos + "0 Trabajar\nframes 60";
		/// <summary>
		/// Each press moves the results screen to its next panel. The second test walks them in
		/// order: unlocked job, country, city, new level, then points to spend.
		/// </summary>
		const string Siguiente = "enviar StateManager/GUIResultadosTrabajo/widgets/vtNormal/btnSiguiente OnClick\nframes 40";
		// el partido del jefe como en RetosTests: gana la jugada 1 y pierde la 2 (1-1); queda lanzar o no el balón a la olla
		const string Jefe = "enviar StateManager/GUISeleccionarRival GoPlayChallenge\nframes 150\nenviar StateManager/GUIAlineacion Continuar\nframes 300\n"
			+ "enviar StateManager/JugarReto SeleccionarOpcion1\nframes 300\nenviar StateManager/JugarReto SeleccionarOpcion2\nframes 400\n";
		const string Desbloqueo = "StateManager/GUIResultadosTrabajo/widgets/vtNormal/plDesbloqueos/";

		/// <summary>
		/// Spain is expanded first because its cities are listed only once it is open. The first
		/// Maximizar on a city expands its marker and the second enters GUICiudad.
		/// </summary>
		static string Abrir(string ciudad)
		{
			return $"enviar {Mapa}ES Maximizar\nframes 2\nenviar {Mapa}{ciudad} Maximizar\nframes 2\nenviar {Mapa}{ciudad} Maximizar\nframes 5";
		}

		static string Respuestas(string fichero, string de, string a)
		{
			// Reads respuestas/<fichero>.json beside the test binaries and swaps every occurrence
			// of de for a. If de is absent, the text passes on unchanged and the edit is silently
			// lost.
			string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas", fichero + ".json"));
			return Partida.Respuestas((fichero, json.Replace(de, a)));
		}

		// la cuenta en el test A/B de la carrera bloqueada: el país siguiente se paga con escudos si quedan jefes
		static string Bloqueada()
		{
			// Adds the flag list as a new property right after "alta": false in the login answer.
			return Respuestas("registro/setLogin", "\"alta\": false", "\"alta\": false, \"flagstestsab\": [\"TestAB_CarreraBloqueada_1_4_0\"]");
		}

		[Fact]
		public void ElMapaMuestraLosPaisesYSusCiudadesYAbreUna()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(ACarrera);
				// Entering the map requests the career from the server.
				Assert.Contains(p.Peticiones, x => x["task"] == "getCarrera");
				string mapa = p.Ver();
				Assert.Contains(Mapa + "ES/btnMinimizado/lbNombreIcono \"ESPAÑA\"", mapa);
				Assert.Contains(Mapa + "FR/btnMinimizado/spIcono <mini-bocadillo-bloqueado>", mapa);
				Assert.DoesNotContain(Mapa + "Madrid/btnMinimizado", mapa);

				p.Ejecutar($"enviar {Mapa}ES Maximizar\nframes 2\nenviar {Mapa}Madrid Maximizar\nframes 2");
				mapa = p.Ver();
				Assert.Contains("ElementosCarrera/Titulo \"ESPAÑA\"", mapa);
				Assert.Contains(Mapa + "Madrid/btnMaximizado/lbProgreso \"66%\"", mapa);
				Assert.Contains(Mapa + "Barcelona/btnMinimizado/spIcono <mini-bocadillo-actual>", mapa);
				Assert.Contains(Mapa + "Madrid/Segmento_Madrid_0", mapa);

				// un toque en el mapa sin arrastrar vuelve a minimizar la ciudad
				p.Ejecutar("enviar StateManager/GUICarrera/ElementosCarrera/MapaScroll OnPress True\n"
					+ "enviar StateManager/GUICarrera/ElementosCarrera/MapaScroll OnPress False\nframes 2");
				Assert.Contains(Mapa + "Madrid/btnMinimizado/lbNombreIcono \"Madrid\"", p.Ver());

				p.Ejecutar($"enviar {Mapa}Barcelona Maximizar\nframes 2\nenviar {Mapa}Barcelona Maximizar\nframes 5");
				string ciudad = p.Ver();
				Assert.Contains("GUICiudad/PanelGUI/Titulo \"BARCELONA\"", ciudad);
				Assert.Contains(Trabajos + "0/widgets/lbNombre \"JUGAR EN LA PLAYA\"", ciudad);
				// Barcelona offers a single job, so there is no entry 1.
				Assert.DoesNotContain(Trabajos + "1", ciudad);
			}
		}

		[Fact]
		public void UnTrabajoGastaEnergiaDaRecompensasSubeDeNivelYAlAcabarLaCiudadAbreElSiguientePais()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(ACarrera + "\n" + Abrir("Barcelona") + "\n" + Trabajar);
				// Peticion(section, task) gives the fields of that request; 201 is the job
				// Trabajar picked in Barcelona.
				Assert.Equal("201", p.Peticion("carrera", "setAvanzarTrabajo")["idtrabajo"]);
				string r = p.Ver();
				Assert.Contains("Recompensas(Clone)/lbDinero \"+50\"", r);
				Assert.Contains("Recompensas(Clone)/lbCreditosBolsa \"+20\"", r);
				Assert.Contains("Recompensas(Clone)/lbProgreso \"100\n%\"", r);
				// The canned energiaactual is 10, the value the last test rewrites, so 8/12 means
				// the job took 2 energy.
				Assert.Contains("BarraRecursos/ValorEnergia \"8/12\"", r);

				p.Ejecutar(Siguiente);
				Assert.Contains(Desbloqueo + "lbElementosDesbloqueado \"Jugar en la playa\"", p.Ver());
				p.Ejecutar(Siguiente);
				Assert.Contains(Desbloqueo + "lbElementosDesbloqueado \"Francia\"", p.Ver());
				p.Ejecutar(Siguiente);
				Assert.Contains(Desbloqueo + "lbElementosDesbloqueado \"París\"", p.Ver());
				p.Ejecutar(Siguiente);
				Assert.Contains("plSubidaNivel/lbNivelSubido \"NIVEL 2\"", p.Ver());
				p.Ejecutar(Siguiente);
				Assert.Contains("widgets/vtMejora/lbPuntos \"+3\"", p.Ver());

				// One point put into attack is sent inside the JSON text of the puntos field, and
				// the city list then starts with the boss.
				p.Ejecutar("enviar StateManager/GUIResultadosTrabajo/widgets/vtMejora AumentarAtaque\nenviar StateManager/GUIResultadosTrabajo/widgets/vtMejora Aceptar\nframes 10");
				Assert.Contains("\"ataque\":1", p.Peticion("skills", "setPuntos")["puntos"]);
				Assert.Equal("GUICiudad", StateManager.Instance.currentState);
				Assert.Contains(Trabajos + "0/widgets/lbNombre \"JEFE DE BARCELONA\"", p.Ver());
			}
		}

		[Fact]
		public void ConElPaisSiguienteBloqueadoSePagaConEscudosYSeSigueEnEl()
		{
			using (var p = new Partida(Bloqueada()))
			{
				p.Ejecutar(ACarrera + "\n" + Abrir("Barcelona") + "\n" + Trabajar + "\n" + Siguiente + "\n" + Siguiente + "\n" + Siguiente);
				p.Ejecutar("enviar StateManager/GUIResultadosTrabajo OnContinuar\nframes 10"); // lo que hace Aceptar en el panel de puntos
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Te quedan jefes en España. ¿Pagas 6 escudos para seguir en el siguiente país?\"", p.Ver());

				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 20");
				// Accepting the message pays and unlocks country 1 before the results screen moves
				// on to France.
				Assert.Equal("1", p.Peticion("carrera", "setDesbloquearPais")["idpais"]);
				Assert.Contains(Desbloqueo + "lbElementosDesbloqueado \"Francia\"", p.Ver());
				p.Ejecutar(Siguiente + "\n" + Siguiente);
				Assert.Contains("GUICiudad/PanelGUI/Titulo \"PARÍS\"", p.Ver());
				Assert.Contains("BarraRecursos/ValorEscudos \"4\"", p.Ver());

				p.Ejecutar(Trabajar);
				Assert.Equal("301", p.Peticion("carrera", "setAvanzarTrabajo")["idtrabajo"]);
			}
		}

		[Fact]
		public void DesdeElMapaRecienEntradoTambienSePagaElPaisBloqueado()
		{
			string r = Bloqueada();
			// The edit must come before new Partida, which reads this directory; it raises
			// intentosrealizados from 1 to 2 in the answers Bloqueada prepared.
			string carrera = File.ReadAllText(Path.Combine(r, "carrera/getCarrera.json"));
			File.WriteAllText(Path.Combine(r, "carrera/getCarrera.json"), carrera.Replace("\"intentosrealizados\": 1", "\"intentosrealizados\": 2"));
			using (var p = new Partida(r))
			{
				// Expanding FR on the fresh map brings up the payment message straight away, and
				// OnAceptar pays it.
				p.Ejecutar(ACarrera + $"\nenviar {Mapa}FR Maximizar\nframes 5\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 20");
				Assert.Equal("1", p.Peticion("carrera", "setDesbloquearPais")["idpais"]);
				Assert.Contains(Desbloqueo + "lbElementosDesbloqueado \"Francia\"", p.Ver());
			}
		}

		[Fact]
		public void ElJefeDeLaCiudadSeJuegaYSuVictoriaCompletaLaCiudad()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(ACarrera + "\n" + Abrir("Madrid"));
				Assert.Contains(Trabajos + "0/widgets/lbNombre \"JEFE DE MADRID\"", p.Ver());
				p.Ejecutar(Trabajar);
				Assert.Contains("GUISeleccionarRival/PanelGUI/LabelOponente \"CAPITÁN DE MADRID\"", p.Ver());

				// After the 1-1 of Jefe, OnBalonALaOlla turns the match into a win; 102, Madrid's
				// boss job, goes to both getPartido and setPartido.
				p.Ejecutar(Jefe + "enviar StateManager/JugarReto OnBalonALaOlla\nframes 500");
				Assert.Equal("102", p.Peticion("carrera", "getPartido")["idtrabajo"]);
				Assert.Equal("102", p.Peticion("carrera", "setPartido")["idtrabajo"]);
				Assert.Contains("GUIFinalReto/PanelGUI/LabelResultadoFinal \"VICTORIA\"", p.Ver());

				p.Ejecutar("enviar StateManager/GUIFinalReto GoContinuar\nframes 60");
				Assert.Contains("plDesbloqueos/lbElementosDesbloqueado \"Madrid\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIExtrasFinalReto OnContinuar\nframes 30\nenviar StateManager/GUIExtrasFinalReto OnContinuar\nframes 30");
				Assert.Equal("GUICarrera", StateManager.Instance.currentState);
				Assert.Contains(Mapa + "Madrid/btnMinimizado/spIcono <mini-bocadillo-completado>", p.Ver());
				Assert.Equal(7, DatosJugador.Jugador.recursos.escudos);
			}
		}

		[Fact]
		public void ElJefeNoGanadoVuelveALaCiudadDeSuTrabajo()
		{
			using (var p = new Partida())
			{
				// Without OnBalonALaOlla, the 510 frames end the 1-1 as a draw.
				p.Ejecutar(ACarrera + "\n" + Abrir("Madrid") + "\n" + Trabajar + "\n" + Jefe + "frames 510");
				Assert.Contains("GUIFinalReto/PanelGUI/LabelResultadoFinal \"EMPATE\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIFinalReto GoContinuar\nframes 60");
				Assert.Equal("GUICiudad", StateManager.Instance.currentState);
				Assert.Contains("GUICiudad/PanelGUI/Titulo \"MADRID\"", p.Ver());
				// Back in the city, the current job id is -1 and no job progress was sent for the
				// lost boss.
				Assert.Equal(-1, Retos.IdTrabajo);
				Assert.DoesNotContain(p.Peticiones, x => x["task"] == "setAvanzarTrabajo");
			}
		}

		[Fact]
		public void ElJefeNoGanadoTrasUnTrabajoNoVuelveALasRecompensasDelTrabajo()
		{
			using (var p = new Partida())
			{
				// This runs Barcelona's job, its five result panels and the points panel. Trabajar
				// then picks the boss (202), and the match ends in a draw.
				p.Ejecutar(ACarrera + "\n" + Abrir("Barcelona") + "\n" + Trabajar + "\n" + Siguiente + "\n" + Siguiente + "\n" + Siguiente + "\n" + Siguiente + "\n" + Siguiente
					+ "\nenviar StateManager/GUIResultadosTrabajo/widgets/vtMejora Aceptar\nframes 10\n" + Trabajar + "\n" + Jefe + "frames 510\nenviar StateManager/GUIFinalReto GoContinuar\nframes 60");
				Assert.Equal("202", p.Peticion("carrera", "setPartido")["idtrabajo"]);
				string v = p.Ver();
				Assert.Contains("GUICiudad/PanelGUI/Titulo \"BARCELONA\"", v);
				Assert.DoesNotContain("GUIResultadosTrabajo/widgets/vtNormal", v);
			}
		}

		[Fact]
		public void SinEnergiaElTrabajoOfreceRecargarYNoSeHace()
		{
			// Energy 1, below the 2 the job took in the second test, so the job is refused.
			using (var p = new Partida(Respuestas("home/getRecursos", "\"energiaactual\": 10", "\"energiaactual\": 1")))
			{
				p.Ejecutar(ACarrera + "\n" + Abrir("Barcelona") + "\n" + Trabajar);
				Assert.Contains("MensajeBasico/widgetsMensajes/lbTitulo \"ENERGÍA INSUFICIENTE\"", p.Ver());
				Assert.DoesNotContain(p.Peticiones, x => x["task"] == "setAvanzarTrabajo");
				Assert.Equal("GUICiudad", StateManager.Instance.currentState);
			}
		}
	}
}
