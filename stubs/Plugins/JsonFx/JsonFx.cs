// Stand-in for JsonFx.Json 1.x (JsonReader.Deserialize<T>, JsonWriter.Serialize), handing on to Newtonsoft.Json:
// public fields and properties, enums written by name and read by name or number, missing members ignored,
// nulls left out on write, delegate-typed members skipped, untyped values read as JsonFx did (Dictionary<string, object>, typed arrays, int/long/double).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonReader
	{
		internal static readonly JsonSerializerSettings Ajustes = new JsonSerializerSettings
		{
			MissingMemberHandling = MissingMemberHandling.Ignore,
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
			ContractResolver = new SinDelegados(),
			Converters = { new StringEnumConverter(), new ObjetoSinTipo() },
		};

		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return default(T);
			return JsonConvert.DeserializeObject<T>(value, Ajustes);
		}
	}

	public class JsonWriter
	{
		static readonly JsonSerializerSettings Ajustes = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			ContractResolver = new SinDelegados(),
			Converters = { new StringEnumConverter() },
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, Ajustes);
		}
	}

	// Callbacks held in data objects are not data: members of delegate type are left out.
	class SinDelegados : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty p = base.CreateProperty(member, memberSerialization);
			if (typeof(Delegate).IsAssignableFrom(p.PropertyType)) p.Ignored = true;
			return p;
		}
	}

	// A value read into `object`: what JsonFx 1.x gave.
	class ObjetoSinTipo : JsonConverter
	{
		public override bool CanConvert(Type objectType) { return objectType == typeof(object); }
		public override bool CanWrite { get { return false; } }
		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

		public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					var dic = new Dictionary<string, object>();
					while (reader.Read() && reader.TokenType != JsonToken.EndObject)
					{
						string clave = (string)reader.Value;
						reader.Read();
						dic[clave] = ReadJson(reader, objectType, null, serializer);
					}
					return dic;
				case JsonToken.StartArray:
					var items = new List<object>();
					Type tipo = null;
					while (reader.Read() && reader.TokenType != JsonToken.EndArray)
					{
						object item = ReadJson(reader, objectType, null, serializer);
						Type t = item == null ? typeof(object) : item.GetType();
						tipo = tipo == null || tipo == t ? t : typeof(object);
						items.Add(item);
					}
					Array arr = Array.CreateInstance(tipo ?? typeof(object), items.Count);
					for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
					return arr;
				case JsonToken.Integer:
					if (reader.Value is long l && l >= int.MinValue && l <= int.MaxValue) return (int)l;
					return reader.Value;
				case JsonToken.Comment:
					reader.Read();
					return ReadJson(reader, objectType, existingValue, serializer);
				default:
					return reader.Value;
			}
		}
	}
}
