/*
 * Converts a nullable LightningSendStateKind to and from JSON: a JSON null maps to null in both
 * directions, and any other token must be a string that LightningSendStateKindValueConverter
 * recognises.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="LightningSendStateKind"/>
    /// </summary>
    public class LightningSendStateKindNullableJsonConverter : JsonConverter<LightningSendStateKind?>
    {
        /// <summary>
        /// Returns a LightningSendStateKind from the Json object
        /// </summary>
        public override LightningSendStateKind? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Checked before GetString so that a JSON null yields null instead of an error.
            if (reader.TokenType == JsonTokenType.Null)
                return null;

            string? rawValue = reader.GetString();

            LightningSendStateKind? result = rawValue == null
                ? null
                : LightningSendStateKindValueConverter.FromStringOrDefault(rawValue);

            // Reached when the string is not one of the recognised spellings, for example "Paid"
            // with a capital letter, since matching is exact.
            if (result == null)
                throw new JsonException();

            return result.Value;
        }

        /// <summary>
        /// Writes the LightningSendStateKind to the json writer.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, LightningSendStateKind? lightningSendStateKind, JsonSerializerOptions options)
        {
            if (lightningSendStateKind == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStringValue(LightningSendStateKindValueConverter.ToJsonValue(lightningSendStateKind.Value));
        }
    }
}
