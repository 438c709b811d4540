/*
 * Converts between BoardRequest and a JSON object whose one required field is amount_sat, an
 * integer. Read scans the direct properties of the object it starts on, records amount_sat when it
 * sees it, and rejects input where the field is missing or null. Write wraps WriteProperties,
 * which emits the bare field, in an object. Read does not run BoardRequest's non-negative check,
 * so a value such as -5 comes through here.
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
    /// A Json converter for type <see cref="BoardRequest" />
    /// </summary>
    public class BoardRequestJsonConverter : JsonConverter<BoardRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="BoardRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override BoardRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Starting depth; the loop ends at the end token on this same depth and reads only
            // names one level below it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or array opening token is accepted; inside an array, property names
            // sit at least two levels down, so none match and the required check below throws.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Unset until amount_sat is read, so absence and an explicit null stay
            // distinguishable.
            Option<long?> amountSat = default;

            while (utf8JsonReader.Read())
            {
                // Breaking on the matching end token leaves the reader there, where the caller
                // expects it after a converter returns.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Skips names that belong to nested objects, whose depth is greater than
                // currentDepth + 1.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances onto the value that belongs to the name just read.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "amount_sat":
                            // Null becomes a set option holding null; otherwise GetInt64 throws
                            // for a non-number or a value outside the long range.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        default:
                            // Any other name is ignored, and if its value is nested the loop steps
                            // through its tokens.
                            break;
                    }
                }
            }

            // {} fails here, while {"amount_sat":null} passes and fails on the next check.
            if (!amountSat.IsSet)
                throw new JsonException("Property is required for class BoardRequest: amount_sat.");

            if (amountSat.IsSet && amountSat.Value == null)
                throw new JsonException("Property is not nullable for class BoardRequest: amount_sat.");

            // The value is non-null at this point, so the nullable long is unwrapped.
            return new BoardRequest(amountSat.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="BoardRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="boardRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, BoardRequest boardRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, boardRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="BoardRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="boardRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, BoardRequest boardRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // Writes the field whatever its value, including 0 or a negative number; for AmountSat
            // 5000 the object becomes {"amount_sat":5000}.
            writer.WriteNumber("amount_sat", boardRequest.AmountSat);
        }
    }
}
