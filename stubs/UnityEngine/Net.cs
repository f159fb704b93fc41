// Stand-in for Unity's engine: WWW and WWWForm, doing real HTTP through one HttpClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] data;
		string err;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Fetch(form);
			lock (pending) pending.Add(task);
		}

		// the host's frames wait for answers in flight, so an answer arrives within one frame wherever it is read
		static readonly List<Task> pending = new List<Task>();
		internal static void AwaitPending()
		{
			Task[] now;
			lock (pending) { now = pending.ToArray(); pending.Clear(); }
			try { Task.WaitAll(now, 10000); } catch (AggregateException) { }
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				string full = Engine.BaseUrl != null && !url.Contains("://") ? new Uri(new Uri(Engine.BaseUrl), url).ToString() : url;
				using var answer = form == null ? await client.GetAsync(full) : await client.PostAsync(full, form.Content());
				data = await answer.Content.ReadAsByteArrayAsync();
				if (!answer.IsSuccessStatusCode) err = (int)answer.StatusCode + " " + answer.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; data = new byte[0]; }
		}

		public string url { get; }
		public bool isDone => task.IsCompleted;
		/// <summary>
		/// Progress jumps from 0 to 1 on completion, unlike Unity, which reports fractions while
		/// the download runs.
		/// </summary>
		public float progress => isDone ? 1 : 0;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(data) : "";
		public ThreadPriority threadPriority { get; set; }
		public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
		public AssetBundle assetBundle => new AssetBundle { name = url };
		public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
		/// <summary>
		/// Dispose does nothing in this stub, so the request keeps running; Unity's Dispose aborts
		/// it.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
		/// <summary>
		/// The version is ignored and nothing is cached, unlike Unity, which reuses a cached copy.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
	}

	public class WWWForm
	{
		readonly List<(string name, string value)> fields = new List<(string, string)>();
		readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();

		public void AddField(string fieldName, string value) => fields.Add((fieldName, value));
		/// <summary>
		/// The encoding is ignored here, whereas Unity encodes the value with it.
		/// </summary>
		public void AddField(string fieldName, string value, Encoding e) => fields.Add((fieldName, value));
		public void AddField(string fieldName, int i) => fields.Add((fieldName, i.ToString()));
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => files.Add((fieldName, contents, fileName, mimeType));

		internal HttpContent Content()
		{
			if (files.Count == 0)
				return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
			var m = new MultipartFormDataContent();
			foreach (var f in fields) m.Add(new StringContent(f.value ?? ""), f.name);
			foreach (var f in files)
			{
				var c = new ByteArrayContent(f.data);
				c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime ?? "application/octet-stream");
				m.Add(c, f.name, f.file ?? "file.dat");
			}
			return m;
		}

		public byte[] data => Content().ReadAsByteArrayAsync().Result;
		public Hashtable headers => new Hashtable { ["Content-Type"] = Content().Headers.ContentType.ToString() };
	}
}
