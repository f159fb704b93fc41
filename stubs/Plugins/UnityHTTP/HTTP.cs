// Stand-in for UnityHTTP (simonwittber): HTTP.Request sends for real over HttpClient in the background;
// isDone turns true when the answer (HTTP.Response: status, Text) is in (Send waits for it, at most 10 s). A failed connection gives status 0 and no text.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Response
	{
		public int status;
		public string Text = "";
	}

	public class Request
	{
		static readonly HttpClient _cliente = new HttpClient();

		public string method;
		public string uri;
		public byte[] bytes;
		public Response response;
		public volatile bool isDone;
		readonly List<KeyValuePair<string, string>> _cabeceras = new List<KeyValuePair<string, string>>();

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method.ToUpperInvariant();
			this.uri = uri;
			this.bytes = bytes;
		}

		public void AddHeader(string name, string value)
		{
			_cabeceras.Add(new KeyValuePair<string, string>(name, value));
		}

		public void Send()
		{
			Debug.Log("[HTTP] " + method + " " + uri);
			Task.Run(async () => {
				Response r = new Response();
				try
				{
					var peticion = new HttpRequestMessage(new HttpMethod(method), uri);
					if (bytes != null) peticion.Content = new ByteArrayContent(bytes);
					foreach (var c in _cabeceras)
						if (!peticion.Headers.TryAddWithoutValidation(c.Key, c.Value) && peticion.Content != null)
							peticion.Content.Headers.TryAddWithoutValidation(c.Key, c.Value);
					using (var respuesta = await _cliente.SendAsync(peticion))
					{
						r.status = (int)respuesta.StatusCode;
						r.Text = await respuesta.Content.ReadAsStringAsync();
					}
				}
				catch (System.Exception e)
				{
					Debug.LogWarning("[HTTP] " + uri + ": " + e.Message);
				}
				response = r;
				isDone = true;
			}).Wait(10000);	// as the host does for WWW, the answer is in within the frame
		}
	}
}
