/*
 * Lets Newtonsoft.Json read and write EnumValue subclasses as plain text. Reading builds an
 * instance by passing the token's text to the type's public string constructor, and writing emits
 * the Value string. The JsonConverter attribute on EnumValue attaches it.
 */
using Newtonsoft.Json;

namespace System;

/// <summary>EnumValue クラスのカスタム JSON 変換クラスです。</summary>
public class StringEnumValueConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		if (objectType is null)
			throw new ArgumentNullException(nameof(objectType));
		if (objectType.IsSubclassOf(typeof(EnumValue)) == false)
			return false;
		// Only subclasses with a public single-string constructor qualify, because ReadJson
		// creates instances through exactly that constructor.
		return (objectType.GetConstructor(new[] { typeof(string) })?.IsPublic == true);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
			return null;
		if (this.CanConvert(objectType) == false)
			throw new JsonSerializationException($"Cannot convert value to type '{objectType}'");

		switch (reader.TokenType)
		{
			case JsonToken.String:
			case JsonToken.Integer:
				// An integer token is turned into text first, so 3 becomes "3". Activator wraps a
				// constructor failure, such as an empty string, in TargetInvocationException.
				return Activator.CreateInstance(objectType, new object[] { $"{reader.Value}" });

			default:
				throw new JsonSerializationException($"Error converting value {reader.TokenType} to type '{objectType}'");
		}
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		if (value is null)
		{
			writer.WriteNull();
			return;
		}
		var e = (EnumValue)value;
		writer.WriteValue(e.Value);
	}
}
