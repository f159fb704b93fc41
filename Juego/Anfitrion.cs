/*
 * Starts a local substitute server, points the game's master, base and support URLs at it, makes
 * the JSON scene loader the engine's scene loader, and loads the first scene. After that, each
 * text command line becomes an action on the running scene. Ejecutar splits the line on spaces,
 * and the inner switch dispatches on the first word. Buscar resolves object paths against
 * Engine.RootObjects. Ver prints the active hierarchy in the same underscore-for-space path form
 * that Buscar accepts. Servidor is static state that Iniciar sets and Detener clears.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Juego
{
	// El anfitrión: hace la parte de Unity (bucle, escenas) y arranca el servidor sustituto.
	public static class Anfitrion
	{
		public static ServidorJuego.Servidor Servidor;

		public static void Iniciar(string carpetaRespuestas = null, string primeraEscena = "Preloader")
		{
			Servidor = new ServidorJuego.Servidor(carpetaRespuestas);
			Servidor.Iniciar();
			BALF_Settings.Instance.MasterURL = Servidor.Url;
			Engine.BaseUrl = Servidor.Url;
			BALF_Settings.Instance.SupportURL = Servidor.Url + "requests/mobile_api/create/";
			Engine.SceneLoader = Escenas.Cargar;
			Application.LoadLevel(primeraEscena);
		}

		public static void Detener()
		{
			if (Servidor != null) Servidor.Detener();
			Servidor = null;
		}

		public static string Ejecutar(string linea)
		{
			string[] p = linea.Trim().Split(' ');
			// resto is the trimmed line without its first word and one space, keeping inner
			// spaces: for "escena Menu Principal" it is "Menu Principal".
			string resto = p.Length > 1 ? linea.Trim().Substring(p[0].Length + 1) : "";
			try
			{
				return Ejecutar(p, resto);
			}
			catch (ArgumentException e) { return e.Message + "\n"; }
		}

		static string Ejecutar(string[] p, string resto)
		{
			switch (p[0])
			{
				case "frames": Engine.Frames(int.Parse(p[1])); return "";
				case "ver": return Ver();
				case "enviar": return Enviar(p[1], p[2], p.Length > 3 ? string.Join(" ", p.Skip(3)) : null);
				case "escribir":
					// The text is everything after the path word: "escribir Root_Campo hola mundo"
					// gives "hola mundo".
					string texto = resto.Substring(p[1].Length).TrimStart();
					// A popup list takes priority; it only gets its selection, while an input also
					// gets Submit.
					UIPopupList lista = Buscar(p[1]).GetComponent<UIPopupList>();
					if (lista != null) { lista.selection = texto; return ""; }	// la opción elegida de la lista desplegable
					UIInput input = Buscar(p[1]).GetComponent<UIInput>();
					input.text = texto;
					input.Submit();
					return "";
				case "escena": Application.LoadLevel(resto); return "";
				case "estado": StateManager.Instance.currentState = resto; return "";
				case "pulsar": Engine.PressButton(resto); return "";
				// The first word names the field, with '_' turned back into spaces.
				case "teclear": Engine.TypeInField(p[1].Replace('_', ' '), resto.Substring(p[1].Length).TrimStart()); return "";
				default: return "comando desconocido: " + p[0] + "\n";
			}
		}

		// Las rutas no llevan espacios; un '_' en la ruta vale por un espacio del nombre ("Root_FullScreen").
		public static GameObject Buscar(string ruta)
		{
			// The literal path is tried first, then with underscores as spaces, so names with real
			// underscores still match.
			foreach (string r in new[] { ruta, ruta.Replace('_', ' ') })
			{
				string[] partes = r.Split('/');
				foreach (GameObject raiz in Engine.RootObjects)
				{
					if (raiz.name != partes[0]) continue;
					// A one-part path returns the root itself; otherwise Transform.Find resolves
					// the remaining parts below it.
					Transform t = partes.Length == 1 ? raiz.transform : raiz.transform.Find(string.Join("/", partes.Skip(1)));
					if (t != null) return t.gameObject;
				}
			}
			throw new ArgumentException("no hay objeto en " + ruta);
		}

		static string Enviar(string ruta, string metodo, string arg)
		{
			GameObject go = Buscar(ruta);
			// Without an argument, the message goes to every component, with no type conversion.
			if (arg == null)
			{
				go.SendMessage(metodo);
				return "";
			}
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				// The first component with a one-parameter method of that name, public or not,
				// decides how the argument is converted.
				MethodInfo m = mb.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null || m.GetParameters().Length != 1) continue;
				Type t = m.GetParameters()[0].ParameterType;
				// "@path" becomes the referenced object or component; an enum is parsed by name;
				// an object parameter takes "7" as int 7; anything else goes through
				// Convert.ChangeType.
				object valor = arg.StartsWith("@") ? Escenas.Referencia(Buscar(arg.Substring(1)), t)
					: t.IsEnum ? Enum.Parse(t, arg) : t == typeof(object) && int.TryParse(arg, out int n) ? n : Convert.ChangeType(arg, t);
				// SendMessage then reaches every component on the object that has the method, not
				// only mb.
				go.SendMessage(metodo, valor);
				return "";
			}
			return "nadie recibe " + metodo + "(" + arg + ") en " + ruta + "\n";
		}

		public static string Ver()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject raiz in Engine.RootObjects)
				Ver(raiz.transform, raiz.name, sb);
			return sb.ToString();
		}

		static void Ver(Transform t, string ruta, StringBuilder sb)
		{
			// activeSelf is checked, so an inactive object hides its whole subtree from the
			// listing.
			if (!t.gameObject.activeSelf) return;
			// Spaces are written as underscores so a listed path can be fed straight back to
			// Buscar.
			sb.Append(ruta.Replace(' ', '_'));
			UILabel label = t.GetComponent<UILabel>();
			if (label != null) sb.Append(" \"" + label.text + "\"");
			UIInput input = t.GetComponent<UIInput>();
			if (input != null) sb.Append(" [" + input.text + "]");
			UISprite sprite = t.GetComponent<UISprite>();
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" <" + sprite.spriteName + ">");
			sb.Append(Engine.Drawn(t.gameObject));
			sb.Append('\n');
			foreach (Transform hijo in t)
				Ver(hijo, ruta + "/" + hijo.name, sb);
		}
	}
}
