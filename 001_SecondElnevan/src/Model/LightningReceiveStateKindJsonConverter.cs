using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="LightningReceiveStateKind"/>
    /// </summary>
    public class LightningReceiveStateKindJsonConverter : JsonConverter<LightningReceiveStateKind>
    {
        /// <summary>
        /// Returns a LightningReceiveStateKind from the Json object
        /// </summary>
        public override LightningReceiveStateKind Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // GetString throws on non-string tokens. A JSON null yields null, which this
            // non-nullable converter then rejects.
            string? rawValue = reader.GetString();

            LightningReceiveStateKind? result = rawValue == null
                ? null
                : LightningReceiveStateKindValueConverter.FromStringOrDefault(rawValue);

            // Unknown or null text is reported as JsonException, not as the
            // NotImplementedException FromString would raise.
            if (result == null)
                throw new JsonException();

            return result.Value;
        }

        /// <summary>
        /// Writes the LightningReceiveStateKind to the json writer
        /// </summary>
        public override void Write(Utf8JsonWriter writer, LightningReceiveStateKind lightningReceiveStateKind, JsonSerializerOptions options)
        {
            // Writes the same hyphenated strings that Read accepts, so written values read back
            // unchanged.
            writer.WriteStringValue(LightningReceiveStateKindValueConverter.ToJsonValue(lightningReceiveStateKind).ToString());
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="LightningReceiveStateKind"/>
    /// </summary>
    public class LightningReceiveStateKindNullableJsonConverter : JsonConverter<LightningReceiveStateKind?>
    {
        /// <summary>
        /// Returns a LightningReceiveStateKind from the Json object
        /// </summary>
        public override LightningReceiveStateKind? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Unlike the non-nullable converter, a JSON null is accepted here and becomes null. A
            // non-null value must still be one of the six known strings.
            if (reader.TokenType == JsonTokenType.Null)
                return null;

            string? rawValue = reader.GetString();

            LightningReceiveStateKind? result = rawValue == null
                ? null
                : LightningReceiveStateKindValueConverter.FromStringOrDefault(rawValue);

            if (result == null)
                throw new JsonException();

            return result.Value;
        }

        /// <summary>
        /// Writes the LightningReceiveStateKind to the json writer.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, LightningReceiveStateKind? lightningReceiveStateKind, JsonSerializerOptions options)
        {
            // A null value is written as a JSON null; any other value goes through the same
            // mapping as the non-nullable converter.
            if (lightningReceiveStateKind == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStringValue(LightningReceiveStateKindValueConverter.ToJsonValue(lightningReceiveStateKind.Value).ToString());
        }
    }
}
