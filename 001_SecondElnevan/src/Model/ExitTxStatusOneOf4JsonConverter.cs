/*
 * Maps ExitTxStatusOneOf4 to and from a JSON object with a single "type" member. Read scans the
 * tokens of one object for that member, converts it with the model's TypeEnumFromStringOrDefault
 * and passes the result to the constructor. Write opens an object, lets WriteProperties emit the
 * member through TypeEnumToJsonValue, and closes it. The lowercase string "confirmed" is the only
 * value either direction handles.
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
    /// A Json converter for type <see cref="ExitTxStatusOneOf4" />
    /// </summary>
    public class ExitTxStatusOneOf4JsonConverter : JsonConverter<ExitTxStatusOneOf4>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitTxStatusOneOf4" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitTxStatusOneOf4 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Recorded so the loop can recognise this value's own closing token and its own
            // property names.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must sit on an object or array start; a scalar or JSON null throws here.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<ExitTxStatusOneOf4.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                // Ends at the matching '}' at the starting depth. A '}' closing a nested object is
                // one level deeper and does not stop the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Same rule for a value that opened as an array.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Example: in {"x":{"type":"y"},"type":"confirmed"} the outer names are at depth 1
                // and are kept, while the inner "type" is at depth 2 and is ignored.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances to the value so that GetString reads the value, not the name.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "type":
                            // A JSON null yields null and leaves type unset, which ends in the
                            // "required" error. A non-string token makes GetString throw
                            // InvalidOperationException.
                            string? typeRawValue = utf8JsonReader.GetString();
                            if (typeRawValue != null)
                            {
                                // Any string other than exactly "confirmed", such as "Confirmed",
                                // returns null here and leads to the JsonException below.
                                ExitTxStatusOneOf4.TypeEnum? typeValue = ExitTxStatusOneOf4.TypeEnumFromStringOrDefault(typeRawValue);
                                if (typeValue == null)
                                    throw new JsonException();

                                type = new Option<ExitTxStatusOneOf4.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitTxStatusOneOf4: type.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitTxStatusOneOf4: type.");

            // Both checks above ensure the value exists, so the nested unwrap yields the enum.
            return new ExitTxStatusOneOf4(type.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitTxStatusOneOf4" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTxStatusOneOf4"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitTxStatusOneOf4 exitTxStatusOneOf4, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitTxStatusOneOf4, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitTxStatusOneOf4" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTxStatusOneOf4"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitTxStatusOneOf4 exitTxStatusOneOf4, JsonSerializerOptions jsonSerializerOptions)
        {
            // An undefined enum value, such as the default 0, makes TypeEnumToJsonValue throw
            // NotImplementedException after WriteStartObject has already run.
            var typeRawValue = ExitTxStatusOneOf4.TypeEnumToJsonValue(exitTxStatusOneOf4.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
