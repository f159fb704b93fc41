/*
 * Tests that play scripted sessions against a Partida, in which each "enviar <path> <handler>"
 * line invokes a handler and each "frames N" advances the game, then check the text tree returned
 * by Ver(), the scene in StateManager and the server requests recorded in Peticiones. A test can
 * replace a server response by passing (route, json) pairs through Partida.Respuestas. The script
 * constants build on one another: Login extends Partida.Entrar, and Casa extends Login by closing
 * the news window.
 */
using System;
using System.IO;
using Xunit;

namespace Pruebas
{
	// Los trabajos de Home, parte 1 (escenas/Home.json): casa, barras, bonus diario, noticias, correo, misiones.
	public class HomeTests
	{
		/// <summary>
		/// The 20 frames after the login script give the first screens time to open before any
		/// assertion reads them.
		/// </summary>
		const string Login = Partida.Entrar + "frames 20";
		// la primera vez en la casa salen las noticias; al cerrarlas se ve la casa
		const string Casa = Login + "\nenviar StateManager/GUINews OnCerrar\nframes 40";
		/// <summary>
		/// The prefix ends in a slash, so appending "ListadoMails/3" or "Carta/Cuerpo" yields a
		/// full object path.
		/// </summary>
		const string Mail = "StateManager/GUIMail/PanelGUI/";

		[Fact]
		public void LaCasaMuestraRecursosCorreoYMisionesYLaBarraLlevaALasSecciones()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Casa);
				string v = p.Ver();
				// The money value is checked with its thousands separator, so 1000 appears as
				// "1,000".
				Assert.Contains("BarraRecursos/ValorDinero \"1,000\"", v);
				Assert.Contains("BarraRecursos/ValorNivel \"NIVEL 1\"", v);
				// The bubble count of 2 comes from the default responses, since this test
				// overrides none.
				Assert.Contains("efMail/Burbuja/Numero \"2\"", v);
				// CargarPropiedades pone en la casa el patio y el coche elegidos (los del login, con sus prefabs por defecto)
				Assert.Contains("\nCargarPropiedad:Patio\n", v);
				Assert.Contains("\nCargarPropiedad:Coche\n", v);

				// la tercera vez en la casa pide home/peticionesIniciales: la misión que no conocía es nueva
				p.Ejecutar("enviar StateManager/GUIPrincipal OnMisiones\nframes 5\nenviar StateManager/GUIMisiones OnCerrar\nframes 100");
				Assert.Contains("btnMisionesNuevas/Numero \"1\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIPrincipal OnMisionesNuevas\nframes 5");
				Assert.Contains("MensajeObtencion/widgets/lbTitulo \"Juega un reto\"", p.Ver());

