/*
 * Converts SendResponse, a single required message string, to and from JSON. Read scans the tokens
 * of the top-level object for a direct message property and throws if it is missing or null. Write
 * wraps WriteProperties in object start and end tokens.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="SendResponse" />
    /// </summary>
    public class SendResponseJsonConverter : JsonConverter<SendResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="SendResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override SendResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Inputs that do not begin with an object or array are rejected at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> message = default;

            while (utf8JsonReader.Read())
            {
                // Stopping on the closing token at the starting depth leaves the reader on that
                // token; closing tokens of nested values have other depths and are passed over.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // An array input is read to its end, but its elements sit one level down and their
                // property names two levels down. None match the check below, so message stays
                // unset and the required check throws.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // GetString throws for non-string tokens and returns null for a JSON
                            // null, which the later check rejects.
                            message = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!message.IsSet)
                throw new JsonException("Property is required for class SendResponse: message.");

            // A present but null message fails here rather than at the required check above.
            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class SendResponse: message.");

            return new SendResponse(message.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="SendResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="sendResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, SendResponse sendResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties is public, so a caller that has already opened an object can emit
            // just the message field into it.
            WriteProperties(writer, sendResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="SendResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="sendResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, SendResponse sendResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("message", sendResponse.Message);
        }
    }
}
