/*
 * Turns a JSON object carrying base_fee_sat and ppm into a LightningReceiveFees and back. Read
 * walks the tokens of one object and keeps each recognised top-level value in an Option, so a
 * missing key can be told apart from an explicit null. It rejects both cases before calling the
 * two-argument constructor. Write opens an object and hands off to WriteProperties, which emits
 * both numbers every time.
 */
using System;
using System.Text;
using System.Text.Json;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="LightningReceiveFees" />
    /// </summary>
    public class LightningReceiveFeesJsonConverter : JsonConverter<LightningReceiveFees>
    {
        /// <summary>
        /// Deserializes json to <see cref="LightningReceiveFees" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override LightningReceiveFees Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. Only property names one level below it belong to this
            // object, and the matching end token at this same depth stops the loop.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must sit on the opening token when called; any other token, such as a
            // bare number or null, is rejected at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each slot stays at its default until its key is read, which is what the IsSet checks
            // after the loop rely on.
            Second.Elnevan.Client.Option<long?> baseFeeSat = default;
            Second.Elnevan.Client.Option<long?> ppm = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // An array start is walked to its end as well, but its direct children are never
                // property names, so the required checks below then throw.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names at deeper levels belong to nested values of unknown keys and are skipped,
                // so such values are stepped through token by token without being parsed.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the value token; GetInt64 below throws if that token is not a
                    // number or does not fit in a long.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "base_fee_sat":
                            baseFeeSat = new Second.Elnevan.Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "ppm":
                            ppm = new Second.Elnevan.Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        // Unknown keys are ignored; a repeated known key overwrites the earlier
                        // value.
                        default:
                            break;
                    }
                }
            }

            if (!baseFeeSat.IsSet)
                throw new JsonException("Property is required for class LightningReceiveFees: base_fee_sat.");

            if (!ppm.IsSet)
                throw new JsonException("Property is required for class LightningReceiveFees: ppm.");

            // A key present with a null value passes the IsSet check but fails here; for example
            // {"base_fee_sat": null, "ppm": 10} throws on base_fee_sat.
            if (baseFeeSat.IsSet && baseFeeSat.Value == null)
                throw new JsonException("Property is not nullable for class LightningReceiveFees: base_fee_sat.");

            if (ppm.IsSet && ppm.Value == null)
                throw new JsonException("Property is not nullable for class LightningReceiveFees: ppm.");

            // Both checks above guarantee a set, non-null value, so the double unwrap of Option
            // then Nullable cannot fail.
            return new LightningReceiveFees(baseFeeSat.Value.Value, ppm.Value.Value);
        }

        /// <summary>
        /// Serializes a <see cref="LightningReceiveFees" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="lightningReceiveFees"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, LightningReceiveFees lightningReceiveFees, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties writes only name/value pairs, so it needs the object opened here and
            // closed right after.
            WriteProperties(writer, lightningReceiveFees, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="LightningReceiveFees" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="lightningReceiveFees"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, LightningReceiveFees lightningReceiveFees, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("base_fee_sat", lightningReceiveFees.BaseFeeSat);

            writer.WriteNumber("ppm", lightningReceiveFees.Ppm);
        }
    }
}
