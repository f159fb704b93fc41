// Stand-in for the game server that ComunRed talks to: a loopback HttpListener on a free port.
// A POST is answered by its form fields seccion and task with the file respuestas/<seccion>/<task>.json
// (task missing: index.json), copied verbatim; the support ticket (.../mobile_api/create/) gets {"message":"OK"};
// any GET gets a blank PNG (the CDN images).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServidorJuego
{
	public class Servidor
	{
		static readonly byte[] PngEnBlanco = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		readonly List<Dictionary<string, string>> peticiones = new List<Dictionary<string, string>>();
		HttpListener listener;

		public string CarpetaRespuestas { get; }
		public string Url { get; private set; }

		// Los campos del formulario de cada POST recibido, en orden (una copia).
		public List<Dictionary<string, string>> Peticiones
		{
			get { lock (peticiones) return new List<Dictionary<string, string>>(peticiones); }
		}

		public Servidor(string carpetaRespuestas = null)
		{
			CarpetaRespuestas = carpetaRespuestas ?? Path.Combine(Path.GetDirectoryName(typeof(Servidor).Assembly.Location), "respuestas");
		}

		public string Iniciar()
		{
			var tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			int puerto = ((IPEndPoint)tcp.LocalEndpoint).Port;
			tcp.Stop();
			Url = "http://127.0.0.1:" + puerto + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Escuchar) { IsBackground = true, Name = "ServidorJuego" }.Start();
			return Url;
		}

		public void Detener()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		void Escuchar()
		{
			HttpListener l = listener;
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => { try { Responder(ctx); } catch (Exception) { } });	// Detener a medias de una respuesta
			}
		}

		void Responder(HttpListenerContext ctx)
		{
			byte[] cuerpo;
			if (ctx.Request.HttpMethod != "POST")
			{
				Console.WriteLine("[servidor] GET " + ctx.Request.Url.AbsolutePath);
				ctx.Response.ContentType = "image/png";
				cuerpo = PngEnBlanco;
			}
			else
			{
				Dictionary<string, string> campos = LeerFormulario(ctx.Request);
				lock (peticiones) peticiones.Add(campos);
				campos.TryGetValue("seccion", out string seccion);
				if (!campos.TryGetValue("task", out string task)) task = "index";
				Console.WriteLine("[servidor] " + seccion + "/" + task);
				string fichero = Path.Combine(CarpetaRespuestas, seccion ?? "", task + ".json");
				if (ctx.Request.Url.AbsolutePath.EndsWith("/mobile_api/create/"))	// el ticket de GUISoporte (API móvil de Zendesk)
					cuerpo = Encoding.UTF8.GetBytes("{\"message\":\"OK\"}");
				else if (File.Exists(fichero))
					cuerpo = File.ReadAllBytes(fichero);
				else
				{
					Console.WriteLine("[servidor] no hay respuesta para " + seccion + "/" + task + " en " + CarpetaRespuestas);
					cuerpo = Encoding.UTF8.GetBytes("{\"estado\":0,\"error\":{\"codigo\":1,\"titulo\":\"ERROR\",\"mensaje\":\"El servidor sustituto no tiene respuesta para "
						+ seccion + "/" + task + "\"}}");
				}
				ctx.Response.ContentType = "application/json; charset=utf-8";
			}
			ctx.Response.ContentLength64 = cuerpo.Length;
			ctx.Response.OutputStream.Write(cuerpo, 0, cuerpo.Length);
			ctx.Response.Close();
		}

		// application/x-www-form-urlencoded o multipart/form-data (de un fichero se guarda su nombre).
		static Dictionary<string, string> LeerFormulario(HttpListenerRequest req)
		{
			var campos = new Dictionary<string, string>();
			byte[] datos;
			using (var ms = new MemoryStream())
			{
				req.InputStream.CopyTo(ms);
				datos = ms.ToArray();
			}
			string tipo = req.ContentType ?? "";
			if (!tipo.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				foreach (string par in Encoding.UTF8.GetString(datos).Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int i = par.IndexOf('=');
					string clave = WebUtility.UrlDecode(i < 0 ? par : par.Substring(0, i));
					campos[clave] = i < 0 ? "" : WebUtility.UrlDecode(par.Substring(i + 1));
				}
				return campos;
			}
			string limite = "--" + tipo.Substring(tipo.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"');
			string texto = Encoding.Latin1.GetString(datos);
			foreach (string parte in texto.Split(limite))
			{
				int fin = parte.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (fin < 0) continue;
				string cabeceras = parte.Substring(0, fin);
				string valor = parte.Substring(fin + 4);
				if (valor.EndsWith("\r\n")) valor = valor.Substring(0, valor.Length - 2);
				string nombre = Atributo(cabeceras, "name");
				if (nombre == null) continue;
				string archivo = Atributo(cabeceras, "filename");
				campos[nombre] = archivo ?? Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(valor));
			}
			return campos;
		}

		static string Atributo(string cabeceras, string nombre)
		{
			foreach (string trozo in cabeceras.Split(';', '\r', '\n'))
			{
				string t = trozo.Trim();
				if (t.StartsWith(nombre + "=", StringComparison.OrdinalIgnoreCase))
					return t.Substring(nombre.Length + 1).Trim('"');
			}
			return null;
		}
	}
}
