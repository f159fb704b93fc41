using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Pruebas
{
	public class ZzLigasTmp
	{
		readonly ITestOutputHelper o;
		public ZzLigasTmp(ITestOutputHelper o) { this.o = o; }
		const string L = "StateManager/GUILigas/PanelGUI/bloquePanelesLiga/";
		string Tabla(Partida p) => string.Join(",", p.Ver().Split('\n').Where(l => l.Contains("Clasificacion/grListado/EquipoLiga(Clone)/lbNombre") || l.Contains("Clasificacion/grListado/EquipoLiga(Clone)/lbPuntos")).Select(l => l.Split('"')[1]));
		void Tab(Partida p, int i) { p.Objeto(L + "Clasificacion/grTabs").transform.GetChild(i).gameObject.SendMessage("OnClick"); p.Ejecutar("frames 3"); }
		[Fact]
		public void Explora()
		{
			using (var p = new Partida())
			{
				p.Ejecutar("frames 5\nenviar StateManager/GUILoginSelect OnPRINOTRALogin\nframes 5\nescribir StateManager/GUILoginPRINOTRA/PanelGUI/ContenedorLogin/Usuario jugador\nescribir StateManager/GUILoginPRINOTRA/PanelGUI/ContenedorLogin/Password x\nenviar StateManager/GUILoginPRINOTRA OnLogin\nframes 30\nenviar BarraMenu/btnRetos OnClick\nframes 20\nenviar StateManager/GUIRetos GoLigas\nframes 10");
				o.WriteLine("0 " + Tabla(p));
				Tab(p, 1); o.WriteLine("seg " + Tabla(p));
				p.Ejecutar("enviar StateManager/GUILigas OnCambiarPanel 1\nframes 2\nenviar StateManager/GUILigas OnJugar\nframes 200");
				o.WriteLine("sim " + Tabla(p));
				p.Ejecutar("enviar StateManager/GUILigas OnCambiarPanel 2\nframes 3"); o.WriteLine("pag2 " + Tabla(p));
				Tab(p, 0); o.WriteLine("pri " + Tabla(p));
				Tab(p, 1); o.WriteLine("seg " + Tabla(p));
				p.Ejecutar("enviar StateManager/GUILigas OnJugar\nframes 10\nenviar StateManager/GUISeleccionarRival BackButtonPressed\nframes 10");
				o.WriteLine(StateManager.Instance.currentState + " back " + Tabla(p));
				Tab(p, 0); o.WriteLine("pri " + Tabla(p));
				p.Ejecutar("enviar StateManager/GUILigas OnJugar\nframes 10\nenviar StateManager/GUISeleccionarRival BackButtonPressed\nframes 10");
				o.WriteLine(StateManager.Instance.currentState + " back " + Tabla(p));
			}
		}
	}
}
