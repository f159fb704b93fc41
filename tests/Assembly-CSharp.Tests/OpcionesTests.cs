/*
 * Plays the game from start-up through login to the options menu and then through each of its
 * screens: a Partida is fed text commands ("enviar path Method", "escribir path text", "frames n")
 * through Ejecutar, and each test checks the Ver scene dump, StateManager's current state,
 * PlayerPrefs, or the requests the server recorded. Opciones gives a game that is already on the
 * options screen, Partida.Respuestas swaps single server replies for error cases, and Consola
 * captures what is written to the console, such as opened links. Each game sits in a using block,
 * so it is disposed when the test ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// Opciones desde el arranque: Login -> Home -> barra de menú "Opciones" (menú, mi cuenta, enlazar cuenta, códigos, soporte, acerca de).
	public class OpcionesTests
	{
		/// <summary>
		/// Partida.Entrar ends on the login click with no frames, so 30 frames let the login finish
		/// before the options button is clicked, and 30 more let the menu open.
		/// </summary>
		const string Entrar = Partida.Entrar + "frames 30\nenviar BarraMenu/btnOpciones OnClick\nframes 30";
		/// <summary>
		/// Closes the basic message popup that several actions raise; the five frames give the
		/// popup time to go away.
		/// </summary>
		const string Aceptar = "enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5";

		/// <summary>
		/// The returned game is already on the options screen; callers own it and must dispose it.
		/// </summary>
		static Partida Opciones(string respuestas = null)
		{
			var p = new Partida(respuestas);
			p.Ejecutar(Entrar);
			return p;
		}

		// lo que la partida escribe en la consola (Application.OpenURL escribe "OpenURL: ...")
		static string Consola(Action a)
		{
			// Console.Out is put back in finally, so a failing action cannot leave later output
			// going to this writer.
			TextWriter antes = Console.Out;
			var s = new StringWriter();
			Console.SetOut(s);
			try { a(); } finally { Console.SetOut(antes); }
			return s.ToString();
		}

		[Fact]
		public void ElMenuLlegaACadaPantallaYAbreLosEnlacesDeLaConfig()
		{
			using (var p = Opciones())
			{
				Assert.Contains("StateManager/GUIOpciones/PanelGUI/Principal/btnMiCuenta \"Mi cuenta\"", p.Ver());
				// Each pass opens one sub-screen, checks that StateManager moved to "GUI" + name,
				// and then sends OnVolver, so the next pass starts from options again.
				foreach (string s in new[] { "MiCuenta", "CodigosPromocionales", "Soporte", "About" })
				{
					p.Ejecutar($"enviar StateManager/GUIOpciones On{s}\nframes 5");
					Assert.Equal("GUI" + s, StateManager.Instance.currentState);
					p.Ejecutar($"enviar StateManager/GUI{s} OnVolver\nframes 5");
				}
				// Each of the four link buttons raises a message that Aceptar confirms; only the
				// lines starting with "OpenURL" are kept.
				string salida = Consola(() => p.Ejecutar(string.Join("\n", new[] { "Ayuda", "AvisoLegal", "Politica", "BasePemios" }
					.Select(m => $"enviar StateManager/GUIOpciones On{m}\nframes 5\n{Aceptar}"))));
				// The links must appear in the same order as the buttons were pressed; Trim drops
				// a trailing '\r' left over from splitting on '\n'.
				Assert.Equal(new[] { "ayuda", "aviso-legal", "privacidad", "bases" }.Select(x => "OpenURL: http://balf.example/es/" + x),
					salida.Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));
			}
		}

		[Fact]
		public void LasNoticiasYLosFansSeVenDesdeOpcionesVuelvenAlMenuYUnaVisitaVaACasa()
		{
			using (var p = Opciones())
			{
				// News and fans both close back to GUIOpciones, which shows they return to the
				// screen they were opened from.
				p.Ejecutar("enviar StateManager/GUIOpciones OnNews\nframes 10");
				Assert.Contains("StateManager/GUINews/PanelGUI/Noticia1/Titulo \"Empieza la liga\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUINews OnCerrar\nframes 5");
				Assert.Equal("GUIOpciones", StateManager.Instance.currentState);
				const string fans = "enviar StateManager/GUIOpciones OnFans\nframes 10";
				p.Ejecutar(fans);
				Assert.Contains("StateManager/GUIFans/PanelGUI/grFans/3/nombre \"Luis\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIFans OnCerrar\nframes 5");
				Assert.Equal("GUIOpciones", StateManager.Instance.currentState);
				// The fans command is reused to reopen the list, and row 2 is then visited, which
				// lands on that fan's visit screen.
				p.Ejecutar(fans + "\nenviar StateManager/GUIFans/PanelGUI/grFans/2 OnVisitar\nframes 40");
				Assert.Contains("GUIPrincipalVisitas/PanelGUI/lbTitulo \"VISITA A ANA\"", p.Ver());
			}
		}

		[Fact]
		public void UnaVisitaQueElServidorRechazaAvisaYLlevaALosFansDeOpciones()
		{
			// The reply has estado 0 and an error object, which the game treats as a refused
			// visit.
			string r = Partida.Respuestas(("fans/getDatosVisita", "{ \"estado\": 0, \"error\": { \"codigo\": 3, \"titulo\": \"Visita\", \"mensaje\": \"No se pudo visitar\" } }"));
			using (var p = new Partida(r))
			{
				// Here the fans list is reached from the main screen after closing the news, not
				// from options.
				p.Ejecutar(Partida.Entrar + "frames 30\nenviar StateManager/GUINews OnCerrar\nframes 10\nenviar StateManager/GUIPrincipal OnFans\nframes 10\n"
					+ "enviar StateManager/GUIFans/PanelGUI/grFans/2 OnVisitar\nframes 40");
				// After the refusal the loaded level is Opciones, and the error message shows over
				// the fans list, which still has row 2, "Ana".
				Assert.Equal("Opciones", StateManager.loadedLevelName);
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"No se pudo visitar\"", p.Ver());
				Assert.Contains("StateManager/GUIFans/PanelGUI/grFans/2/nombre \"Ana\"", p.Ver());
			}
		}

		[Fact]
		public void MiCuentaCambiaSonidoEIdiomaBorraLaCacheYCierraLaSesion()
		{
			using (var p = Opciones())
			{
				// One click on the sound checkbox turns sound on, and the choice is stored as 1
				// under volumen_sonidos.
				p.Ejecutar("enviar StateManager/GUIOpciones OnMiCuenta\nframes 5\nenviar StateManager/GUIMiCuenta/PanelGUI/cbSonido OnClick\nframes 2");
				Assert.Contains("lbSonidos \"SONIDO SÍ\"", p.Ver());
				Assert.Equal(1, PlayerPrefs.GetInt("volumen_sonidos"));

				// Choosing English sends setIdioma with "en" and relabels texts both inside Mi
				// cuenta and on the menu bar outside it.
				p.Ejecutar("enviar StateManager/GUIMiCuenta OnAbrirSelectorIdiomas\nframes 5\nenviar Root_FullScreen/MensajeSelector/Lista/tbOpciones/English OnClick\nframes 5");
				Assert.Equal("en", p.Peticion("config", "setIdioma")["idioma"]);
				Assert.Contains("lbIdioma \"ENGLISH\"", p.Ver());
				Assert.Contains("lbCerrarSesion \"LOG OUT\"", p.Ver());
				Assert.Contains("BarraMenu/btnOpciones/Label \"Options\"", p.Ver());

				// Clearing the cache removes the PlayerPrefs key set just before.
				p.Ejecutar("enviar StateManager/GUIMiCuenta OnBorrarCache\nframes 2");
				Assert.False(PlayerPrefs.HasKey("volumen_sonidos"));

				// Logout asks for confirmation; after Aceptar, 30 frames let setLogout go out and
				// the login screen load.
				p.Ejecutar("enviar StateManager/GUIMiCuenta OnLogout\nframes 5\n" + Aceptar + "\nframes 30");
				Assert.NotNull(p.Peticion("registro", "setLogout"));
				Assert.Null(Config.Cuenta);
				Assert.Contains("StateManager/GUILoginSelect/PanelGUI/BotonPRINOTRA \"Entrar con tu cuenta PRINOTRA\"", p.Ver());
				// la respuesta del logout trae los textos de la portada: al volver a entrar sigue habiendo textos para todo
				p.Ejecutar(Partida.Entrar + "frames 30\nenviar StateManager/GUINews OnCerrar\nframes 10");
				// The label reads "Casa", in Spanish again, even though English was chosen before
				// the logout, and no text in the dump contains "[*".
				Assert.Contains("BarraMenu/btnHome/Label \"Casa\"", p.Ver());
				Assert.DoesNotContain("[*", p.Ver());
			}
		}

		[Fact]
		public void UnInvitadoEnlazaSuCuentaPRINOTRAYSinUsuarioNoSeEnvia()
		{
			// The default login reply is copied with cuentaanonima switched to true, so the player
			// logs in as a guest.
			string r = Partida.Respuestas(("registro/setLogin", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/registro/setLogin.json"))
				.Replace("\"cuentaanonima\": false", "\"cuentaanonima\": true")));
			using (var p = Opciones(r))
			{
				p.Ejecutar("enviar StateManager/GUIOpciones OnMiCuenta\nframes 5");
				Assert.Contains("GUIMiCuenta/PanelGUI/bloquePromoPRINOTRAAccount", p.Ver());
				// OnLogin with both fields empty must send no link request.
				p.Ejecutar("enviar StateManager/GUIMiCuenta OnPromo\nframes 5\nenviar StateManager/GUIEnlazarPRINOTRAAccount OnLogin\nframes 5");
				Assert.DoesNotContain(p.Peticiones, x => x.GetValueOrDefault("task") == "setEnlazarPRINOTRA");

				p.Ejecutar("escribir StateManager/GUIEnlazarPRINOTRAAccount/PanelGUI/Usuario pepe\nescribir StateManager/GUIEnlazarPRINOTRAAccount/PanelGUI/Password secreto\n" +
					"enviar StateManager/GUIEnlazarPRINOTRAAccount OnLogin\nframes 5");
				Assert.Equal("pepe", p.Peticion("registro", "setEnlazarPRINOTRA")["usuario"]);
				// The password is sent as a 32-character hex digest, not as it was typed.
				Assert.Equal("e201994dca9320fc94336603b1cfc970", p.Peticion("registro", "setEnlazarPRINOTRA")["contrasena"]);
				Assert.Contains("lbMensaje \"Tu jugador ya está en tu cuenta PRINOTRA\"", p.Ver());
				// After linking the player stays on Mi cuenta and the account is no longer
				// anonymous.
				Assert.Equal("GUIMiCuenta", StateManager.Instance.currentState);
				Assert.False(Config.Cuenta.cuentaanonima);
			}
		}

		[Fact]
		public void UnCodigoPromocionalDaSuRecompensaYSinCodigoNoSeEnvia()
		{
			using (var p = Opciones())
			{
				// Accepting with an empty code sends nothing to the cupones section.
				p.Ejecutar("enviar StateManager/GUIOpciones OnCodigosPromocionales\nframes 5\nenviar StateManager/GUICodigosPromocionales OnAceptar\nframes 5");
				Assert.DoesNotContain(p.Peticiones, x => x.GetValueOrDefault("seccion") == "cupones");

				p.Ejecutar("escribir StateManager/GUICodigosPromocionales/PanelGUI/PanelCodigo/inCodigo REGALO\nenviar StateManager/GUICodigosPromocionales OnAceptar\nframes 5");
				Assert.Equal("REGALO", p.Peticion("cupones", "setCanjearCupon")["codigo"]);
				string ver = p.Ver();
				Assert.Contains("MensajeObtencion/widgets/lbTitulo \"Código canjeado\"", ver);
				Assert.Contains("widgetsRecompensas/Escudos/lbEscudos \"+5\"", ver);
				Assert.Contains("widgetsRecompensas/Creditos/lbCreditos \"+100\"", ver);
				// The rewards shown come from the default reply, and the code field is emptied
				// afterwards ("[]" shows the field's text).
				Assert.Contains("PanelCodigo/inCodigo []", ver);
			}
		}

		[Fact]
		public void UnCodigoQueElServidorRechazaMuestraSuMensajeYDejaVolverAEscribir()
		{
			string r = Partida.Respuestas(("cupones/setCanjearCupon", """{ "estado": 0, "error": { "codigo": 2, "titulo": "ERROR", "mensaje": "Ese código ya se ha usado" } }"""));
			using (var p = Opciones(r))
			{
				p.Ejecutar("enviar StateManager/GUIOpciones OnCodigosPromocionales\nframes 5\n" +
					"escribir StateManager/GUICodigosPromocionales/PanelGUI/PanelCodigo/inCodigo USADO\nenviar StateManager/GUICodigosPromocionales OnAceptar\nframes 5");
				string ver = p.Ver();
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Ese código ya se ha usado\"", ver);
				// The rejected code stays in the field so it can be edited, and no waiting panel
				// is left open.
				Assert.Contains("PanelCodigo/inCodigo [USADO]", ver);
				Assert.DoesNotContain("PanelEspera", ver);
			}
		}

		[Fact]
		public void ElTicketDeSoporteLlevaElUltimoErrorYSinEmailValidoNoSeEnvia()
		{
			// un país nulo en la carrera: el script lanza una excepción, PRINOTRADebug (registrado al arrancar) la guarda y lleva a FatalError
			using (var p = new Partida(Partida.Respuestas(("carrera/getCarrera", "{\"estado\":0,\"error\":null,\"datos\":{\"paises\":[null]}}")), "Preloader"))
			{
				// Entering the career makes the script throw on the null country, and the game
				// moves to FatalError with the exception text saved under LastError.
				p.Ejecutar(Partida.Entrar + "frames 20\nenviar BarraMenu/btnCarrera OnClick\nframes 20");
				Assert.Equal("FatalError", Application.loadedLevelName);
				Assert.Equal("NullReferenceException: Object reference not set to an instance of an object.", PlayerPrefs.GetString("LastError"));
				// se reintenta y se pide soporte
				p.Ejecutar("enviar FatalError Reboot\nframes 5\n" + Entrar + "\nenviar StateManager/GUIOpciones OnSoporte\nframes 5\n" +
					"escribir StateManager/GUISoporte/PanelGUI/inEmail pepe@correo\nenviar StateManager/GUISoporte OnAceptar\nframes 5");
				// "pepe@correo" has no dot after the @, so the form refuses it with a message and
				// sends nothing.
				Assert.Contains("lbMensaje \"Escribe un email válido\"", p.Ver());
				// Only requests after this count are searched, so older requests cannot be taken
				// for the ticket.
				int enviadas = p.Peticiones.Count;

				p.Ejecutar(Aceptar + "\nescribir StateManager/GUISoporte/PanelGUI/inEmail pepe@correo.es\nescribir StateManager/GUISoporte/PanelGUI/inAsunto No entro\n" +
					"escribir StateManager/GUISoporte/PanelGUI/plCategoria PAGOS\n" +
					"enviar StateManager/GUISoporte OnAceptar\nframes 5");
				// Single fails if no new request has a description, or if more than one does.
				var ticket = p.Peticiones.Skip(enviadas).Single(x => x.ContainsKey("description"));
				Assert.Equal("pepe@correo.es", ticket["email"]);
				Assert.Equal("No entro", ticket["subject"]);
				// The description carries the chosen category, the saved error, the method in its
				// stack trace, and the last request and response made before the crash.
				Assert.Contains("TIPO DE INCIDENCIA: PAGOS", ticket["description"]);
				Assert.Contains("LAST_ERROR: NullReferenceException: Object reference not set to an instance of an object.", ticket["description"]);
				Assert.Contains("Carrera.RevincularPaises()", ticket["description"]);
				Assert.Matches("LAST_REQUEST: .*task=getCarrera", ticket["description"]);
				Assert.Contains("LAST_RESPONSE: {\"estado\":0,\"error\":null,\"datos\":{\"paises\":[null]}}", ticket["description"]);
				Assert.Contains("lbMensaje \"Hemos recibido tu consulta\"", p.Ver());
				Assert.Equal("GUIOpciones", StateManager.Instance.currentState);
				// Once the ticket is sent the saved error is removed from PlayerPrefs.
				Assert.False(PlayerPrefs.HasKey("LastError"));
			}
		}

		[Fact]
		public void AcercaDeMuestraLaVersionYAbreLaWeb()
		{
			using (var p = Opciones())
			{
				p.Ejecutar("enviar StateManager/GUIOpciones OnAbout\nframes 5");
				Assert.Contains("StateManager/GUIAbout/PanelGUI/LabelVersion \"1.2.28.0\"", p.Ver());
				// The web button shows a message; once Aceptar confirms it, the link is written to
				// the console.
				Assert.Contains("OpenURL: http://balf.example/es/", Consola(() => p.Ejecutar("enviar StateManager/GUIAbout OnIrAWeb\nframes 5\n" + Aceptar)));
			}
		}
	}
}
