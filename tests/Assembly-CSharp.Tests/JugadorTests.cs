/*
 * Drives the Home screens from a fresh start through scripted input and checks what they show and
 * what they ask of the server. Each test builds a Partida, sometimes with overridden server
 * answers, and runs the login plus the command that opens one screen. It then sends more script
 * lines and reads two outputs: the text dump from Ver and the recorded requests from Peticion or
 * Peticiones. Overrides come from Partida.Respuestas, fed either with edited copies of the default
 * JSON answers or with literal JSON. Several tests also assert on static game state such as
 * StateManager.Instance and DatosJugador.Jugador.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// Los trabajos del jugador en Home (escenas/home_jugador.json): equipo, inventario, puntos, fotos, vídeo, fans.
	public class JugadorTests
	{
		/// <summary>
		/// After the shared login script, OnCerrar goes to GUINews, so the commands that follow
		/// start from the Home screen; the frames lines let the game advance between steps.
		/// </summary>
		const string Login = Partida.Entrar + "frames 30\nenviar StateManager/GUINews OnCerrar\nframes 10";
		/// <summary>
		/// Tests append /Lista/ListadoItems/&lt;id&gt; to this path to reach one object's row; the
		/// requests sent from a row carry the same id as idobjeto.
		/// </summary>
		const string Equipar = "StateManager/GUIJugador/PanelGUI/Equipar";

		// Desde el arranque: login, Home y la orden que abre la pantalla (un botón de GUIPrincipal o un estado)
		static Partida EnHome(string orden, string respuestas = null)
		{
			var p = new Partida(respuestas);
			// The closing frames 10 gives the screen opened by orden time to build before the
			// caller inspects it; with an empty orden, as in the video and gift tests, only the
			// login and the wait run.
			p.Ejecutar(Login + "\n" + orden + "\nframes 10");
			// The caller owns the returned Partida and disposes it with a using block.
			return p;
		}

		/// <summary>
		/// Ends in a space so a method name can be appended, e.g. Principal + "OnJugador" sends
		/// OnJugar's button message to GUIPrincipal.
		/// </summary>
		const string Principal = "enviar StateManager/GUIPrincipal ";
		/// <summary>
		/// Replaces the empty gift list of the default answers with one gift of id 5, which the
		/// gift tests later expect as idregalo "5".
		/// </summary>
		const string ConRegalo = "\"regalos\": [ { \"id\": 5, \"x\": 1 } ]";

		// Las respuestas del servidor sustituto con unos cambios de texto en el login y en las peticiones de Home
		static string Respuestas(string antes, string despues, params (string, string)[] otras)
		{
			// Reads a default answer from the respuestas folder beside the test binaries and does
			// a plain text Replace; every match changes, and if antes is absent the file is used
			// unchanged, so antes must match the JSON's exact spacing, e.g. "\"hpuntos\": 0".
			string Cambiada(string f) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas", f + ".json")).Replace(antes, despues);
			// The same replacement is applied to both the login answer and the initial Home
			// answer, and both are added after the caller's own overrides in otras.
			return Partida.Respuestas(otras.Append(("registro/setLogin", Cambiada("registro/setLogin")))
				.Append(("home/peticionesIniciales", Cambiada("home/peticionesIniciales"))).ToArray());
		}

		[Fact]
		public void ElJugadorEquipaReparaYVendeObjetos()
		{
			using (var p = EnHome(Principal + "OnJugador"))
			{
				const string reparar = "StateManager/GUIJugador/PanelGUI/Reparar";
				// Equipping row 8 of the shirt list must send setEquiparObjeto with idobjeto 8.
				p.Ejecutar($"enviar {Equipar} MostrarItemsCamiseta\nframes 5\nenviar {Equipar}/Lista/ListadoItems/8 OnEquipar\nframes 5");
				Assert.Equal("8", p.Peticion("equipamiento", "setEquiparObjeto")["idobjeto"]);
				Assert.Contains("ResumenHabilidades/widgets/lbAtaque \"10\"", p.Ver());   // la camiseta rota no suma

				// Repair all is confirmed through the basic message box; afterwards setRepararTodo
				// must be recorded and attack must read 12 instead of 10, so the repaired shirt
				// now adds 2.
				p.Ejecutar($"enviar {reparar} OnRepararTodo\nframes 5\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 10");
				Assert.Contains(p.Peticiones, x => x["task"] == "setRepararTodo");
				Assert.Contains("ResumenHabilidades/widgets/lbAtaque \"12\"", p.Ver());

				// A single repair from the boots list sends that row's id, 9.
				p.Ejecutar($"enviar {reparar} MostrarItemsBotas\nframes 5\nenviar {reparar}/Lista/ListadoItems/9 OnReparar\nframes 5");
				Assert.Equal("9", p.Peticion("equipamiento", "setRepararObjeto")["idobjeto"]);

				// OnRomper on row 7 first asks "¿Vender...?"; only after the dialog is accepted
				// are the sell request, the sold message and the row's removal checked.
				p.Ejecutar($"enviar {Equipar} MostrarItemsCamiseta\nframes 5\nenviar {Equipar}/Lista/ListadoItems/7 OnRomper\nframes 5");
				Assert.Contains("MensajeObtencion/widgets/lbMensaje \"¿Vender Camiseta Roja?\"", p.Ver());
				p.Ejecutar("enviar Root_FullScreen/MensajeObtencion OnAceptar\nframes 5");
				Assert.Equal("7", p.Peticion("equipamiento", "setRomperObjeto")["idobjeto"]);
				Assert.Contains("MensajeObtencion/widgets/lbMensaje \"Has vendido Camiseta Roja\"", p.Ver());
				Assert.DoesNotContain("ListadoItems/7", p.Ver());
			}
		}

		[Fact]
		public void SinAmuletoEquipadoElJugadorEquipaYReparaTodo()
		{
			// Loads the default login answer and removes the amuleto entry from the starting
			// equipment, so the panel runs with that slot absent.
			var login = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/registro/setLogin.json")));
			((JObject)login["datos"]["datosiniciales"]["equipo"]).Remove("amuleto");
			using (var p = EnHome(Principal + "OnJugador", Partida.Respuestas(("registro/setLogin", login.ToString()))))
			{
				p.Ejecutar($"enviar {Equipar} MostrarItemsCamiseta\nframes 5\nenviar {Equipar}/Lista/ListadoItems/8 OnEquipar\nframes 5\n" +
					"enviar StateManager/GUIJugador/PanelGUI/Reparar OnRepararTodo\nframes 5\nenviar Root_FullScreen/MensajeBasico OnAceptar\nframes 10");
				Assert.Contains(p.Peticiones, x => x["task"] == "setRepararTodo");
				// FatalError is the scene the game switches to on a failure, so its absence from
				// the dump shows the missing amulet was handled.
				Assert.DoesNotContain("FatalError", p.Ver());
			}
		}

		[Fact]
		public void UnObjetoDeNivelSuperiorSeListaBloqueadoYNoCortaLaLista()
		{
			var equipo = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/equipamiento/getEquipamiento.json")));
			// Index 6 of objetos is the seventh object, the shirt shown as row 7; setting its
			// level to 6 turns it into a higher-level object.
			equipo["datos"]["objetos"][6]["nivel"] = 6;   // la camiseta 7
			using (var p = EnHome(Principal + "OnJugador", Partida.Respuestas(("equipamiento/getEquipamiento", equipo.ToString()))))
			{
				p.Ejecutar($"enviar {Equipar} MostrarItemsCamiseta\nframes 5");
				// The locked row shows "NIVEL 6" and a disabled equip button, and row 8 after it
				// is still listed, so a locked object does not stop the list from being built.
				Assert.Contains($"{Equipar}/Lista/ListadoItems/7/widgets/lbNivelMinimoRequerido \"NIVEL 6\"", p.Ver());
				Assert.False(p.Objeto($"{Equipar}/Lista/ListadoItems/7/widgets/btnEquipar").GetComponent<UIImageButton>().isEnabled);
				Assert.Contains($"{Equipar}/Lista/ListadoItems/8/widgets/lbNombre \"Camiseta Rota\"", p.Ver());
			}
		}

		[Fact]
		public void ElInventarioBorraUnMaterialYCompraHuecos()
		{
			using (var p = EnHome(Principal + "OnInventario"))
			{
				// Asks to delete the whole Cuero stack; the confirmation names the amount held, 3.
				p.Ejecutar("enviar StateManager/GUIInventario/PanelGUI/grTablaGeneral/grListaItems/Cuero OnBorrar\nframes 5");
				Assert.Contains("lbMensaje \"¿Borrar 3 de Cuero?\"", p.Ver());
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5\nenviar StateManager/GUIInventario OnComprarSlots\nframes 5");
				// The deletion is sent by inventory position, "1", not by item name.
				Assert.Equal("1", p.Peticion("inventario", "setEliminarItem")["posicion"]);
				Assert.Contains(p.Peticiones, x => x["task"] == "setComprarSlotsInventario");
				// After buying slots the title switches to the enlarged-inventory text and the
				// cost label reads 10.
				Assert.Contains("lbTitulo \"INVENTARIO AMPLIADO\"", p.Ver());
				Assert.Contains("GUIInventario/PanelGUI/lbCosteCompraSlots \"10\"", p.Ver());
			}
		}

		[Fact]
		public void LaSubidaDeNivelRepartePuntosYLosEnvia()
		{
			// Opens the level-up state directly, with the player given 2 skill points by rewriting
			// "hpuntos" in the login and Home answers.
			using (var p = EnHome("estado GUISubidaNivel", Respuestas("\"hpuntos\": 0", "\"hpuntos\": 2")))
			{
				const string v = "StateManager/GUISubidaNivel/PanelGUI/vtMejora";
				// Trace with 2 points: two AumentarAtaque leave 0, ReducirAtaque gives one back
				// (ataque 1, 1 left), AumentarDefensa spends it, so the label reads 0.
				p.Ejecutar($"enviar {v} AumentarAtaque\nenviar {v} AumentarAtaque\nenviar {v} ReducirAtaque\nenviar {v} AumentarDefensa\nframes 2");
				Assert.Contains(v + "/lbPuntos \"0\"", p.Ver());
				// AumentarMoral is sent with no points left; the sent puntos must still hold
				// ataque 1 and defensa 1, and Aceptar returns to GUIPrincipal.
				p.Ejecutar($"enviar {v} AumentarMoral\nenviar {v} Aceptar\nframes 10");
				Assert.Contains("\"ataque\":1,\"defensa\":1", p.Peticion("skills", "setPuntos")["puntos"]);
				Assert.Equal("GUIPrincipal", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void ElPanelDeHabilidadesReparteSoloLosPuntosDeUnDelantero()
		{
			using (var p = EnHome(Principal + "OnJugador", Respuestas("\"hpuntos\": 0", "\"hpuntos\": 3")))
			{
				// OnAsignar spreads the 3 points by itself and Aceptar sends them without any
				// manual step.
				p.Ejecutar("enviar StateManager/GUIJugador/PanelGUI/Habilidades OnAsignar\nenviar StateManager/GUIJugador/PanelGUI/Habilidades Aceptar\nframes 5");
				// idposicion 11, delantero: ataque, velocidad y técnica
				Assert.StartsWith("{\"ataque\":1,\"defensa\":0,\"moral\":0,\"tecnica\":1,\"energia\":0,\"velocidad\":1,", p.Peticion("skills", "setPuntos")["puntos"]);
				// Attack goes from the default 10 to 11 with the one assigned point.
				Assert.Contains("ResumenHabilidades/widgets/lbAtaque \"11\"", p.Ver());
			}
		}

		[Fact]
		public void UnCentrocampistaConLaEnergiaAlMaximoRepartePuntosSinSubirla()
		{
			var login = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/registro/setLogin.json")));
			// idposicion 8 makes the player a midfielder, energia 100 puts energy at its top and
			// hpuntos 4 gives four points to spread.
			login["datos"]["status"]["cuenta"]["idposicion"] = 8;
			login["datos"]["datosiniciales"]["habilidades"]["energia"] = 100;
			login["datos"]["datosiniciales"]["habilidades"]["hpuntos"] = 4;
			using (var p = EnHome(Principal + "OnJugador", Partida.Respuestas(("registro/setLogin", login.ToString()))))
			{
				// The expected split is moral 1, tecnica 2, velocidad 1 and energia 0, adding up
				// to 4: the point energy cannot take goes to technique instead.
				p.Ejecutar("enviar StateManager/GUIJugador/PanelGUI/Habilidades OnAsignar\nenviar StateManager/GUIJugador/PanelGUI/Habilidades Aceptar\nframes 5");
				// centrocampista: técnica, velocidad, moral y energía hasta su máximo
				Assert.StartsWith("{\"ataque\":0,\"defensa\":0,\"moral\":1,\"tecnica\":2,\"energia\":0,\"velocidad\":1,", p.Peticion("skills", "setPuntos")["puntos"]);
			}
		}

		[Fact]
		public void LasFotosSeGuardanEnElAlbumYSeBorran()
		{
			using (var p = EnHome(Principal + "OnPhotos"))
			{
				const string pagina = "StateManager/GUIPhotos/PanelGUI/pnAlbum/PageController/PageContainer/Page_0000";
				// The counts below start from this cache folder under persistentDataPath, so they
				// hold only if it has no files left from earlier runs.
				string cache = Path.Combine(Application.persistentDataPath, "ImageManagerCache");
				// Taking a photo gets 60 frames before the album opens; afterwards the cache holds
				// exactly two files and the album's first element shows a thumbnail.
				p.Ejecutar("enviar StateManager/GUIPhotos OnTomaFoto\nframes 60\nenviar StateManager/GUIPhotos OnAbrirAlbum\nframes 3");
				Assert.Equal(2, Directory.GetFiles(cache).Length);
				Assert.Contains(pagina + "/Element_0000/Miniatura", p.Ver());

				// OnPulsarFoto is given the first album element's path after @, and the
				// OnBorrarFoto that follows applies to that photo and asks for confirmation.
				p.Ejecutar($"enviar StateManager/GUIPhotos OnPulsarFoto @{pagina}/Element_0000\nframes 3\nenviar StateManager/GUIPhotos OnBorrarFoto\nframes 3");
				Assert.Contains("lbMensaje \"¿Borrar esta foto del álbum?\"", p.Ver());
				// Accepting and closing must remove the element, empty the cache folder and leave
				// the saved photo list in PlayerPrefs as an empty JSON array.
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 3\nenviar StateManager/GUIPhotos OnCerrar\nframes 5");
				Assert.DoesNotContain("Element_0000", p.Ver());
				Assert.Empty(Directory.GetFiles(cache));
				Assert.Equal("[]", PlayerPrefs.GetString("BALF:PhotoList"));
			}
		}

		[Fact]
		public void UnVideoVistoDaSuRecompensa()
		{
			using (var p = EnHome(""))
			{
				// ninguna línea de src pone en cola el anuncio "video": la prueba hace lo que haría la red de anuncios
				ApplifierImpactMobile.AnuncioDisponible = true;
				AdManager.Ready = true;
				AdManager.Instance.QueueAd("video", "video", "everyplay", false, 1234, 0);
				// Three frames run before the TV screen opens; OnVerTrailer then plays the queued
				// ad.
				p.Ejecutar("frames 3\n" + Principal + "OnTelevision\nframes 5\nenviar StateManager/GUIVerTrailer OnVerTrailer\nframes 5");
				Assert.Equal("default", p.Peticion("cupones", "setRecompensaVideo")["itemkey"]);
				// The reward request sends the queued ad's timestamp, 1234, and the itemkey
				// "default".
				Assert.Equal("1234", p.Peticion("cupones", "setRecompensaVideo")["timestamp"]);
				Assert.Contains("MensajeObtencion/widgets/lbTitulo \"¡Gracias por ver el vídeo!\"", p.Ver());
				// The reward is added to the player's money, which ends at 1050.
				Assert.Equal(1050, DatosJugador.Jugador.recursos.dinero);
			}
		}

		[Fact]
		public void UnFanSeVisitaYRecibeUnRegalo()
		{
			using (var p = EnHome(Principal + "OnFans"))
			{
				const string fans = "StateManager/GUIFans/PanelGUI/grFans";
				// Fan 3 starts as a favourite and fan 2 does not; OnFavorito on fan 2 stars it
				// with no frames in between.
				Assert.Contains(fans + "/3/estrella <estrella>", p.Ver());
				Assert.DoesNotContain(fans + "/2/estrella", p.Ver());
				p.Ejecutar($"enviar {fans}/2 OnFavorito");
				Assert.Contains(fans + "/2/estrella <estrella>", p.Ver());
				// Visiting fan 2 requests getDatosVisita with idpersonaje 2 and opens the visit
				// titled with that fan's name.
				p.Ejecutar($"enviar {fans}/2 OnVisitar\nframes 15");
				Assert.Equal("2", p.Peticion("fans", "getDatosVisita")["idpersonaje"]);
				Assert.Contains("GUIPrincipalVisitas/PanelGUI/lbTitulo \"VISITA A ANA\"", p.Ver());

				// Opens the gift screen, adds Cuero and sends it; the recorded request must carry
				// the visited fan's id, 2, and Cuero's item id, 1.
				p.Ejecutar("enviar StateManager/GUIPrincipalVisitas OnRegalar\nframes 10\nenviar StateManager/GUIRegalar/PanelGUI/pnElementos/tbElementos/Cuero OnAgregar\n"
					+ "enviar StateManager/GUIRegalar OnEnviar\nframes 10\nenviar StateManager/GUIPrincipalVisitas OnDoubleClick\nframes 5");
				Assert.Equal("2", p.Peticion("fans", "setEnviarRegalo")["idpersonaje"]);
				Assert.Equal("1", p.Peticion("fans", "setEnviarRegalo")["iditem"]);
			}
		}

		[Fact]
		public void CerrarUnaVisitaVuelveALosFansYCerrarLosFansALaCasa()
		{
			// The setup command itself chains opening the fans list and OnVisitar on fan 2, so the
			// test starts inside the visit.
			using (var p = EnHome(Principal + "OnFans\nframes 10\nenviar StateManager/GUIFans/PanelGUI/grFans/2 OnVisitar\nframes 15"))
			{
				// Closing the visit with 30 frames must return to GUIFans with the list showing
				// fan 2 again.
				p.Ejecutar("enviar StateManager/GUIPrincipalVisitas OnCerrar\nframes 30");
				Assert.Equal("GUIFans", StateManager.Instance.currentState);
				Assert.Contains("StateManager/GUIFans/PanelGUI/grFans/2/nombre \"Ana\"", p.Ver());
				Assert.Single(p.Ver().Split('\n'), l => l == "Loft");   // la casa del jugador, ya sin la del fan
				// Closing the fans list goes back to GUIPrincipal.
				p.Ejecutar("enviar StateManager/GUIFans OnCerrar\nframes 5");
				Assert.Equal("GUIPrincipal", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void SiElServidorNoDaLosFansSaleSuMensajeYLaListaSeCierra()
		{
			// An error answer: estado 0 with an error object, whose mensaje the game must show in
			// the basic message box.
			string r = Partida.Respuestas(("fans/getInfoFans", "{ \"estado\": 0, \"error\": { \"codigo\": 3, \"titulo\": \"Fans\", \"mensaje\": \"Sin fans\" } }"));
			using (var p = EnHome(Principal + "OnFans", r))
			{
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Sin fans\"", p.Ver());
				// Even after that failure, closing the fans list returns to GUIPrincipal.
				p.Ejecutar("enviar StateManager/GUIFans OnCerrar\nframes 5");
				Assert.Equal("GUIPrincipal", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void RetarAUnFanLlevaAlRetoContraEl()
		{
			using (var p = EnHome(Principal + "OnFans"))
			{
				// Challenging fan 3 requests the rival with idrival 3 and opens the rival screen
				// with that fan's name.
				p.Ejecutar("enviar StateManager/GUIFans/PanelGUI/grFans/3 OnRetar\nframes 30");
				Assert.Equal("3", p.Peticion("retos", "getRival")["idrival"]);
				Assert.Contains("GUISeleccionarRival/PanelGUI/LabelOponente \"LUIS\"", p.Ver());
			}
		}

		[Fact]
		public void UnRegaloRecibidoSeAbreEnCasa()
		{
			// Empty orden: Home is reached with the gift list rewritten to hold gift 5.
			using (var p = EnHome("", Respuestas("\"regalos\": []", ConRegalo)))
			{
				// The HUD gift is a clone spawned under RaizUIRegalos; clicking it collects gift
				// 5, and after 40 frames the message shows and the gift's object under RaizRegalos
				// is gone.
				p.Ejecutar("enviar StateManager/GUIPrincipal/RaizUIRegalos/HudRegalo(Clone) OnClick\nframes 40");
				Assert.Equal("5", p.Peticion("fans", "setRecogerRegalo")["idregalo"]);
				Assert.Contains("MensajeObtencion/widgets/lbMensaje \"Has recibido créditos\"", p.Ver());
				Assert.DoesNotContain("RaizRegalos/Regalo_5", p.Ver());
			}
		}

		[Fact]
		public void UnMaterialQueNoCabeSeMeteTrasComprarHuecos()
		{
			// The collect answer is replaced: it returns material 13 "Balon" with cantidad 1 and
			// nocaben 1, and an inventory with total 2, escudosaumento 5 and no items.
			string regalo = "{ \"estado\": 0, \"datos\": { \"material\": { \"id\": 3, \"iditem\": 13, \"nombre\": \"Balon\", \"cantidad\": 1, \"nocaben\": 1 },"
				+ " \"inventario\": { \"total\": 2, \"escudosaumento\": 5, \"items\": [] } } }";
			using (var p = EnHome("", Respuestas("\"regalos\": []", ConRegalo, ("fans/setRecogerRegalo", regalo))))
			{
				const string gestion = "StateManager/GUIGestionInventario";
				// Collecting shows the material in the notice and then moves to
				// GUIGestionInventario, where Balon waits in the leftovers list.
				p.Ejecutar("enviar StateManager/GUIPrincipal/RaizUIRegalos/HudRegalo(Clone) OnClick\nframes 40");
				Assert.Contains("MensajeObtencion/widgets/widgetsRecompensas/Item1/Nombre \"Balon\"", p.Ver());   // el aviso del regalo muestra el material
				Assert.Contains("MensajeObtencion/widgets/widgetsRecompensas/Item1/Cantidad \"+1\"", p.Ver());
				Assert.Equal("GUIGestionInventario", StateManager.Instance.currentState);
				Assert.Contains(gestion + "/PanelGUI/grTablaGeneral/grListaItemsSobrantes/Balon", p.Ver());

				// Incorporating before any slots are bought must send no request.
				p.Ejecutar($"enviar {gestion}/PanelGUI/grTablaGeneral/grListaItemsSobrantes/Balon OnIncorporar\nframes 3");
				Assert.DoesNotContain(p.Peticiones, x => x["task"] == "setInsertarItemEspera");   // sin huecos nuevos no se intenta
				// After OnComprarSlots, incorporating sends setInsertarItemEspera for iditem 13
				// and also setVaciarItemsEspera, and the state returns to GUIPrincipal.
				p.Ejecutar($"enviar {gestion} OnComprarSlots\nframes 5\nenviar {gestion}/PanelGUI/grTablaGeneral/grListaItemsSobrantes/Balon OnIncorporar\nframes 5");
				Assert.Equal("13", p.Peticion("inventario", "setInsertarItemEspera")["iditem"]);
				Assert.Contains(p.Peticiones, x => x["task"] == "setVaciarItemsEspera");
				Assert.Equal("GUIPrincipal", StateManager.Instance.currentState);
			}
		}
	}
}
