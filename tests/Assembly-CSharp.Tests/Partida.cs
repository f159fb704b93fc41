using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Juego;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pruebas
{
	// Una partida desde el arranque, como `dotnet run --project Juego`: servidor sustituto, tabla de escenas, comandos.
	public sealed class Partida : IDisposable
	{
		public Partida(string respuestas = null, string escena = "Preloader")
		{
			// Statics are restored before the host starts, so each game begins as if the program
			// had just loaded.
			Estaticos.Restaurar();
			// A new temp folder per game keeps saved files from leaking between tests.
			Application.persistentDataPath = Directory.CreateTempSubdirectory("partida").FullName;
			Anfitrion.Iniciar(respuestas, escena);
		}

		// Entrar con una cuenta PRINOTRA desde el arranque (lo que sigue pone sus propios frames).
		public const string Entrar = "frames 5\nenviar StateManager/GUILoginSelect OnPRINOTRALogin\nframes 5\n"
			+ "escribir StateManager/GUILoginPRINOTRA/PanelGUI/ContenedorLogin/Usuario jugador\n"
			+ "escribir StateManager/GUILoginPRINOTRA/PanelGUI/ContenedorLogin/Password x\n"
			+ "enviar StateManager/GUILoginPRINOTRA OnLogin\n";

		public string Ejecutar(string comandos)
		{
			// Each line is one host command. Their outputs are joined in order.
			return string.Concat(comandos.Split('\n').Select(c => Anfitrion.Ejecutar(c)));
		}

		public string Ver() { return Anfitrion.Ver(); }

		public GameObject Objeto(string ruta) { return Anfitrion.Buscar(ruta); }

		public List<Dictionary<string, string>> Peticiones { get { return Anfitrion.Servidor.Peticiones; } }

		public Dictionary<string, string> Peticion(string seccion, string task)
		{
			// Returns the latest matching request. Last throws if none was sent.
			return Peticiones.Last(p => p.GetValueOrDefault("seccion") == seccion && p.GetValueOrDefault("task") == task);
		}

		// Una carpeta de respuestas con las del servidor sustituto y, encima, las que da la prueba ("seccion/task" -> JSON).
		public static string Respuestas(params (string fichero, string json)[] cambios)
		{
			string origen = Path.Combine(AppContext.BaseDirectory, "respuestas");
			string destino = Directory.CreateTempSubdirectory("respuestas").FullName;
			foreach (string f in Directory.GetFiles(origen, "*.json", SearchOption.AllDirectories))
			{
				// The relative folder layout is kept, since files are looked up as "seccion/task".
				string d = Path.Combine(destino, Path.GetRelativePath(origen, f));
				Directory.CreateDirectory(Path.GetDirectoryName(d));
				File.Copy(f, d);
			}
			// Overrides are written after the copy, so they replace the canned file of the same
			// name.
			foreach (var c in cambios)
				File.WriteAllText(Path.Combine(destino, c.fichero + ".json"), c.json);
			return destino;
		}

		public void Dispose()
		{
			// The host is stopped before the engine is reset.
			Anfitrion.Detener();
			Engine.Reset();
		}
	}

	// Cada partida empieza con los campos estáticos del juego y de los sustitutos como al cargar el programa.
	static class Estaticos
	{
		static Dictionary<FieldInfo, object> iniciales;

		public static void Restaurar()
		{
			// The snapshot is taken once, on the first game, and reused by every later one.
			if (iniciales == null)
			{
				iniciales = new Dictionary<FieldInfo, object>();
				// Open generic types are skipped because their static fields can't be read. Const
				// and readonly fields are not recorded.
				foreach (string nombre in new[] { "Assembly-CSharp", "Plugins" })
					foreach (Type t in Assembly.Load(nombre).GetTypes().Where(t => !t.ContainsGenericParameters))
						foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsLiteral && !f.IsInitOnly) iniciales[f] = f.GetValue(null);
			}
			foreach (var par in iniciales)
			{
				object v = par.Value;
				// A collection is replaced with a new empty instance of its type, because the
				// recorded object is the one the game mutated. A collection that held items at
				// load comes back empty.
				if (v is IEnumerable && !(v is string) && v.GetType().GetConstructor(Type.EmptyTypes) != null)
					v = Activator.CreateInstance(v.GetType());
				par.Key.SetValue(null, v);
			}
		}
	}
}
