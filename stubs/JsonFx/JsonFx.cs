// Stands in for the JsonFx reader bundled with A* Pathfinding (Pathfinding.Serialization.JsonFx: JsonReader,
// JsonNameAttribute). Reading is handed to System.Text.Json over the public fields and properties of the type.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonReader
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true,
			AllowTrailingCommas = true,
			Converters = { new JsonStringEnumConverter() },
		};

		/// <summary>Reads JSON text into a T (enums by name or number). Empty text gives default(T).</summary>
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value)) return default(T);
			return JsonSerializer.Deserialize<T>(value, options);
		}
	}

	/// <summary>Names the JSON form of a type or member. The game sets it on a class only, where reading ignores it.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class JsonNameAttribute : Attribute
	{
		public JsonNameAttribute(string jsonName)
		{
		}
	}
}
