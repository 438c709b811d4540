/*
 * Converts MessageVerification, which carries no properties, to and from JSON. Read accepts an
 * object or array starting at the current token, consumes it up to the matching closing token so
 * the reader ends positioned there, ignores every property and returns a fresh instance. Write
 * produces an empty object {}.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="MessageVerification" />
    /// </summary>
    public class MessageVerificationJsonConverter : JsonConverter<MessageVerification>
    {
        /// <summary>
        /// Deserializes json to <see cref="MessageVerification" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override MessageVerification Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Recorded so the loop can recognise the closing token of this value, which sits at
            // the same depth as the opening one.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Anything other than { or [ as the first token, such as a number or a string, is a
            // JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            while (utf8JsonReader.Read())
            {
                // Stopping exactly on the closing token leaves the reader where System.Text.Json
                // expects a converter to finish.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // For {"x":[1,2]} the name "x" is at depth 1 and matches, while array elements and
                // any deeper names fall through and are read past.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    // The switch has only a default branch, so every name, known or not, is
                    // ignored.
                    switch (propertyName)
                    {
                        default:
                            break;
                    }
                }
            }

            return new MessageVerification();
        }

        /// <summary>
        /// Serializes a <see cref="MessageVerification" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="messageVerification"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, MessageVerification messageVerification, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, messageVerification, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="MessageVerification" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="messageVerification"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, MessageVerification messageVerification, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