				p.Ejecutar("enviar BarraMenu/btnRetos OnClick\nframes 10");
				Assert.Equal("Retos", StateManager.loadedLevelName);
			}
		}

		[Fact]
		public void CadaSeccionLlevaLaBarraDeMenuEnteraYMarcaSuBoton()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Login);
				// cada sección se deja por su propia barra (escenas/barra_menu.json), la de la sección anterior
				foreach (string seccion in new[] { "Tienda", "Carrera", "Crafting", "Propiedades", "Opciones", "Retos", "Home" })
				{
					p.Ejecutar("enviar BarraMenu/btn" + seccion + " OnClick\nframes 30");
					Assert.Equal(seccion, StateManager.loadedLevelName);
					Assert.Equal(seccion, p.Objeto("BarraMenu").GetComponent<BarraMenuBehavior>().opcionActual.ToString());
					// The label of the current section's button is expected at full alpha of 1.
					Assert.Equal(1f, p.Objeto("BarraMenu/btn" + seccion + "/Label").GetComponent<UILabel>().alpha);
					// The Crafting button must read "Taller" on the bar of every section, not only
					// in Crafting.
					Assert.Contains("BarraMenu/btnCrafting/Label \"Taller\"", p.Ver());
				}
			}
		}

		[Fact]
		public void ElBonusDiarioMuestraLosDiasYRecogeElDeHoy()
		{
			string login = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/registro/setLogin.json"));
			// Setting siguientebonus from 86400 to 0 makes the bonus due at login, so
			// getDailyBonus is requested; the text must match setLogin.json exactly, or Replace
			// changes nothing and the bonus is never shown.
			using (var p = new Partida(Partida.Respuestas(("registro/setLogin", login.Replace("\"siguientebonus\": 86400", "\"siguientebonus\": 0")))))
			{
				p.Ejecutar(Login);
				Assert.Contains(p.Peticiones, x => x["task"] == "getDailyBonus");
				Assert.Contains("GUIDailyBonus/Panel/Dia2 \"200 créditos\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIDailyBonus OnRecoger\nframes 40");
				Assert.Contains("widgetsPremioHoy/lbNombre \"1 escudo\"", p.Ver());
				// Collecting "1 escudo" must raise the shield value by one, to 11.
				Assert.Contains("BarraRecursos/ValorEscudos \"11\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIDailyBonus OnCerrar\nframes 10");
				// Closing the bonus hands control to the news state, not straight to the house.
				Assert.Equal("GUINews", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void ElBonusYLasNoticiasQueTraeElLoginSeMuestranSinLaCargaEncima()
		{
			// The replacements add two prizes, the second marked obtenidohoy, and two news entries
			// to the login response.
			string login = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/registro/setLogin.json"))
				.Replace("\"premios\": []", "\"premios\": [ { \"nombre\": \"100 créditos\", \"dinero\": 100 }, { \"nombre\": \"1 escudo\", \"escudos\": 1, \"obtenidohoy\": true } ]")
				.Replace("\"listado\": []", "\"listado\": [ { \"idnoticia\": 1, \"titulo\": \"Empieza la liga\" }, { \"idnoticia\": 2, \"titulo\": \"Síguenos\" } ]");
			using (var p = new Partida(Partida.Respuestas(("registro/setLogin", login))))
			{
				p.Ejecutar(Login);
				Assert.Contains("GUIDailyBonus/Panel/Dia1 \"100 créditos\"", p.Ver());
				// No pnLoading in the tree means no loading panel is drawn over the bonus.
				Assert.DoesNotContain("pnLoading", p.Ver());
				// con NoticiasIniciales la ventana muestra las noticias que trajo el login, sin pedirlas
				p.Objeto("StateManager/GUINews").GetComponent<GUINews>().NoticiasIniciales = true;
				p.Ejecutar("enviar StateManager/GUIDailyBonus OnCerrar\nframes 10");
				Assert.Contains("GUINews/PanelGUI/Noticia1/Titulo \"Empieza la liga\"", p.Ver());
				Assert.DoesNotContain(p.Peticiones, x => x["task"] == "getNoticias");
				Assert.DoesNotContain("pnLoading", p.Ver());
			}
		}

		[Fact]
		public void LasNoticiasSeListanYUnaLlevaASuSeccion()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Login);
				Assert.Contains("GUINews/PanelGUI/Noticia2/Titulo \"Síguenos\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUINews/PanelGUI/Noticia1 OnClick\nframes 10");
				Assert.Equal("Retos", StateManager.loadedLevelName);
			}
		}

		[Fact]
		public void SinNoticiasSaleElAvisoYSeVuelveALaCasa()
		{
			// An empty listado for getNoticias is what makes the empty-news message appear.
			using (var p = new Partida(Partida.Respuestas(("noticias/getNoticias", "{ \"estado\": 0, \"datos\": { \"listado\": [] } }"))))
			{
				p.Ejecutar(Login);
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Hoy no hay noticias\"", p.Ver());
				Assert.Equal("GUIPrincipal", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void ElCorreoFiltraAbreBorraYLlevaALaSeccionDelMensaje()
		{
			using (var p = new Partida())
			{
				// With the challenge filter on, mail 3 is listed and mail 1 is not.
				p.Ejecutar(Casa + "\nenviar StateManager/GUIPrincipal OnMail\nframes 5\nenviar StateManager/GUIMail OnFiltrarRetos\nframes 5");
				Assert.Contains(Mail + "ListadoMails/3/lbTitulo \"Te han retado\"", p.Ver());
				Assert.DoesNotContain(Mail + "ListadoMails/1", p.Ver());

				// Opening a mail can also complete a mission, so the MensajeObtencion popup is
				// cancelled before the letter is checked.
				p.Ejecutar($"enviar {Mail}ListadoMails/3 OnClick\nframes 10\nenviar Root_FullScreen/MensajeObtencion OnCancelar\nframes 10");
				// Peticion returns the parameters of the request for that area and task, with
				// values as strings.
				Assert.Equal("3", p.Peticion("mensajes", "setLeido")["id"]);
				Assert.Contains(Mail + "Carta/Cuerpo \"Un rival quiere jugar contra ti.\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIMail OnIntentoBorrarMensaje\nframes 5\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 10");
				Assert.Equal("3", p.Peticion("mensajes", "setDelMensaje")["id"]);
				// Once the only challenge mail is deleted, the filtered list falls back to the
				// empty message.
				Assert.Contains(Mail + "lbSinMensajes \"No tienes mensajes\"", p.Ver());

				// OnFiltrarTodos lists mail 1 again, and OnIrA follows it to its section, Retos.
				p.Ejecutar($"enviar StateManager/GUIMail OnFiltrarTodos\nframes 5\nenviar {Mail}ListadoMails/1 OnClick\nframes 5\nenviar StateManager/GUIMail OnIrA\nframes 10");
				Assert.Equal("Retos", StateManager.loadedLevelName);
			}
		}

		[Fact]
		public void BorrarTodosLosRetosLoPideAlServidorYSiFallaSeAvisaYNoSeBorraNada()
		{
			// The response has estado 0 and an error object, whose mensaje is what the user should
			// see.
			string r = Partida.Respuestas(("mensajes/setBorrarTodos", "{ \"estado\": 0, \"error\": { \"codigo\": 2, \"titulo\": \"Correo\", \"mensaje\": \"No se pudo borrar\" } }"));
			using (var p = new Partida(r))
			{
				p.Ejecutar(Casa + "\nenviar StateManager/GUIPrincipal OnMail\nframes 5\nenviar StateManager/GUIMail OnFiltrarRetos\nframes 5");
				p.Ejecutar("enviar StateManager/GUIMail OnIntentoBorrarTodos\nframes 5\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 10");
				// The category sent is the one of the active challenge filter, "2".
				Assert.Equal("2", p.Peticion("mensajes", "setBorrarTodos")["categoria"]);
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"No se pudo borrar\"", p.Ver());
				// After the failed request, mail 3 must still be listed.
				Assert.Contains(Mail + "ListadoMails/3", p.Ver());
			}
		}

		[Fact]
		public void LasMisionesSeListanYLaCompletadaSaleComoAvisoConSuRecompensa()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(Casa + "\nenviar StateManager/GUIPrincipal OnMisiones\nframes 5");
				// Rows are named by their mission key, 11 here, so the path picks one row.
				Assert.Contains("GUIMisiones/PanelGUI/tbListado/11/widgets/lbTitulo \"Lee tu correo\"", p.Ver());
				// cada fila tiene su propio bloque de recompensas
				Assert.Contains("GUIMisiones/PanelGUI/tbListado/11/widgets/widgetsRecompensas/Creditos/lbCreditos \"+100\"", p.Ver());

				// leer un mensaje completa la misión: el servidor lo avisa y el juego pide cuáles
				p.Ejecutar($"enviar StateManager/GUIMisiones OnCerrar\nframes 5\nenviar StateManager/GUIPrincipal OnMail\nframes 5\nenviar {Mail}ListadoMails/1 OnClick\nframes 40");
				// The 40 frames leave time for the completion notice to trigger getEstadoMision.
				Assert.Contains(p.Peticiones, x => x["task"] == "getEstadoMision");
				string v = p.Ver();
				Assert.Contains("MensajeObtencion/widgets/lbTitulo \"Lee tu correo\"", v);
				Assert.Contains("MensajeObtencion/widgets/widgetsRecompensas/Creditos/lbCreditos \"+100\"", v);
				// The reward is added to the resources bar: 1,000 plus the mission's +100 gives
				// 1,100.
				Assert.Contains("BarraRecursos/ValorDinero \"1,100\"", v);

				p.Ejecutar("enviar Root_FullScreen/MensajeObtencion OnCancelar\nframes 10\nenviar StateManager/GUIMail OnCerrar\nframes 5\nenviar StateManager/GUIPrincipal OnMisiones\nframes 5");
				// The completed mission no longer appears, so the list shows its empty message.
				Assert.Contains("GUIMisiones/PanelGUI/lbNingunElemento \"No tienes misiones\"", p.Ver());
			}
		}
	}
}
