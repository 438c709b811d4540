/*
 * Converts DebugInfo, which has no members, to and from JSON. Read only checks that the value
 * opens with an object or an array, consumes tokens until the matching close, and returns a new
 * empty DebugInfo whatever keys it met. Write emits an empty object, since WriteProperties writes
 * nothing.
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
    /// A Json converter for type <see cref="DebugInfo" />
    /// </summary>
    public class DebugInfoJsonConverter : JsonConverter<DebugInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="DebugInfo" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override DebugInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the loop stops only on the end token back at this depth,
            // so nested objects and arrays are consumed whole.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // A scalar or null value fails here with a JsonException that has no message.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // An array start is accepted too; for example [1,{"a":2}] is read to its closing
                // bracket and still yields an empty DebugInfo.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps onto the value. With no cases below, every key is ignored, and the
                    // value's inner tokens are passed over by the depth tests.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        default:
                            break;
                    }
                }
            }

            // If Read returns false before the closing token, the loop exits and an empty instance
            // is returned anyway.
            return new DebugInfo();
        }

        /// <summary>
        /// Serializes a <see cref="DebugInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="debugInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, DebugInfo debugInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, debugInfo, jsonSerializerOptions);
            // WriteProperties adds nothing, so the output is always {}.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="DebugInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="debugInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, DebugInfo debugInfo, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
