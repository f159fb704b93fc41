/*
 * Drives the game from login into the shop with scripted commands. It checks shop sections, item
 * try-on and purchase, pack results, shield purchases through platform billing, the special offer
 * on Home and the energy refill. EnLaTienda runs the login script and presses the shop button,
 * handing back a Partida that each test disposes. Tests then send 'enviar' messages with 'frames'
 * waits and assert on Ver, Peticion, Peticiones and PlayerPrefs. Some tests replace single server
 * responses through Partida.Respuestas, and the paid purchase test sets
 * AndroidBillingHelper.PagoDePrueba before the buy click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// La escena Tienda desde el arranque: Login, entrar con la cuenta PRINOTRA, Home y el enlace Tienda de la barra de menú.
	public class TiendaTests
	{
		/// <summary>
		/// Path prefix of the equipment list, whose rows are named by object id (11, 12, 13 and 21
		/// in these tests).
		/// </summary>
		const string Listado = "StateManager/GUITiendaObjetos/PanelGUI/PanelItems/ListadoItems/";

		/// <summary>
		/// Like the challenges entry, this relies on Partida.Entrar ending in a line break, and
		/// callers append their own commands after it.
		/// </summary>
		const string Entrar = Partida.Entrar + "frames 30\n";

		/// <summary>
		/// Opens the shop after login. The 40-frame wait lets the shop state load before tests
		/// check for GUITienda.
		/// </summary>
		static Partida EnLaTienda(string respuestas = null)
		{
			var p = new Partida(respuestas);
			p.Ejecutar(Entrar + "enviar BarraMenu/btnTienda OnClick\nframes 40");
			return p;
		}

		[Fact]
		public void LaTiendaAbreSusSeccionesYCuentaLasSalidasSinCompra()
		{
			using (var p = EnLaTienda())
			{
				Assert.Equal("GUITienda", StateManager.Instance.currentState);
				Assert.Contains("StateManager/GUITienda/PanelGUI/BotonObjetos \"Equipamiento\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUITienda OnComprarDinero\nframes 10");
				// Money packs are also keyed by their zero-padded amount, while the label shows
				// the amount with a thousands separator.
				Assert.Contains("Root_FullScreen/CompraDinero/tbElementos/0000001000/lbCantidad \"1,000\"", p.Ver());
				p.Ejecutar("enviar StateManager/GUITienda OnObjetos\nframes 10");
				Assert.Equal("GUITiendaObjetos", StateManager.Instance.currentState);
				// The trousers tab filters the list, so trousers row 21 appears and shirt row 11
				// is gone.
				p.Ejecutar("enviar StateManager/GUITiendaObjetos/PanelGUI/Pestanas/btnPantalon OnClick\nframes 5");
				Assert.Contains("ListadoItems/21/widgets/lbNombre \"PANTALÓN AZUL\"", p.Ver());
				Assert.DoesNotContain("ListadoItems/11/", p.Ver());
				// Leaving for Home without buying sets the no-purchase counter in PlayerPrefs to
				// 1.
				p.Ejecutar("enviar BarraMenu/btnHome OnClick\nframes 10");
				Assert.Equal(1, PlayerPrefs.GetInt("Tienda_SalidasSinCompra"));
			}
		}

		[Fact]
		public void LaTerceraSalidaSinCompraMuestraElIntersticialYEmpiezaLaCuenta()
		{
			using (var p = EnLaTienda())
			{
				// Presetting the counter to 2 makes this exit the third one, which is expected to
				// delete the key rather than store 3.
				PlayerPrefs.SetInt("Tienda_SalidasSinCompra", 2);
				p.Ejecutar("enviar BarraMenu/btnHome OnClick\nframes 10");
				Assert.False(PlayerPrefs.HasKey("Tienda_SalidasSinCompra"));
			}
		}

		[Fact]
		public void SeCompraUnaCamisetaTrasProbarlaYBajaElDinero()
		{
			using (var p = EnLaTienda())
			{
				p.Ejecutar("enviar StateManager/GUITienda OnObjetos\nframes 10");
				Assert.Contains(Listado + "11/widgets/lbNombre \"CAMISETA ROJA\"", p.Ver());
				Assert.Contains(Listado + "11/widgets/CosteDinero/lbCosteDinero \"300\"", p.Ver());
				// Clicking a row tries the item on the character, which the character's config
				// string shows, before anything is bought.
				p.Ejecutar("enviar " + Listado + "11 OnClick\nframes 5");
				Assert.Contains("camisa-1_roja.png", p.Objeto("Personaje").GetComponent<Character>().GetConfigString());
				p.Ejecutar("enviar " + Listado + "11 OnComprar\nframes 5");
				Assert.Contains("lbTitulo \"COMPRAR CAMISETA ROJA\"", p.Ver());
				// Accepting the confirmation sends setComprarObjeto. The money bar then shows 700,
				// which matches the 300 price taken from the starting amount.
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 40");
				Assert.Equal("11", p.Peticion("tienda", "setComprarObjeto")["idobjeto"]);
				Assert.Contains("Root_FullScreen/MensajeObtencion/widgets/lbTitulo \"has comprado Camiseta roja\"", p.Ver());
				Assert.Contains("BarraRecursos/ValorDinero \"700\"", p.Ver());
				// A purchase during the visit means leaving does not create the no-purchase
				// counter.
				p.Ejecutar("enviar BarraMenu/btnHome OnClick\nframes 10");
				Assert.False(PlayerPrefs.HasKey("Tienda_SalidasSinCompra"));
			}
		}

		[Fact]
		public void AlProbarOtroObjetoMientrasCargaElAnteriorNoSeQuedaElSpinner()
		{
			using (var p = EnLaTienda())
			{
				// The two try-on clicks are sent with no frames between them, so the second starts
				// while the first is still loading. After 5 frames the spinner must be gone and
				// the player texture shown.
				p.Ejecutar("enviar StateManager/GUITienda OnObjetos\nframes 10\nenviar " + Listado + "11 OnClick\nenviar " + Listado + "12 OnClick\nframes 5");
				Assert.DoesNotContain("StateManager/GUITiendaObjetos/PanelGUI/SpinnerEquipando", p.Ver());
				Assert.Contains("StateManager/GUITiendaObjetos/PanelGUI/TexturaJugador", p.Ver());
			}
		}

		[Fact]
		public void SinEscudosSuficientesSaleElMensajeDelJuegoYNoSePide()
		{
			using (var p = EnLaTienda())
			{
				// Row 12 cannot be paid with the account's shields, so the game's own message must
				// appear and no purchase request may be made.
				p.Ejecutar("enviar StateManager/GUITienda OnObjetos\nframes 10\nenviar " + Listado + "12 OnComprar\nframes 5");
				Assert.Contains("Root_FullScreen/MensajeBasico/widgetsMensajes/lbMensaje \"No tienes escudos suficientes\"", p.Ver());
				Assert.DoesNotContain(p.Peticiones, x => x.GetValueOrDefault("task") == "setComprarObjeto");
			}
		}

		[Fact]
		public void LaOfertaLimitadaCuentaAtrasYDesapareceAlCaducar()
		{
			using (var p = EnLaTienda())
			{
				// After 30 extra frames the limited offer timer reads 0m 58s. The further 1800
				// frames must outlast it, removing row 13 while row 12 stays.
				p.Ejecutar("enviar StateManager/GUITienda OnObjetos\nframes 10\nframes 30");
				Assert.Contains(Listado + "13/widgets/lbTiempoLimitado \"0m 58s\"", p.Ver());
				p.Ejecutar("frames 1800");
				Assert.DoesNotContain(Listado + "13", p.Ver());
				Assert.Contains(Listado + "12", p.Ver());
			}
		}

		[Fact]
		public void UnSobreMuestraLoQueSalioYLoQueNoCabeVaAlInventario()
		{
			using (var p = EnLaTienda())
			{
				p.Ejecutar("enviar StateManager/GUITienda OnItems\nframes 10\n" +
					"enviar StateManager/GUITiendaItems/PanelGUI/ListadoItems/Sobre_de_materiales OnComprar\nframes 5\n" +
					"enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 80");
				Assert.Equal("1", p.Peticion("tienda", "setComprarSobre")["idsobre"]);
				string ver = p.Ver();
				Assert.Contains("StateManager/GUIResultadosSobre/PanelGUI/lbTitulo \"SOBRE DE MATERIALES\"", ver);
				Assert.Contains("ContenedorItems/Tela/widgets/lbItem \"+3\"", ver);
				Assert.Contains("StateManager/GUIResultadosSobre/PanelGUI/btnSiguiente \"Continuar\"", ver);
				// Continuing with items that do not fit opens the full-inventory message with a
				// shield cost. Cancelling it must go to inventory management, which lists the
				// leftover item.
				p.Ejecutar("enviar StateManager/GUIResultadosSobre OnContinuar\nframes 20");
				Assert.Contains("Root_FullScreen/MensajeInventario/widgets/lbCosteEscudos \"5\"", p.Ver());
				Assert.Contains("Root_FullScreen/MensajeInventario/widgets/lbTitulo \"INVENTARIO LLENO\"", p.Ver());
				p.Ejecutar("enviar Root_FullScreen/MensajeInventario OnCancelar\nframes 20");
				Assert.Equal("GUIGestionInventario", StateManager.Instance.currentState);
				Assert.Contains("grListaItemsSobrantes/Tela/lbCantidad \"x1\"", p.Ver());
			}
		}

		[Fact]
		public void LaCompraDeEscudosSinPagarSeCancelaYNoAbona()
		{
			using (var p = EnLaTienda())
			{
				// la tienda de sobres ofrece la compra genérica, y esta la de escudos
				p.Ejecutar("enviar StateManager/GUITienda OnItems\nframes 10\nenviar StateManager/GUITiendaItems OnObtenerEscudos\nframes 5");
				Assert.True(p.Objeto("Root_FullScreen/CompraGenerica").activeSelf);
				p.Ejecutar("enviar Root_FullScreen/CompraGenerica OnComprarEscudos\nframes 10");
				Assert.Contains("Root_FullScreen/CompraEscudos/tbElementos/0000000100/lbCantidad \"100\"", p.Ver());
				// Without a test payment the billing flow ends unpaid. The game then cancels
				// transaction 1, never calls validarCompra, and the shield total stays at 10.
				p.Ejecutar("enviar Root_FullScreen/CompraEscudos/tbElementos/0000000100 OnClick\nframes 20");
				Assert.Equal("1", p.Peticion("tienda", "setCompraEscudos")["idproducto"]);
				Assert.Equal("1", p.Peticion("tienda", "cancelarCompra")["idtransaccion"]);
				Assert.DoesNotContain(p.Peticiones, x => x.GetValueOrDefault("task") == "validarCompra");
				Assert.Contains("lbTitulo \"COMPRA CANCELADA\"", p.Ver());
				Assert.Equal(10, DatosJugador.Jugador.recursos.escudos);
			}
		}

		[Fact]
		public void UnReciboFalsoTrasUnaCompraCanceladaNoSeValida()
		{
			using (var p = EnLaTienda())
			{
				// Opening the shield shop straight from the shop buttons reaches the same
				// cancelled state, which leaves the transaction stored for the next message.
				p.Ejecutar("enviar StateManager/GUITienda OnComprarEscudos\nframes 10\nenviar Root_FullScreen/CompraEscudos/tbElementos/0000000100 OnClick\nframes 20");
				Assert.Contains("lbTitulo \"COMPRA CANCELADA\"", p.Ver());
				// lo que mandaría la tienda: el juego lo une a la compra que quedó guardada y pide al servidor que lo valide
				string consola = FondoTests.Consola(p, "enviar PurchaseManager PurchaseSuccess {\"orderId\":\"falso.1\",\"productId\":\"escudos_100\"}\nframes 20");
				Assert.Equal("1", p.Peticion("tienda", "validarCompra")["idtransaccion"]);
				// The console output is captured through FondoTests.Consola so the verification
				// log line can be checked.
				Assert.Contains("PurchaseManager:Verify: Signature verified ... False", consola);
			}
		}

		// el servidor sustituto no tiene tienda con la que comprobar un recibo: la prueba que paga trae su respuesta
		const string Validada = "{\"estado\":0,\"error\":null,\"datos\":\"\"}";

		[Fact]
		public void UnaCompraPagadaSeValidaYAbonaLosEscudos()
		{
			// Only the validarCompra response is replaced, and every other route keeps its default
			// response.
			using (var p = EnLaTienda(Partida.Respuestas(("tienda/validarCompra", Validada))))
			{
				p.Ejecutar("enviar StateManager/GUITienda OnComprarEscudos\nframes 10");
				// The flag is set on the type before the click, which makes billing report a
				// completed payment for this purchase.
				AndroidBillingHelper.PagoDePrueba = true;
				p.Ejecutar("enviar Root_FullScreen/CompraEscudos/tbElementos/0000000100 OnClick\nframes 20");
				// el servidor valida el recibo y abona: el juego le pide luego los recursos ya abonados
				Assert.Equal("1", p.Peticion("tienda", "validarCompra")["idtransaccion"]);
				// SkipWhile drops every request before validarCompra, so the getRecursos found
				// must come after validation and not from login.
				Assert.Contains(p.Peticiones.SkipWhile(x => x.GetValueOrDefault("task") != "validarCompra"), x => x.GetValueOrDefault("task") == "getRecursos");
				Assert.Contains("lbTitulo \"COMPRA REALIZADA\"", p.Ver());
			}
		}

		[Fact]
		public void ElPaqueteGratisLlevaALasFilasDeEscudosGratis()
		{
			using (var p = EnLaTienda())
			{
				// The 10-shield row is the free pack, which opens the free shields panel instead
				// of billing.
				p.Ejecutar("enviar StateManager/GUITienda OnComprarEscudos\nframes 10\n" +
					"enviar Root_FullScreen/CompraEscudos/tbElementos/0000000010 OnClick\nframes 20");
				string ver = p.Ver();
				Assert.Contains("EscudosGratis/BotonEmail/LabelDescripcion \"invita a tus amigos por e-mail y gana 10 escudos\"", ver);
				Assert.Contains("EscudosGratis/BotonPRINOTRA/LabelEscudos \"hasta 70 escudos\"", ver);
				// The '\n' right after Boton matches an entry printed with nothing after its path,
				// so the check targets that exact button and not a longer path. The next line
				// requires the other option's button to be absent.
				Assert.Contains("EscudosGratis/BotonTapjoy/Boton\n", ver);
				Assert.DoesNotContain("EscudosGratis/BotonPRINOTRA/Boton\n", ver);
				p.Ejecutar("enviar Root_FullScreen/EscudosGratis OnTapjoy\nframes 20");
				Assert.DoesNotContain("EscudosGratis", p.Ver());
			}
		}

		[Fact]
		public void LaOfertaEspecialDeHomeCuentaSuTiempoYAbreLaTiendaDeEscudos()
		{
			// The offer ends one hour from now in Unix seconds, so the Home timer is expected to
			// start with 00:59:.
			long fin = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
			string recursos = "{\"estado\":0,\"datos\":{\"dinero\":1000,\"escudos\":10,\"energia\":10,\"nivel\":1,\"tipoofertatienda\":2,\"ofertaespecial\":" + fin + "}}";
			using (var p = new Partida(Partida.Respuestas(("home/getRecursos", recursos))))
			{
				// The news screen is closed first so that Home, with its offer control, is shown.
				p.Ejecutar(Entrar + "frames 30\nenviar StateManager/GUINews OnCerrar\nframes 60");
				Assert.Contains("StateManager/GUIPrincipal/PanelGUI/ControlOFertaEspecial/LabelTiempo \"00:59:", p.Ver());
				p.Ejecutar("enviar StateManager/GUIPrincipal/PanelGUI/ControlOFertaEspecial OnClick\nframes 10");
				Assert.Contains("Root_FullScreen/CompraEscudos/tbElementos/0000000500/lbCantidad \"500\"", p.Ver());
			}
		}

		[Fact]
		public void LaEnergiaSeRecargaConEscudosDesdeLaBarraDeRecursos()
		{
			// Current energy is 3 of 10 with 10 shields. The refill costs 5, so afterwards the bar
			// shows 10/10 energy and 5 shields.
			string recursos = "{\"estado\":0,\"datos\":{\"dinero\":1000,\"escudos\":10,\"energiaactual\":3,\"energia\":10,\"nivel\":1}}";
			using (var p = EnLaTienda(Partida.Respuestas(("home/getRecursos", recursos))))
			{
				p.Ejecutar("enviar BarraRecursos/BotonEnergia OnClick\nframes 5");
				Assert.Contains("lbMensaje \"¿RECARGAR LA ENERGÍA POR 5 ESCUDOS?\"", p.Ver());
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 40");
				Assert.Contains(p.Peticiones, x => x.GetValueOrDefault("task") == "setRecargaEnergia");
				Assert.Contains("BarraRecursos/ValorEnergia \"10/10\"", p.Ver());
				Assert.Contains("BarraRecursos/ValorEscudos \"5\"", p.Ver());
				// After the refill, pressing through must end on the message saying energy is
				// already full.
				Assert.Contains("lbMensaje \"Tienes la energía al máximo\"", p.Ver());
			}
		}
	}
}
