// Stands in for the SimpleJSON library (namespace SimpleJSON: JSON, JSONNode, JSONClass, JSONArray) that the
// game uses for its local save data. Parsing and writing are handed to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// A value of the tree. A leaf keeps its text (numbers and true/false/null are written bare, other
	/// text as a JSON string). Reading a key or index that is not there gives a missing node: it reads as
	/// empty (0, false, a null string), and a value written to it through AsInt/AsBool puts it in its place.
	/// </summary>
	public class JSONNode
	{
		string text;
		bool bare;
		bool missing;
		JSONNode owner;
		string ownerKey;

		internal JSONNode() {}

		internal JSONNode(string text, bool bare)
		{
			this.text = text;
			this.bare = bare;
		}

		internal JSONNode(JSONNode owner, string ownerKey)
		{
			missing = true;
			this.owner = owner;
			this.ownerKey = ownerKey;
		}

		public virtual JSONNode this[string key]
		{
			get { return new JSONNode(this, key); }
			set {}
		}

		public virtual JSONNode this[int index]
		{
			get { return new JSONNode(this, null); }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual string Value
		{
			get { return missing ? "" : text; }
		}

		public int AsInt
		{
			get { int v; return int.TryParse(Value, out v) ? v : 0; }
			set { SetBare(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public bool AsBool
		{
			get { bool v; return bool.TryParse(Value, out v) && v; }
			set { SetBare(value ? "true" : "false"); }
		}

		public float AsFloat
		{
			get { float v; return float.TryParse(Value, out v) ? v : 0f; }
		}

		void SetBare(string newText)
		{
			text = newText;
			bare = true;
			if (!missing) return;
			missing = false;
			JSONArray array = owner as JSONArray;
			if (array != null && ownerKey == null) array.Add(this);
			else if (owner != null && ownerKey != null) owner[ownerKey] = this;
			owner = null;
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONNode(s, false);
		}

		public static implicit operator string(JSONNode node)
		{
			return node == null || node.missing ? null : node.Value;
		}

		public static JSONNode Parse(string json)
		{
			return JSON.Parse(json);
		}

		public override string ToString()
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		internal virtual void Write(Utf8JsonWriter writer)
		{
			if (missing || text == null) writer.WriteNullValue();
			else if (bare) writer.WriteRawValue(text);
			else writer.WriteStringValue(text);
		}

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				JSONClass obj = new JSONClass();
				foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = From(p.Value);
				return obj;
			case JsonValueKind.Array:
				JSONArray array = new JSONArray();
				foreach (JsonElement item in e.EnumerateArray()) array.Add(From(item));
				return array;
			case JsonValueKind.String:
				return new JSONNode(e.GetString(), false);
			default:
				// numbers as written; true, false and null as their words
				return new JSONNode(e.GetRawText(), true);
			}
		}
	}

	/// <summary>An object: keys in the order they were first set.</summary>
	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get { JSONNode node; return items.TryGetValue(key, out node) ? node : new JSONNode(this, key); }
			set { items[key] = value ?? new JSONNode(null, false); }
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items.GetAt(index).Value : new JSONNode(null, null); }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override string Value
		{
			get { return ToString(); }
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (KeyValuePair<string, JSONNode> item in items)
			{
				writer.WritePropertyName(item.Key);
				item.Value.Write(writer);
			}
			writer.WriteEndObject();
		}
	}

	/// <summary>A list. Setting a value by a string key appends it.</summary>
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[string key]
		{
			get { return new JSONNode(this, null); }
			set { Add(value); }
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : new JSONNode(this, null); }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override string Value
		{
			get { return ToString(); }
		}

		public void Add(JSONNode node)
		{
			items.Add(node ?? new JSONNode(null, false));
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (JSONNode item in items) item.Write(writer);
			writer.WriteEndArray();
		}
	}

	public static class JSON
	{
		/// <summary>
		/// Reads JSON text into nodes. Empty text gives a missing node (it reads as empty); text that is
		/// not JSON throws.
		/// </summary>
		public static JSONNode Parse(string json)
		{
			if (string.IsNullOrWhiteSpace(json)) return new JSONNode(null, null);
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				return JSONNode.From(doc.RootElement);
			}
		}
	}
}
