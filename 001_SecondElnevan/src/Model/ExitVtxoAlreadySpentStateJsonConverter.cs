/*
 * Reads and writes ExitVtxoAlreadySpentState as a JSON object whose one member, "tip_height", is a
 * 32-bit integer. Read scans the object's direct properties, requires tip_height to be present and
 * non-null, and passes it to the constructor. Write wraps WriteProperties in an object. Neither
 * direction runs the model's Validate, so a negative height passes through both unchanged.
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
    /// A Json converter for type <see cref="ExitVtxoAlreadySpentState" />
    /// </summary>
    public class ExitVtxoAlreadySpentStateJsonConverter : JsonConverter<ExitVtxoAlreadySpentState>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitVtxoAlreadySpentState" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitVtxoAlreadySpentState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the loop uses it to find this value's own closing token
            // and its direct members.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or array start can begin the value; anything else throws
            // JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<int?> tipHeight = default;

            while (utf8JsonReader.Read())
            {
                // A closing brace from a nested value is one level deeper and does not end the
                // loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Nested members are skipped. In {"a":{"tip_height":1},"tip_height":7} only the
                // outer 7 is read, because the inner name sits one level too deep.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "tip_height":
                            // A JSON null is kept as a set but empty value so that the
                            // not-nullable check can report it. GetInt32 throws for a fraction
                            // such as 1.5, for a number beyond Int32 such as 3000000000, and for a
                            // non-number token such as a string.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            // A missing member gives the "required" message; a member present as null gives the
            // "not nullable" message below.
            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitVtxoAlreadySpentState: tip_height.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitVtxoAlreadySpentState: tip_height.");

            // Both checks guarantee a value, so the double unwrap yields the int.
            return new ExitVtxoAlreadySpentState(tipHeight.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitVtxoAlreadySpentState" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitVtxoAlreadySpentState"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitVtxoAlreadySpentState exitVtxoAlreadySpentState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitVtxoAlreadySpentState, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitVtxoAlreadySpentState" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitVtxoAlreadySpentState"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitVtxoAlreadySpentState exitVtxoAlreadySpentState, JsonSerializerOptions jsonSerializerOptions)
        {
            // Written as a JSON number with no range check, so -1 is emitted as -1.
            writer.WriteNumber("tip_height", exitVtxoAlreadySpentState.TipHeight);
        }
    }
}
