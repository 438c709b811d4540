/*
 * Converts ExitErrorOneOf10 to and from a JSON object with two required members: the string
 * "error" and the string "type", which is mapped to ExitErrorOneOf10.TypeEnum. Read collects both
 * top-level keys, skips others, maps "type" through TypeEnumFromStringOrDefault, and checks
 * presence and then nullness in a fixed order before building the object. Write opens the object
 * and WriteProperties writes "error" and the text TypeEnumToJsonValue returns for Type.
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
    /// A Json converter for type <see cref="ExitErrorOneOf10" />
    /// </summary>
    public class ExitErrorOneOf10JsonConverter : JsonConverter<ExitErrorOneOf10>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitErrorOneOf10" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitErrorOneOf10 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the matching end token stops the loop, and only names
            // one level deeper are taken as members.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // A scalar or null value fails here with a JsonException that carries no message.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> error = default;
            Option<ExitErrorOneOf10.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Starting on an array is allowed but finds no members, so it ends in the missing
                // "error" check below.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps onto the value of the named key; values of other keys are passed over
                    // by the depth tests.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "error":
                            // A JSON null gives null here, which the not-nullable check reports; a
                            // non-string token makes GetString throw. A repeated key keeps the
                            // last value.
                            error = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A JSON null for "type" leaves the option unset, so it is reported as
                            // missing rather than as null.
                            if (typeRawValue != null)
                            {
                                ExitErrorOneOf10.TypeEnum? typeValue = ExitErrorOneOf10.TypeEnumFromStringOrDefault(typeRawValue);
                                // A null result from TypeEnumFromStringOrDefault fails here with a
                                // message-less JsonException, not with the missing-key error.
                                if (typeValue == null)
                                    throw new JsonException();

                                type = new Option<ExitErrorOneOf10.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Checks run as missing error, missing type, then null error, then null type; so
            // {"type":null} with no "error" key reports "error" as missing first.
            if (!error.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf10: error.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf10: type.");

            if (error.IsSet && error.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf10: error.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf10: type.");

            // Both values were shown non-null above; .Value unwraps the nullable enum for the
            // constructor.
            return new ExitErrorOneOf10(error.Value!, type.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitErrorOneOf10" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf10"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitErrorOneOf10 exitErrorOneOf10, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitErrorOneOf10, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitErrorOneOf10" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf10"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitErrorOneOf10 exitErrorOneOf10, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("error", exitErrorOneOf10.Error);
            var typeRawValue = ExitErrorOneOf10.TypeEnumToJsonValue(exitErrorOneOf10.Type);
            // Type is written as a JSON string from TypeEnumToJsonValue rather than as the enum's
            // number.
            writer.WriteString("type", typeRawValue);
        }
    }
}
