/*
 * Converts ExitStateOneOf8 to and from a JSON object with two required fields: tip_height as a
 * number and type as a string. Read walks the reader token by token from the opening brace and
 * records each known field in an Option, so a missing field and an explicit null stay distinct.
 * The object is built only once both fields are present and non-null. Write opens and closes the
 * object and hands the fields to WriteProperties, which uses the enum's own string mapping.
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
    /// A Json converter for type <see cref="ExitStateOneOf8" />
    /// </summary>
    public class ExitStateOneOf8JsonConverter : JsonConverter<ExitStateOneOf8>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitStateOneOf8" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitStateOneOf8 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This is the depth of the opening token. Only property names exactly one level deeper
            // belong to this object, and the matching closing token at this same depth ends the
            // loop.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<int?> tipHeight = default;
            Option<ExitStateOneOf8.TypeEnum?> type = default;

            // Tokens inside nested values of unknown properties are passed over here one by one.
            // Their property names and closing tokens sit deeper than the checks below accept.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances from the property name to its value, so the cases below read the
                    // value token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "tip_height":
                            // A JSON null is kept as a set-but-null option and rejected after the
                            // loop. A non-number, or a number outside the int range, makes
                            // GetInt32 throw. Negative heights pass here and are flagged only by
                            // the model's Validate.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A JSON null yields a null string and leaves type unset, so it is
                            // reported as missing rather than as null.
                            if (typeRawValue != null)
                            {
                                ExitStateOneOf8.TypeEnum? typeValue = ExitStateOneOf8.TypeEnumFromStringOrDefault(typeRawValue);
                                // Any string other than canceled has no mapping and fails the
                                // read, including the same word in a different letter case.
                                if (typeValue == null)
                                    throw new JsonException();

                                type = new Option<ExitStateOneOf8.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // The required checks run before the null checks, so an object lacking both fields
            // reports tip_height first.
            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf8: tip_height.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf8: type.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf8: tip_height.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf8: type.");

            // The first Value unwraps the Option and the second unwraps the nullable; both are
            // known to be non-null after the checks above.
            return new ExitStateOneOf8(tipHeight.Value!.Value, type.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitStateOneOf8" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStateOneOf8"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitStateOneOf8 exitStateOneOf8, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitStateOneOf8, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitStateOneOf8" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStateOneOf8"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStateOneOf8 exitStateOneOf8, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("tip_height", exitStateOneOf8.TipHeight);
            // TypeEnumToJsonValue throws NotImplementedException for any enum value other than
            // Canceled, for example one cast from an integer.
            var typeRawValue = ExitStateOneOf8.TypeEnumToJsonValue(exitStateOneOf8.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
