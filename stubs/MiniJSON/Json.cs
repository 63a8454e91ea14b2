// Stands in for MiniJSON as the Facebook SDK carries it (Facebook.MiniJSON.Json). Parsing is handed to
// System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Reads JSON text: objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;,
		/// whole numbers as long, other numbers as double. Null or unreadable text gives null.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return From(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object From(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> obj = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = From(p.Value);
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(From(item));
				return list;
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
	}
}
