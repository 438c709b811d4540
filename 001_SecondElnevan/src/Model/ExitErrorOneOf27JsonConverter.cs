/*
 * Turns a JSON object into an ExitErrorOneOf27 and back, using the members "error" and "type".
 * Read records the depth of the opening token and reads until the close at that same depth. While
 * reading, it stores the direct members it knows in Option holders and ignores all others. It then
 * throws JsonException unless both were seen with non-null values, and constructs the model. Write
 * wraps WriteProperties in braces, and WriteProperties writes the error text followed by the
 * string form of Type.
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
    /// A Json converter for type <see cref="ExitErrorOneOf27" />
    /// </summary>
    public class ExitErrorOneOf27JsonConverter : JsonConverter<ExitErrorOneOf27>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitErrorOneOf27" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitErrorOneOf27 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The caller must leave the reader on the opening token; any other token type, such as
            // a bare string, fails here before anything is read.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> error = default;
            Option<ExitErrorOneOf27.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                // A root object opens at depth 0, its keys sit at depth 1, and it closes at depth
                // 0. Only that last close meets both tests and stops the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys of nested objects are at least two levels below the start, so they never
                // match. Unknown members and their nested contents are read past without effect.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the key to its value token, which the switch below reads.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "error":
                            error = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A null "type" leaves the holder unset, so the input fails as missing
                            // rather than as null.
                            if (typeRawValue != null)
                            {
                                // Only the exact, case-sensitive string "exit-error-one-of27" maps
                                // to a member; any other text gives null and a JsonException.
                                ExitErrorOneOf27.TypeEnum? typeValue = ExitErrorOneOf27.TypeEnumFromStringOrDefault(typeRawValue);
                                if (typeValue == null)
                                    throw new JsonException();

                                type = new Option<ExitErrorOneOf27.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!error.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf27: error.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf27: type.");

            // Reached when "error" was given as JSON null, since GetString returns null for a null
            // token.
            if (error.IsSet && error.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf27: error.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf27: type.");

            return new ExitErrorOneOf27(error.Value!, type.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitErrorOneOf27" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf27"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitErrorOneOf27 exitErrorOneOf27, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitErrorOneOf27, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitErrorOneOf27" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf27"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitErrorOneOf27 exitErrorOneOf27, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("error", exitErrorOneOf27.Error);
            // Throws NotImplementedException for any value other than the single enum member,
            // leaving the "error" member already in the output.
            var typeRawValue = ExitErrorOneOf27.TypeEnumToJsonValue(exitErrorOneOf27.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
