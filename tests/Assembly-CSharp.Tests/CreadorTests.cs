/*
 * Walks through player creation in the CreadorPersonaje scene using Partida scripts built from
 * string constants. HastaLaPosicion picks head, skin, clothes, name and position;
 * DeLaPosicionALaFirma then picks a league and a first team and signs the contract; HastaLaFirma
 * joins the two. The tests check the fields sent to the registro service, the text dump from Ver
 * and the current state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// Crear un jugador nuevo: la escena CreadorPersonaje desde el arranque hasta Home.
	public class CreadorTests
	{
		/// <summary>
		/// Ends with a space so the text to type can be appended; a bare newline after it types an
		/// empty name.
		/// </summary>
		const string Nombre = "escribir StateManager/GUIDatosPersonaje/PanelGUI/LabelNombreJugadorInput ";
		const string Crear = "frames 5\nenviar StateManager/GUILoginSelect OnCrearPersonaje\nframes 10\n";
		const string HastaLaPosicion = "enviar StateManager/GUICreadorPersonajes OnCambiarCabeza 2\nenviar StateManager/GUICreadorPersonajes OnCambiarColorPiel 1\n"
			+ "enviar StateManager/GUICreadorPersonajes OnCambiarRopa 1\nframes 5\nenviar StateManager/GUICreadorPersonajes OnAceptar\nframes 10\n"
			+ Nombre + "Maximiliano Fernandez\nenviar StateManager/GUIDatosPersonaje SeleccionarMedioCentral True\nframes 5\n";
		const string DeLaPosicionALaFirma = "enviar StateManager/GUIDatosPersonaje OnAceptar\nframes 5\n"
			+ "enviar StateManager/GUISeleccionarLiga/PanelGUI/PageController/PageContainer/Page_0000/Element_0002 OnClick\n"
			+ "enviar StateManager/GUISeleccionarLiga OnAceptar\nframes 5\n"
			+ "enviar StateManager/GUIEquipoInicial/PanelGUI/PanelOfertaMultiple/Oferta2 OnClick\nenviar StateManager/GUIEquipoInicial OnAceptar\nframes 5\n"
			+ "enviar StateManager/GUIFirmaContrato OnAceptar\nframes 30";
		const string HastaLaFirma = HastaLaPosicion + DeLaPosicionALaFirma;

		[Fact]
		public void CreaElJugadorDesdeElArranqueYEntraEnHomeConLoElegido()
		{
			using (var p = new Partida())
			{
				var escenas = new List<string>();
				var cargar = Engine.SceneLoader;
				// Wraps the scene loader so it records each scene name while still calling the
				// previous loader, which keeps loading unchanged.
				Engine.SceneLoader = n => { escenas.Add(n); cargar(n); };
				// el creador va sin selector de dorsal: no se ve un número que no se envía
				p.Ejecutar(Crear + HastaLaPosicion);
				Assert.Contains("LabelPosicionJugadorInput \"MEDIO CENTRO\"\n", p.Ver());
				p.Ejecutar(DeLaPosicionALaFirma);

				// Clicking Element_0002 in the league pager sends idliga 2.
				Assert.Equal("2", p.Peticion("registro", "getOfertasIniciales")["idliga"]);
				var enviado = p.Peticion("registro", "setPersonajeAnonimo");
				// Each value sent is one above the number passed to its OnCambiar event: head 2,
				// skin 1 and clothes 1 become 3, 2 and 2.
				Assert.Equal(("3", "2", "2"), (enviado["cabeza"], enviado["piel"], enviado["conjuntoropa"]));
				// el nombre se corta en MaxCaracteresNombre (20)
				Assert.Equal(("MAXIMILIANO FERNANDE", "8", "12", "10"), (enviado["nombre"], enviado["idposicion"], enviado["idequipo"], enviado["dorsal"]));
				// Prensa_1 loads are dropped before comparing, and GetRange throws if fewer than
				// four names were recorded.
				Assert.Equal(new[] { "LoadScene", "CreadorPersonaje", "LoadScene", "Home" }, escenas.FindAll(n => n != "Prensa_1").GetRange(0, 4));
			}
		}

		[Fact]
		public void SinNombreLaPantallaAvisaYNoAvanza()
		{
			// Starts directly in the creator scene and jumps to the data state, skipping the
			// login.
			using (var p = new Partida(null, "CreadorPersonaje"))
			{
				p.Ejecutar("frames 10\nestado GUIDatosPersonaje\nframes 2\n" + Nombre + "\nenviar StateManager/GUIDatosPersonaje OnAceptar\nframes 5");
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Escribe tu nombre y elige tu posición\"", p.Ver());
				Assert.Equal("GUIDatosPersonaje", StateManager.Instance.currentState);
			}
		}

		[Fact]
		public void UnaCuentaNuevaCreaSuJugadorYSiElServidorLoRechazaSaleSuErrorYSePuedeFirmarOtraVez()
		{
			string login = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "respuestas/registro/setLogin.json"));
			// Setting alta to true makes the login a new account, and the raw string literal is
			// the error returned for setPersonaje.
			string r = Partida.Respuestas(("registro/setLogin", login.Replace("\"alta\": false", "\"alta\": true")), ("registro/setPersonaje", """
				{ "estado": 0, "error": { "codigo": 5, "titulo": "ERROR", "mensaje": "Ese nombre no está permitido" } }
				"""));
			using (var p = new Partida(r))
			{
				p.Ejecutar("frames 5\nenviar StateManager/GUILoginSelect OnPRINOTRALogin\nframes 5\n"
					+ "escribir StateManager/GUILoginPRINOTRA/PanelGUI/ContenedorLogin/Usuario pepe\n"
					+ "escribir StateManager/GUILoginPRINOTRA/PanelGUI/ContenedorLogin/Password secreto\n"
					+ "enviar StateManager/GUILoginPRINOTRA OnLogin\nframes 10\n" + HastaLaFirma);
				Assert.Contains("MensajeBasico/widgetsMensajes/lbMensaje \"Ese nombre no está permitido\"", p.Ver());
				// After the rejection the contract screen is still up with the truncated name, so
				// it can be signed again.
				Assert.Contains("GUIFirmaContrato/PanelGUI/LabelContratoJugador \"MAXIMILIANO FERNANDE FIRMA POR ATLÉTICO RIBERA\"", p.Ver());
				p.Ejecutar("enviar Root_FullScreen/MensajeBasico OnAceptar\nframes 5\nenviar StateManager/GUIFirmaContrato OnAceptar\nframes 5");
				// Two setPersonaje requests: the rejected one and the retry.
				Assert.Equal(2, p.Peticiones.FindAll(x => x["task"] == "setPersonaje").Count);
			}
		}
	}
}
