/*
 * Serializes a ManagedEntryRef as its integer Id and reads it back. A JSON null yields a default
 * ManagedEntryRef, and any non-integer token throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using DALVERO.SharedCore;

namespace JsonDotNet.Extras.CustomConverters
{
	public class ManagedEntryRefConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			ManagedEntryRef managedEntryRef = (ManagedEntryRef)value;
			writer.WriteValue(managedEntryRef.Id);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return new ManagedEntryRef();

			if (reader.TokenType != JsonToken.Integer)
			{
				throw new Exception(
					string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected token parsing ManagedEntryRef from json date. Expected String, got {0}.",
						reader.TokenType));
			}

			// Convert with the invariant culture turns the reader's integer value, such as 42,
			// into an int, and the ref is built from that id with null as its second argument.
			int val = Convert.ToInt32(reader.Value, System.Globalization.CultureInfo.InvariantCulture);

			return new ManagedEntryRef( val, null );
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(ManagedEntryRef);
		}
	}
}
