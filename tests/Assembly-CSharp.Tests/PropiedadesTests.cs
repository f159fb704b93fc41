/*
 * Plays the properties screen from start-up: APropiedades logs in, opens properties from the menu
 * bar and picks houses, and each test checks the purchase screen in the Ver dump, the requests
 * recorded by the server, and whether a "CargarPropiedad:Casa" line is present. Partida.Respuestas
 * changes the login or purchase reply to cover missing data and a refused purchase.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// La escena Propiedades (escenas/Propiedades.json) desde el arranque: Login, Home y la barra de menú.
	// Las propiedades del login: una de cada tipo, y dos casas más en venta (Chalet por 800 créditos, Mansión por 30 escudos).
	public class PropiedadesTests
	{
		const string APropiedades = Partida.Entrar + "frames 20\nenviar BarraMenu/btnPropiedades OnClick\nframes 20\n"
			+ "enviar StateManager/GUIPropiedades/PanelGUI/btnCasa OnClick\nframes 5";
		/// <summary>
		/// Path prefix shared by every node of the purchase screen.
		/// </summary>
		const string Compra = "StateManager/GUICompraPropiedades/PanelGUI/";

		[Fact]
		public void SeCompraLaCasaSiguienteYSeVuelveAUsarLaAnterior()
		{
			using (var p = new Partida())
			{
				p.Ejecutar(APropiedades);
				string compra = p.Ver();
				Assert.Contains(Compra + "lbTitulo \"CASAS\"", compra);
				Assert.Contains(Compra + "grListaElementos/2_-_Mansión/widgets/spCandado", compra);
				Assert.Contains(Compra + "btnComprar/lbComprarCoste \"800\"", compra);
				// The newlines around it make the check match a whole line of the dump: before
				// buying, no such line is present.
				Assert.DoesNotContain("\nCargarPropiedad:Casa\n", compra);

				p.Ejecutar("enviar " + Compra + "btnComprar OnClick\nframes 10");
				// Property 5 is sent, and with the 800 cost the money goes from 1,000 to 200.
				Assert.Equal("5", p.Peticion("propiedadesgame", "setComprar")["idpropiedad"]);
				Assert.Contains("GUIPropiedadComprada/PanelGUI/LabelPropiedad \"¡CASA NUEVA!\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUIPropiedadComprada/PanelGUI/btnContinuar OnClick\nframes 10");
				string casa = p.Ver();
				Assert.Contains("BarraRecursos/ValorDinero \"200\"", casa);
				Assert.Contains("ModificadoresActuales/ValorMoral \"+2\"", casa);
				// After buying, the dump has the CargarPropiedad:Casa line.
				Assert.Contains("\nCargarPropiedad:Casa\n", casa);

				// de vuelta a la primera casa, que ya es suya: se usa en lugar del Chalet
				p.Ejecutar("enviar StateManager/GUIPropiedades/PanelGUI/btnCasa OnClick\nframes 5");
				// Page 0 holds the first house, already owned, so the button becomes "Usar"
				// instead of a price.
				p.Objeto(Compra + "pcElementos").GetComponent<UIPanelPageController>().GotoPage(0, true);
				p.Ejecutar("frames 5");
				Assert.Contains(Compra + "btnCambiar \"Usar\"", p.Ver());
				p.Ejecutar("enviar " + Compra + "btnCambiar OnClick\nframes 10");
				Assert.Equal("1", p.Peticion("propiedadesgame", "setSkin")["idpropiedad"]);
				// Going back to property 1 through setSkin takes the CargarPropiedad:Casa line out
				// of the dump.
				Assert.DoesNotContain("\nCargarPropiedad:Casa\n", p.Ver());
			}
		}

		[Fact]
		public void SinPropiedadesEnElLoginSePidenAlServidor()
		{
			JObject login = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas", "registro", "setLogin.json")));
			// With no property list in the login data, the game has to call getListado before it
			// can show the screen.
			login["datos"]["datosiniciales"]["propiedades"] = null;
			using (var p = new Partida(Partida.Respuestas(("registro/setLogin", login.ToString()))))
			{
				p.Ejecutar(APropiedades);
				Assert.NotNull(p.Peticion("propiedadesgame", "getListado"));
				Assert.Contains(Compra + "btnComprar/lbComprarCoste \"800\"", p.Ver());
			}
		}

		[Fact]
		public void SinDineroLaCompraDaElMensajeDelJuegoYLlevaALaTienda()
		{
			// Error code 5 with tipoespecial Mensaje_Cash makes the game show its own
			// insufficient-credits message.
			string r = Partida.Respuestas(("propiedadesgame/setComprar", "{ \"estado\": 0, \"error\": { \"codigo\": 5, \"tipoespecial\": \"Mensaje_Cash\" } }"));
			using (var p = new Partida(r))
			{
				p.Ejecutar(APropiedades + "\nenviar " + Compra + "btnComprar OnClick\nframes 10");
				string mensaje = p.Ver();
				Assert.Contains("MensajeBasico/widgetsMensajes/lbTitulo \"CRÉDITOS INSUFICIENTES\"", mensaje);
				Assert.Contains(Compra + "btnComprar/lbComprarCoste \"800\"", mensaje);
				// The price and money are unchanged after the refusal: 1,000 credits, shown with a
				// thousands separator.
				Assert.Contains("BarraRecursos/ValorDinero \"1,000\"", mensaje);
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 10");
				Assert.Contains("Root_FullScreen/CompraDinero/", p.Ver());
			}
		}
	}
}
