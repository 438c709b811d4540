/*
 * Converts RoundStatusOneOf5 to and from a JSON object whose single required member "status" must
 * match the one string known to StatusEnumFromStringOrDefault. Read advances through tokens until
 * the token that closes its starting container, and it takes "status" only from that container's
 * direct members. It throws when the member never appeared and otherwise constructs the object.
 * Write opens and closes an object around WriteProperties, which converts the enum to text with
 * StatusEnumToJsonValue.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="RoundStatusOneOf5" />
    /// </summary>
    public class RoundStatusOneOf5JsonConverter : JsonConverter<RoundStatusOneOf5>
    {
        /// <summary>
        /// Deserializes json to <see cref="RoundStatusOneOf5" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override RoundStatusOneOf5 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the start token marks which closing token ends this container and which
            // member names belong directly to it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<RoundStatusOneOf5.StatusEnum?> status = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Direct member names are one level deeper than the start token. Deeper names from
                // other members' nested values are skipped, and starting on an array means no name
                // matches, so the required check throws.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances onto the member's value so that GetString reads the value and not
                    // the name.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "status":
                            // A JSON null gives null here, so status stays unset and the
                            // missing-property exception follows. Non-string tokens make GetString
                            // throw. Matching is exact, so any other spelling or casing raises the
                            // bare JsonException. A second "status" replaces the first.
                            string? statusRawValue = utf8JsonReader.GetString();
                            if (statusRawValue != null)
                                status = new Option<RoundStatusOneOf5.StatusEnum?>(RoundStatusOneOf5.StatusEnumFromStringOrDefault(statusRawValue) ?? throw new JsonException());
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!status.IsSet)
                throw new JsonException("Property is required for class RoundStatusOneOf5: status.");

            if (status.IsSet && status.Value == null)
                throw new JsonException("Property is not nullable for class RoundStatusOneOf5: status.");

            return new RoundStatusOneOf5(status.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="RoundStatusOneOf5" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatusOneOf5"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, RoundStatusOneOf5 roundStatusOneOf5, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties adds just the member, so the braces come only from Write.
            WriteProperties(writer, roundStatusOneOf5, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="RoundStatusOneOf5" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatusOneOf5"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, RoundStatusOneOf5 roundStatusOneOf5, JsonSerializerOptions jsonSerializerOptions)
        {
            // A Status value that is not declared in the enum, such as 0, makes
            // StatusEnumToJsonValue throw NotImplementedException after the object start has been
            // written.
            var statusRawValue = RoundStatusOneOf5.StatusEnumToJsonValue(roundStatusOneOf5.Status);
            writer.WriteString("status", statusRawValue);
        }
    }
}
