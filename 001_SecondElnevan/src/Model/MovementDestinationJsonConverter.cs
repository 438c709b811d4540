/*
 * Converts MovementDestination to and from JSON by hand. Read walks the object token by token,
 * keeps its two top-level keys in Option holders, and throws JsonException if either key is absent
 * or null before it builds the object. Write opens an object and hands the key/value pairs to
 * WriteProperties. The key names used in both directions match, so written output reads back.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="MovementDestination" />
    /// </summary>
    public class MovementDestinationJsonConverter : JsonConverter<MovementDestination>
    {
        /// <summary>
        /// Returns a MovementDestination from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override MovementDestination Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. Comparing against it tells this object's own keys and
            // closing token apart from those of nested values.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<long?> amountSat = default;
            Option<PaymentMethod> destination = default;

            // Unknown keys are not skipped. The loop walks through their value tokens, and the
            // depth tests keep nested keys and closing tokens from being taken as this object's.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // An array start is accepted, but an array has no keys one level below it. Nothing
                // is captured, and the first required check throws.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "amount_sat":
                            // GetInt64 throws if the value is a string or does not fit a long. A
                            // JSON null is kept as a set-but-null entry for the check below, and a
                            // repeated key overwrites the earlier value.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "destination":
                            // Deserializing through the ref reader leaves it on the last token of
                            // the nested value, so the loop continues after it.
                            destination = new Option<PaymentMethod>(JsonSerializer.Deserialize<PaymentMethod>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence checks all run before nullability checks. For example, {"amount_sat": null}
            // with no destination reports the missing destination.
            if (!amountSat.IsSet)
                throw new JsonException("Property is required for class MovementDestination: amount_sat.");

            if (!destination.IsSet)
                throw new JsonException("Property is required for class MovementDestination: destination.");

            if (amountSat.IsSet && amountSat.Value == null)
                throw new JsonException("Property is not nullable for class MovementDestination: amount_sat.");

            if (destination.IsSet && destination.Value == null)
                throw new JsonException("Property is not nullable for class MovementDestination: destination.");

            // The checks above guarantee a number here, so unwrapping the long? cannot fail.
            return new MovementDestination(amountSat.Value.Value, destination.Value);
        }

        /// <summary>
        /// Serializes a MovementDestination
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="movementDestination"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, MovementDestination movementDestination, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties writes only the pairs, without braces, so it must sit between these
            // two calls.
            WriteProperties(writer, movementDestination, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of MovementDestination
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="movementDestination"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, MovementDestination movementDestination, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("amount_sat", movementDestination.AmountSat);
            writer.WritePropertyName("destination");
            JsonSerializer.Serialize(writer, movementDestination.Destination, jsonSerializerOptions);
        }
    }
}
