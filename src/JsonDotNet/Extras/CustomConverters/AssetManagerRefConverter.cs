/*
 * Serializes an AssetManagerRef as its Name string and reads it back. A JSON null or an empty
 * string yields a default AssetManagerRef, and any token other than a string throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using DALVERO.SharedCore;

namespace JsonDotNet.Extras.CustomConverters
{
	public class AssetManagerRefConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			AssetManagerRef assetManagerRef = (AssetManagerRef)value;
			writer.WriteValue(assetManagerRef.Name);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return new AssetManagerRef();

			if (reader.TokenType != JsonToken.String)
			{
				throw new Exception(
					string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected token parsing AMR from json date. Expected String, got {0}.",
						reader.TokenType));
			}

			string val = reader.Value.ToString();

			// An empty string maps to the same default ref as null, so "" and null read back
			// alike.
			if( string.IsNullOrEmpty(val) )
				return new AssetManagerRef();

			return new AssetManagerRef(val);
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(AssetManagerRef);
		}
	}
}
