using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Juego
{
	// La tabla de escenas: cada escena es un fichero escenas/<Nombre>.json con sus objetos:
	//   { "objetos": [ { "ruta": "A/B", "tag": "...", "activo": false, "prefab": true,
	//                    "componentes": { "Tipo": { "campo": valor, ... } } } ],
	//     "recursos": { "ruta/de/Resources": "@RutaDelObjeto" }, "incluir": [ "comun" ] }
	// "incluir" añade los objetos de otros ficheros de la carpeta (partes comunes o partes de una escena grande);
	// los padres se crean antes que sus hijos, vengan del fichero que vengan. Una entrada con la ruta de un objeto ya
	// incluido le añade o cambia componentes y campos (lo que en Unity cambia la escena de una parte compartida).
	// Un valor "@ruta" es una referencia a un objeto de la escena (o a su componente del tipo del campo);
	// un objeto JSON crea una instancia de la clase del campo. Lo que queda a null lo rellena Engine.FillSceneFields,
	// salvo un null escrito en la tabla (un campo sin asignar en la escena de Unity).
	public static class Escenas
	{
		public static string Carpeta = Path.Combine(AppContext.BaseDirectory, "escenas");

		public static void Cargar(string nombre)
		{
			string fichero = Path.Combine(Carpeta, nombre + ".json");
			if (!File.Exists(fichero))
			{
				Debug.LogError("Escena desconocida: " + nombre);
				return;
			}
			JObject escena = JObject.Parse(File.ReadAllText(fichero));
			Dictionary<string, GameObject> objetos = new Dictionary<string, GameObject>();
			List<JObject> entradas = new List<JObject>();
			if (escena["incluir"] != null)
				foreach (JToken parte in escena["incluir"])
					entradas.AddRange(JObject.Parse(File.ReadAllText(Path.Combine(Carpeta, parte + ".json")))["objetos"].Cast<JObject>());
			entradas.AddRange(escena["objetos"].Cast<JObject>());
			entradas = entradas.GroupBy(e => (string)e["ruta"]).Select(g => g.Aggregate((a, b) => { a.Merge(b); return a; })).ToList();
			entradas = entradas.OrderBy(e => ((string)e["ruta"]).Count(c => c == '/')).ToList();

			foreach (JObject e in entradas)
			{
				string ruta = (string)e["ruta"];
				int barra = ruta.LastIndexOf('/');
				GameObject go = new GameObject(ruta.Substring(barra + 1));
				if (barra < 0) go.SetActive(false);
				else go.transform.parent = objetos[ruta.Substring(0, barra)].transform;
				if (e["tag"] != null) go.tag = (string)e["tag"];
				if (barra >= 0 && e["activo"] != null && !(bool)e["activo"]) go.SetActive(false);
				objetos[ruta] = go;
			}
			foreach (JObject e in entradas)
				if (e["componentes"] != null)
					foreach (JProperty c in ((JObject)e["componentes"]).Properties())
						if (objetos[(string)e["ruta"]].GetComponent(Tipo(c.Name)) == null)
							objetos[(string)e["ruta"]].AddComponent(Tipo(c.Name));
			foreach (JObject e in entradas)
				if (e["componentes"] != null)
					foreach (JProperty c in ((JObject)e["componentes"]).Properties())
						Rellenar(objetos[(string)e["ruta"]].GetComponent(Tipo(c.Name)), (JObject)c.Value, objetos);
			if (escena["recursos"] != null)
				foreach (JProperty r in ((JObject)escena["recursos"]).Properties())
					Engine.RegisterResource(r.Name, objetos[((string)r.Value).Substring(1)]);

			foreach (JObject e in entradas.Where(x => !((string)x["ruta"]).Contains("/")))
			{
				GameObject raiz = objetos[(string)e["ruta"]];
				Engine.FillSceneFields(raiz, nulos);
				if (e["prefab"] != null && (bool)e["prefab"]) Engine.MakePrefab(raiz);
			}
			nulos.Clear();
			foreach (JObject e in entradas.Where(x => !((string)x["ruta"]).Contains("/")))
				if (e["activo"] == null || (bool)e["activo"])
					objetos[(string)e["ruta"]].SetActive(true);
		}

		public static Type Tipo(string nombre)
		{
			foreach (string asm in new[] { "Assembly-CSharp", "NGUI", "UnityEngine", "Plugins" })
			{
				Type t = Type.GetType(nombre + ", " + asm);
				if (t != null) return t;
			}
			throw new ArgumentException("tipo desconocido: " + nombre);
		}

		static List<(object, FieldInfo)> nulos = new List<(object, FieldInfo)>();

		static void Rellenar(object destino, JObject valores, Dictionary<string, GameObject> objetos)
		{
			foreach (JProperty p in valores.Properties())
			{
				FieldInfo f = null;
				for (Type t = destino.GetType(); f == null && t != null; t = t.BaseType)
					f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null) throw new ArgumentException(destino.GetType().Name + " no tiene el campo " + p.Name);
				if (p.Value.Type == JTokenType.Null) nulos.Add((destino, f));
				f.SetValue(destino, Valor(p.Value, f.FieldType, objetos));
			}
		}

		static object Valor(JToken v, Type tipo, Dictionary<string, GameObject> objetos)
		{
			if (v.Type == JTokenType.Null) return null;
			if (v.Type == JTokenType.String && ((string)v).StartsWith("@"))
			{
				string ruta = ((string)v).Substring(1);
				return Referencia(objetos.ContainsKey(ruta) ? objetos[ruta] : Anfitrion.Buscar(ruta), tipo);
			}
			if (tipo.IsArray || (tipo.IsGenericType && tipo.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type elem = tipo.IsArray ? tipo.GetElementType() : tipo.GetGenericArguments()[0];
				IList lista = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
				foreach (JToken x in v) lista.Add(Valor(x, elem, objetos));
				if (!tipo.IsArray) return lista;
				Array a = Array.CreateInstance(elem, lista.Count);
				lista.CopyTo(a, 0);
				return a;
			}
			if (tipo.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(tipo, (string)v) : Enum.ToObject(tipo, (int)v);
			if (v.Type == JTokenType.Object && !tipo.IsValueType)
			{
				object o = Activator.CreateInstance(tipo, true);
				Rellenar(o, (JObject)v, objetos);
				return o;
			}
			return v.ToObject(tipo);
		}

		public static object Referencia(GameObject go, Type tipo)
		{
			if (tipo == typeof(GameObject) || tipo == typeof(object)) return go;
			if (tipo == typeof(Transform)) return go.transform;
			return go.GetComponent(tipo);
		}
	}
}
