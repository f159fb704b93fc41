/*
 * Exercises the background services started at boot. These are the ad providers chosen by the
 * config response, mobile pause and resume with local notifications, the session counter that asks
 * for a review, and the developer panel. Consola captures the console output of one script, so log
 * lines from the ad, analytics and Tapjoy code can be checked in order.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// Los trabajos de fondo desde el arranque (escena Preloader): anuncios, eventos del móvil y notificaciones, panel de desarrollo.
	public class FondoTests
	{
		const string Login = Partida.Entrar + "frames 30";

		// lo que la partida escribe en la consola mientras corren los comandos
		public static string Consola(Partida p, string comandos)
		{
			// The previous writer is restored in finally, so a failing script does not leave
			// Console.Out redirected for later tests.
			TextWriter antes = Console.Out;
			StringWriter consola = new StringWriter();
			Console.SetOut(consola);
			try { p.Ejecutar(comandos); }
			finally { Console.SetOut(antes); }
			return consola.ToString();
		}

		static Partida ConProveedor(string proveedor)
		{
			string config = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/config/getConfig.json"));
			// Puts the given provider name into the empty proveedorpublicidad field of the config
			// fixture.
			return new Partida(Partida.Respuestas(("config/getConfig", config.Replace("\"proveedorpublicidad\": \"\"", "\"proveedorpublicidad\": \"" + proveedor + "\""))));
		}

		[Fact]
		public void LosAnunciosSeMuestranAlCambiarDePantallaYALaTerceraSalidaSinCompraDeLaTienda()
		{
			using (var p = ConProveedor("chartboost"))
			{
				ChartboostAndroid.AnuncioDisponible = true;
				string consola = Consola(p, Login);
				Assert.Contains("[Chartboost] init", consola);
				Assert.Contains("[Tapjoy] RequestTapjoyConnect", consola);

				// la red de anuncios deja uno para la pantalla GUITienda (ninguna línea de src pone anuncios en cola)
				AdManager.Instance.QueueAd("GUITienda", "interstitial", "", false, 0, 0);
				// Two earlier exits without buying, so leaving the shop here is the third.
				PlayerPrefs.SetInt("Tienda_SalidasSinCompra", 2);
				consola = Consola(p, "frames 2\nenviar BarraMenu/btnTienda OnClick\nframes 40\nenviar BarraMenu/btnHome OnClick\nframes 10");
				Assert.Contains("[Chartboost] cacheInterstitial GUITienda", consola);
				Assert.Contains("[Chartboost] showInterstitial GUITienda", consola);
				Assert.Contains("[Chartboost] showInterstitial show", consola);
			}
		}

		[Fact]
		public void SinAnuncioDeTapjoyLaPantallaLoApuntaComoFalloYLoVuelveAPedir()
		{
			using (var p = ConProveedor("tapjoy"))
			{
				p.Ejecutar(Login);
				AdManager.Instance.QueueAd("GUITienda", "interstitial", "", false, 0, 0);
				string consola = Consola(p, "frames 2\nenviar BarraMenu/btnTienda OnClick\nframes 40");
				// The failure must be logged first and a new Tapjoy ad request must come after it;
				// IndexOf started at fallo only finds later lines.
				int fallo = consola.IndexOf("[GA] design FalloPublicidad:GUITienda:TapJoy");
				Assert.True(fallo >= 0 && consola.IndexOf("[Tapjoy] GetFullScreenAd", fallo) > fallo);
			}
		}

		[Fact]
		public void ElMovilRegistraElTokenYAvisaTrasUnaSemanaSinJugar()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Login);
				Assert.Equal("token-push-de-prueba", p.Peticion("registro", "setLogin")["token"]);

				p.Ejecutar("enviar MobileEventManager OnApplicationPause True");
				// 7 * 86400 is 604800 seconds, one week.
				Assert.Contains(AndoidNotificationHelper.Programadas, n => n.id == "inactividad" && n.segundos == 7 * 86400 && n.mensaje == "Tu jugador te espera: ¡vuelve a jugar!");

				// max_tiempo_inactividad es 0: al volver, la ausencia cuenta como sesión nueva y se manda al servidor
				p.Ejecutar("enviar MobileEventManager OnApplicationPause False\nframes 5");
				Assert.DoesNotContain(AndoidNotificationHelper.Programadas, n => n.id == "inactividad");
				Assert.NotNull(p.Peticion("registro", "setInactividadUsuario")["tiempoinactivo"]);
				// The resume counts as a second session.
				Assert.Equal(2, PlayerPrefs.GetInt("SessionCounter"));
			}
		}

		[Fact]
		public void CadaTresSesionesSePideValoracionHastaQueSeHace()
		{
			using (var p = new Partida())
			{
				MobileEventManager m = p.Objeto("MobileEventManager").GetComponent<MobileEventManager>();
				// Calls go straight to the component; the third call in a row sets RequestReview
				// to 1.
				m.UpdateSessionCounter();
				m.UpdateSessionCounter();
				Assert.False(PlayerPrefs.HasKey("RequestReview"));
				m.UpdateSessionCounter();
				Assert.Equal(1, PlayerPrefs.GetInt("RequestReview"));

				// With ReviewDone set, three more sessions must not ask again.
				PlayerPrefs.DeleteKey("RequestReview");
				PlayerPrefs.SetInt("ReviewDone", 1);
				m.UpdateSessionCounter();
				m.UpdateSessionCounter();
				m.UpdateSessionCounter();
				Assert.False(PlayerPrefs.HasKey("RequestReview"));
			}
		}

		[Fact]
		public void ElPanelDeDesarrolloMuestraSusTextosCambiaEntornoYURLYJugarCargaElPreloader()
		{
			using (var p = new Partida(null, "Developer"))
			{
				// NetEnviron is restored in finally because the settings instance is shared, and a
				// later test would otherwise start in the QA environment.
				try
				{
					string url = Juego.Anfitrion.Servidor.Url + "qa/";
					// Presses the QA button and types a URL under the server address into the URL
					// field.
					p.Ejecutar("frames 1\npulsar QA\nteclear URL: " + url + "\nframes 2");
					Assert.Equal("qa", BALF_Settings.Instance.NetEnviron);
					Assert.Equal(url, BALF_Settings.Instance.MasterURL);
					Assert.Contains("DeveloperPanel \"BALF " + BALF_Settings.Instance.GetVersionString(false) + "\" \"Franquicia \" [balf]", p.Ver());
					Assert.Contains("\"Entorno :QA\" (DEV) (QA) (PRE-PROD) (RELEASE) \"DEVICE ID:    \" [" + SystemInfo.deviceUniqueIdentifier + "] \"URL:  \" [" + url + "] (JUGAR!)", p.Ver());
					p.Ejecutar("pulsar JUGAR!\nframes 5");
					Assert.DoesNotContain("DeveloperPanel", p.Ver());
					// Loading the preloader must leave exactly one MobileEventManager.
					Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(MobileEventManager)));
					Assert.Contains("StateManager/GUILoginSelect/PanelGUI/BotonPRINOTRA \"Entrar con tu cuenta PRINOTRA\"", p.Ver());
				}
				finally { BALF_Settings.Instance.NetEnviron = "release"; }
			}
		}
	}
}
