/*
 * Reads and writes ExitTxStatusOneOf2, a JSON object whose only member is "type". Read accepts
 * just the string exit-tx-status-one-of2, the one value that
 * ExitTxStatusOneOf2.TypeEnumFromStringOrDefault maps, and ignores other direct members. Write
 * emits that same string back inside braces through the public WriteProperties, which a wrapping
 * converter can also call to add the member to its own object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitTxStatusOneOf2" />
    /// </summary>
    public class ExitTxStatusOneOf2JsonConverter : JsonConverter<ExitTxStatusOneOf2>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitTxStatusOneOf2" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitTxStatusOneOf2 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This object's own members sit one level deeper than the opening token, so members
            // inside nested values are stepped over.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<ExitTxStatusOneOf2.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name onto its value, so GetString below reads the value
                    // rather than the name.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // Matching is exact and case-sensitive.
                            // {"type":"exit-tx-status-one-of2","x":1} yields an instance with x
                            // ignored, {"type":"Other"} throws below, and a JSON null skips the
                            // branch and leaves the Option unset.
                            if (typeRawValue != null)
                            {
                                ExitTxStatusOneOf2.TypeEnum? typeValue = ExitTxStatusOneOf2.TypeEnumFromStringOrDefault(typeRawValue);
                                if (typeValue == null)
                                    throw new JsonException();

                                type = new Option<ExitTxStatusOneOf2.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // An unset Option, from an absent or null type, fails here; {} throws with the
            // required message.
            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitTxStatusOneOf2: type.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitTxStatusOneOf2: type.");

            // Unwraps the Option and then the nullable enum, both proven non-null above.
            return new ExitTxStatusOneOf2(type.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitTxStatusOneOf2" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTxStatusOneOf2"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitTxStatusOneOf2 exitTxStatusOneOf2, JsonSerializerOptions jsonSerializerOptions)
        {
            // Write supplies the braces that WriteProperties leaves out.
            writer.WriteStartObject();

            WriteProperties(writer, exitTxStatusOneOf2, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitTxStatusOneOf2" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTxStatusOneOf2"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitTxStatusOneOf2 exitTxStatusOneOf2, JsonSerializerOptions jsonSerializerOptions)
        {
            // TypeEnumToJsonValue knows only the one member; any other number cast to TypeEnum
            // throws NotImplementedException instead of being written.
            var typeRawValue = ExitTxStatusOneOf2.TypeEnumToJsonValue(exitTxStatusOneOf2.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
