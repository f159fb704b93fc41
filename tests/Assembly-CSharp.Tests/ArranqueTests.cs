/*
 * Runs a fresh Partida per test, driven by text commands, and checks the start of the game: the
 * StateManager moving from GUILogin to GUILoginSelect, the config request and a localised button
 * text, and a path without an object being reported while the commands after it still run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	public class ArranqueTests
	{
		[Fact]
		public void ElStateManagerPasaDeUnEstadoAOtroDeLaEscenaLogin()
		{
			using (var partida = new Partida())
			{
				partida.Ejecutar("frames 1");
				GUILogin login = partida.Objeto("StateManager/GUILogin").GetComponent<GUILogin>();
				GUILoginSelect select = partida.Objeto("StateManager/GUILoginSelect").GetComponent<GUILoginSelect>();
				Assert.Equal("GUILogin", StateManager.Instance.currentState);
				Assert.True(login.enabled);
				Assert.False(select.enabled);

				// sin cuenta, GUILogin manda al jugador a GUILoginSelect: EndState de uno, BeginState del otro
				partida.Ejecutar("frames 3");
				Assert.Equal("GUILoginSelect", StateManager.Instance.currentState);
				Assert.Equal("GUILogin", StateManager.Instance.prevState);
				Assert.False(login.enabled);
				Assert.True(select.enabled);
				Assert.True(select.PanelGUI.activeSelf);
			}
		}

		[Fact]
		public void ElArranquePideLaConfigYLocalizaLosTextos()
		{
			using (var partida = new Partida())
			{
				partida.Ejecutar("frames 5");
				Assert.NotNull(Config.ConfigActual);
				// Peticiones holds each sent request as a map of its fields, matched here by
				// section and task.
				Assert.Contains(partida.Peticiones, p => p["seccion"] == "config" && p["task"] == "getConfig");
				Assert.Contains("StateManager/GUILoginSelect/PanelGUI/BotonFacebook \"Entrar con Facebook\"", partida.Ver());
			}
		}

		[Fact]
		public void UnaRutaSinObjetoSeDiceYLosComandosSiguen()
		{
			using (var partida = new Partida())
			{
				// The returned text holds only the missing-object line, and the state check below
				// shows the frames after it still ran.
				Assert.Equal("no hay objeto en StateManager/GUINoticias\n", partida.Ejecutar("enviar StateManager/GUINoticias OnCerrar\nframes 5"));
				Assert.Equal("GUILoginSelect", StateManager.Instance.currentState);
			}
		}
	}
}
