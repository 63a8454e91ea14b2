// Stands in for MiniJSON as the Facebook SDK carries it (Facebook.MiniJSON.Json). Parsing is handed to the
// SimpleJson stand-in, whose JsonObject and JsonArray are a Dictionary<string, object> and a List<object>.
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
				return SimpleJson.SimpleJson.DeserializeObject(json);
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}
}
