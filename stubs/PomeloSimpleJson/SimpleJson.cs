// Stands in for SimpleJson as the pomelo client carries it (namespace SimpleJson: SimpleJson, JsonObject,
// JsonArray), the message type of the game's network layer. Parsing and writing are handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
	/// <summary>A JSON object; ToString gives its JSON text.</summary>
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString()
		{
			return SimpleJson.SerializeObject(this);
		}
	}

	/// <summary>A JSON array; ToString gives its JSON text.</summary>
	public class JsonArray : List<object>
	{
		public override string ToString()
		{
			return SimpleJson.SerializeObject(this);
		}
	}

	public static class SimpleJson
	{
		/// <summary>
		/// Reads JSON text: objects come back as JsonObject, arrays as JsonArray, strings as string,
		/// whole numbers as long, other numbers as double, true/false as bool, null as null.
		/// </summary>
		public static object DeserializeObject(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return From(doc.RootElement);
			}
		}

		internal static string SerializeObject(object value)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer, value);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static object From(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				JsonObject obj = new JsonObject();
				foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = From(p.Value);
				return obj;
			case JsonValueKind.Array:
				JsonArray array = new JsonArray();
				foreach (JsonElement item in e.EnumerateArray()) array.Add(From(item));
				return array;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		static void Write(Utf8JsonWriter writer, object value)
		{
			switch (value)
			{
			case null: writer.WriteNullValue(); break;
			case string s: writer.WriteStringValue(s); break;
			case bool b: writer.WriteBooleanValue(b); break;
			case int or long or short or sbyte or byte or ushort or uint: writer.WriteNumberValue(Convert.ToInt64(value)); break;
			case ulong u: writer.WriteNumberValue(u); break;
			case float f: writer.WriteNumberValue(f); break;
			case double d: writer.WriteNumberValue(d); break;
			case decimal m: writer.WriteNumberValue(m); break;
			case IDictionary dict:
				writer.WriteStartObject();
				foreach (DictionaryEntry item in dict)
				{
					writer.WritePropertyName(Convert.ToString(item.Key, CultureInfo.InvariantCulture));
					Write(writer, item.Value);
				}
				writer.WriteEndObject();
				break;
			case IEnumerable list:
				writer.WriteStartArray();
				foreach (object item in list) Write(writer, item);
				writer.WriteEndArray();
				break;
			default: writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture)); break;
			}
		}
	}
}
