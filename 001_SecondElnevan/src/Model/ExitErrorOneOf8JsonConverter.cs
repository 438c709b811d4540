/*
 * Converts ExitErrorOneOf8 to and from JSON for System.Text.Json. Read walks the tokens of one
 * object and records error and type in Option holders. It then rejects either property if it is
 * absent or null, and only then calls the two-argument constructor. Write opens an object and
 * hands off to WriteProperties, which writes error as a string and type as the string from
 * ExitErrorOneOf8.TypeEnumToJsonValue.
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
    /// A Json converter for type <see cref="ExitErrorOneOf8" />
    /// </summary>
    public class ExitErrorOneOf8JsonConverter : JsonConverter<ExitErrorOneOf8>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitErrorOneOf8" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitErrorOneOf8 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. Direct properties of this object sit one level deeper,
            // and its closing token returns to this depth.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // An opening array is accepted too, but its members sit at least two levels deeper. No
            // property then matches, and the required-property check below throws.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Left at default so the IsSet checks after the loop can tell an absent property from
            // one given as null.
            Option<string?> error = default;
            Option<ExitErrorOneOf8.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the start count, so same-named keys inside nested
                // values are ignored. The values of unknown properties are stepped over token by
                // token by this loop.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the value token. A repeated key is read again, so
                    // {"error":"a","error":"b"} keeps "b".
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "error":
                            // A JSON null gives null here, which the not-nullable check below
                            // rejects. A number token makes GetString throw
                            // InvalidOperationException.
                            error = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A JSON null leaves type unset, so {"type":null} fails with the
                            // required-property message, not the not-nullable one.
                            if (typeRawValue != null)
                            {
                                ExitErrorOneOf8.TypeEnum? typeValue = ExitErrorOneOf8.TypeEnumFromStringOrDefault(typeRawValue);
                                // An unrecognised string yields null and ends reading with a
                                // JsonException that has no message.
                                if (typeValue == null)
                                    throw new JsonException();

                                type = new Option<ExitErrorOneOf8.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence is checked before nullability, so each message names the property and which
            // rule it broke.
            if (!error.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf8: error.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf8: type.");

            if (error.IsSet && error.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf8: error.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf8: type.");

            return new ExitErrorOneOf8(error.Value!, type.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitErrorOneOf8" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf8"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitErrorOneOf8 exitErrorOneOf8, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties adds no braces, so it must run while an object is open on the
            // writer.
            WriteProperties(writer, exitErrorOneOf8, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitErrorOneOf8" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf8"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitErrorOneOf8 exitErrorOneOf8, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("error", exitErrorOneOf8.Error);
            // The enum goes out as its JSON string, not its number.
            var typeRawValue = ExitErrorOneOf8.TypeEnumToJsonValue(exitErrorOneOf8.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
