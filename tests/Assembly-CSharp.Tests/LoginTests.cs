/*
 * Checks the login paths from a fresh start: account login with typed details, Facebook login, a
 * session closed by the server and direct scene loads. Each test builds a Partida, often with an
 * overridden answer, runs script commands and checks the recorded requests, the text dump, the
 * current state and the scenes loaded. Escenas only records loads made after it is called, so each
 * test calls it at the point from which loads should count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// Login, Preloader, FatalError y LoadScene desde el arranque (el arranque mismo: ArranqueTests).
	public class LoginTests
	{
		/// <summary>
		/// Waits for the login selection screen, then picks the account login.
		/// </summary>
		const string ConPRINOTRA = "frames 5\nenviar StateManager/GUILoginSelect OnPRINOTRALogin\nframes 5";
		const string Entrar = "escribir StateManager/GUILoginPRINOTRA/PanelGUI/ContenedorLogin/Usuario pepe\n"
			+ "escribir StateManager/GUILoginPRINOTRA/PanelGUI/ContenedorLogin/Password secreto\n"
			+ "enviar StateManager/GUILoginPRINOTRA OnLogin\nframes 10";

		// las escenas que el juego carga desde ahora, en orden (Home carga después las suyas)
		static List<string> Escenas()
		{
			// Wraps the current loader so each requested name is recorded before the previous
			// loader runs; the returned list keeps filling as the game loads scenes.
			var cargadas = new List<string>();
			var cargar = Engine.SceneLoader;
			Engine.SceneLoader = n => { cargadas.Add(n); cargar(n); };
			return cargadas;
		}

		[Fact]
		public void ConCuentaPRINOTRAEntraEnHomePorLaEscenaDeCarga()
		{
			using (var p = new Partida())
			{
				var escenas = Escenas();
				p.Ejecutar(ConPRINOTRA + "\n" + Entrar);
				// The user goes as typed, but the password field must equal the fixed value below,
				// and the account name comes from the server answer ("jugador"), not from the
				// typed user.
				Assert.Equal("pepe", p.Peticion("registro", "setLogin")["usuario"]);
				Assert.Equal("e201994dca9320fc94336603b1cfc970", p.Peticion("registro", "setLogin")["contrasena"]);
				Assert.Equal("jugador", Config.Cuenta.nombreusuario);
				Assert.Equal(new[] { "LoadScene", "Home" }, escenas.Take(2));
			}
		}

		[Fact]
		public void SinUsuarioSaleElAvisoDeLaPantallaYConContrasenaMalaElDelServidor()
		{
			string r = Partida.Respuestas(("registro/setLogin", """
				{ "estado": 0, "error": { "codigo": 3, "titulo": "ERROR", "mensaje": "Contraseña incorrecta" } }
				"""));
			using (var p = new Partida(r))
			{
				// Submitting with no user typed shows a screen message and sends no registro
				// request.
				p.Ejecutar(ConPRINOTRA + "\nenviar StateManager/GUILoginPRINOTRA OnLogin\nframes 2");
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Escribe tu nombre de usuario.\"", p.Ver());
				Assert.DoesNotContain(p.Peticiones, x => x["seccion"] == "registro");

				// With the error answer, the server's message is shown and the state stays on the
				// login form.
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5\n" + Entrar);
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Contraseña incorrecta\"", p.Ver());
				Assert.Equal("GUILoginPRINOTRA", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void ConFacebookEntraEnHome()
		{
			using (var p = new Partida())
			{
				var escenas = Escenas();
				p.Ejecutar("frames 5\nenviar StateManager/GUILoginSelect OnFacebookLogin\nframes 10");
				// The Facebook id is sent encrypted; decrypting it with the global key must give
				// "1".
				string idfb = p.Peticion("registro", "setFacebook")["user_fb"];
				Assert.Equal("1", PRINOTRA.CryptoManager.Decrypt(idfb, PRINOTRA.CryptoManager.GlobalKey));
				Assert.Equal(new[] { "LoadScene", "Home" }, escenas.Take(2));
			}
		}

		[Fact]
		public void LaSesionCerradaLlevaAFatalErrorYReintentarVuelveAEmpezar()
		{
			using (var p = new Partida(Partida.Respuestas(("registro/ping", """{ "estado": -9 }"""))))
			{
				p.Ejecutar(ConPRINOTRA + "\n" + Entrar);
				// Recording starts after the login, so the list begins with the error scene.
				var escenas = Escenas();
				// una petición cualquiera de después del login
				WebRequestManager.Instance.StartCoroutine(UtilidadesRedRegistro.Ping());
				p.Ejecutar("frames 3");
				Assert.Contains("FatalError/lbMensaje \"SE HA INICIADO UNA SESIÓN CON TU CUENTA EN OTRO DISPOSITIVO. SAL Y VUELVE A ENTRAR\"", p.Ver());

				// The whole list must be FatalError then Preloader, so Reboot loads only
				// Preloader.
				p.Ejecutar("enviar FatalError Reboot\nframes 5");
				Assert.Equal(new[] { "FatalError", "Preloader" }, escenas);
				Assert.Contains("StateManager/GUILoginSelect/PanelGUI/BotonPRINOTRA \"Entrar con tu cuenta PRINOTRA\"", p.Ver());
				// tras reintentar se vuelve a entrar en Home, aunque fuera la escena cargada antes del error
				p.Ejecutar(ConPRINOTRA + "\n" + Entrar);
				Assert.Equal(new[] { "FatalError", "Preloader", "LoadScene", "Home" }, escenas.Take(4));
			}
		}

		[Fact]
		public void CadaEstadoDelServidorLlevaASuEscena()
		{
			using (var p = new Partida())
			{
				p.Ejecutar("frames 5");
				var escenas = Escenas();
				// Three status codes, two loads: the whole list must equal Preloader then Login,
				// so one of the three calls loads no scene.
				GUILogin.ServerStCallback(1, ComunRed.ServerStatusCode.USER_BLOCKED, null);
				GUILogin.ServerStCallback(1, ComunRed.ServerStatusCode.USER_NOT_EXISTS, null);
				GUILogin.ServerStCallback(1, ComunRed.ServerStatusCode.OK, null);
				Assert.Equal(new[] { "Preloader", "Login" }, escenas);
			}
		}

		[Fact]
		public void LoadLevelPasaPorLaEscenaDeCarga()
		{
			using (var p = new Partida())
			{
				p.Ejecutar("frames 5");
				var escenas = Escenas();
				// LoadLevel for Home must load LoadScene first and then Home.
				p.Ejecutar("enviar StateManager LoadLevel Home\nframes 4");
				Assert.Equal(new[] { "LoadScene", "Home" }, escenas.Take(2));
			}
		}
	}
}
