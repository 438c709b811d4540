/*
 * Turns a JSON object with integer fields base_fee_sat and ppm into a BoardFees and back. Read
 * walks the tokens of one object, keeps only names found directly at its top level, and checks
 * that both fields arrived with non-null values before calling the constructor. Write opens and
 * closes the object around WriteProperties, which writes the two fields alone so another converter
 * could embed them in an object it opens itself. Unknown properties are skipped.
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
    /// A Json converter for type <see cref="BoardFees" />
    /// </summary>
    public class BoardFeesJsonConverter : JsonConverter<BoardFees>
    {
        /// <summary>
        /// Deserializes json to <see cref="BoardFees" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override BoardFees Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token marks the level whose matching end token stops the
            // loop and whose direct children are the only properties read; for a top-level object
            // this is 0.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Read must start on an opening token; anything else, such as a bare number or null,
            // fails at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Both start unset, which lets the checks after the loop tell a missing property apart
            // from one sent as JSON null.
            Option<long?> baseFeeSat = default;
            Option<long?> ppm = default;

            while (utf8JsonReader.Read())
            {
                // Stops on the end token at the starting depth, leaving the reader on it as a
                // converter must; end tokens of nested objects sit deeper and do not stop the
                // loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Direct members of an object opened at depth 0 have their names at depth 1, so a
                // name inside a nested value, at depth 2 or more, is passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the property name onto its value before the switch reads it.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "base_fee_sat":
                            // A JSON null is kept as a set option holding null; any other token
                            // goes to GetInt64, which throws unless it is a number that fits in a
                            // long.
                            baseFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "ppm":
                            ppm = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        default:
                            // Unknown names are ignored; if their value is an object or array, the
                            // loop steps through its tokens, and the depth checks keep those
                            // tokens from matching.
                            break;
                    }
                }
            }

            // A missing field and an explicit null fail with different messages; for example
            // {"base_fee_sat":10} fails here on ppm, while {"base_fee_sat":10,"ppm":null} passes
            // this check and fails on the null check.
            if (!baseFeeSat.IsSet)
                throw new JsonException("Property is required for class BoardFees: base_fee_sat.");

            if (!ppm.IsSet)
                throw new JsonException("Property is required for class BoardFees: ppm.");

            if (baseFeeSat.IsSet && baseFeeSat.Value == null)
                throw new JsonException("Property is not nullable for class BoardFees: base_fee_sat.");

            if (ppm.IsSet && ppm.Value == null)
                throw new JsonException("Property is not nullable for class BoardFees: ppm.");

            // Both values are known to be non-null here, so the nullable longs are unwrapped.
            return new BoardFees(baseFeeSat.Value!.Value, ppm.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="BoardFees" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="boardFees"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, BoardFees boardFees, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, boardFees, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="BoardFees" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="boardFees"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, BoardFees boardFees, JsonSerializerOptions jsonSerializerOptions)
        {
            // Both fields are always written as numbers, giving for example
            // {"base_fee_sat":1000,"ppm":500} once Write adds the braces.
            writer.WriteNumber("base_fee_sat", boardFees.BaseFeeSat);
            writer.WriteNumber("ppm", boardFees.Ppm);
        }
    }
}
