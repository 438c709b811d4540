/*
 * Converts PresignedExitStatusOneOf1, the partially-signed variant, to and from JSON. Read
 * collects last_wave and type from the top-level members of one object and maps the type string
 * through TypeEnumFromStringOrDefault. Both members must be present and non-null. WriteProperties
 * writes last_wave as a number and type as its JSON string without braces, so
 * PresignedExitStatusJsonConverter can inline them into the status object; Write adds the braces.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A JsonConverter for type <see cref="PresignedExitStatusOneOf1" />
    /// </summary>
    public class PresignedExitStatusOneOf1JsonConverter : JsonConverter<PresignedExitStatusOneOf1>
    {
        /// <summary>
        /// Deserializes json to <see cref="PresignedExitStatusOneOf1" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override PresignedExitStatusOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, used to find its closing token and to accept only member
            // names one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or array start is accepted; anything else fails with an empty
            // JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Option separates an absent member from one given as null, and the checks after the
            // loop report these two cases with different messages.
            Option<int?> lastWave = default;
            Option<PresignedExitStatusOneOf1.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Nested names sit deeper and are ignored, so unknown members, including ones with
                // object values, are passed over without an explicit skip.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "last_wave":
                            // A JSON null is kept as set but null, so it fails the nullability
                            // check; a non-number, or a number outside the int range, makes
                            // GetInt32 throw.
                            lastWave = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A JSON null type leaves the option unset, so it fails below as a
                            // missing member rather than a null one.
                            if (typeRawValue != null)
                            {
                                PresignedExitStatusOneOf1.TypeEnum? typeValue = PresignedExitStatusOneOf1.TypeEnumFromStringOrDefault(typeRawValue);
                                // Any string other than partially-signed, for example
                                // fully-signed, is rejected here, which is one thing that stops a
                                // fully-signed object from being read as this variant.
                                if (typeValue == null)
                                    throw new JsonException();
                                type = new Option<PresignedExitStatusOneOf1.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!lastWave.IsSet)
                throw new JsonException("Property is required for class PresignedExitStatusOneOf1: last_wave.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class PresignedExitStatusOneOf1: type.");

            if (lastWave.IsSet && lastWave.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitStatusOneOf1: last_wave.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitStatusOneOf1: type.");

            // Both checks above passed, so the outer Value on each Option and the inner Value on
            // each nullable are non-null; for last_wave 3 and type partially-signed this builds
            // LastWave 3 and Type PartiallySigned.
            return new PresignedExitStatusOneOf1(lastWave.Value!.Value!, type.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="PresignedExitStatusOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitStatusOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PresignedExitStatusOneOf1 presignedExitStatusOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, presignedExitStatusOneOf1, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PresignedExitStatusOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitStatusOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PresignedExitStatusOneOf1 presignedExitStatusOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("last_wave", presignedExitStatusOneOf1.LastWave);
            // TypeEnumToJsonValue throws NotImplementedException for any enum value other than
            // PartiallySigned, such as an integer cast to the enum.
            var typeRawValue = PresignedExitStatusOneOf1.TypeEnumToJsonValue(presignedExitStatusOneOf1.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
