/*
 * Converts the JSON error body, an object with one required string property named message, to and
 * from InternalServerError. Read scans only the direct child properties, keeps the last message
 * string seen and ignores all others. It then rejects input where message is missing or null
 * before building the object. Write emits an object whose only property is message.
 */
using Second.Elnevan.Client;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Custom JsonConverter for the InternalServerError class
    /// </summary>
    public class InternalServerErrorJsonConverter : JsonConverter<InternalServerError>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public InternalServerErrorJsonConverter()
        {
        }

        /// <summary>
        /// Returns a InternalServerError from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override InternalServerError Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, compared with each token's depth to find this object's
            // own properties and its closing brace.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> message = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Example: in {"message":"boom","detail":{"message":"x"}} only the first message
                // is read; the inner one sits at depth 2, not 1.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // GetString returns null for a JSON null, which the not-nullable check
                            // reports, and throws when the value is a number, boolean or the start
                            // of an object or array.
                            message = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Missing is tested before null so the two cases give different messages.
            if (!message.IsSet)
                throw new JsonException("Property is required for class InternalServerError: message.");

            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class InternalServerError: message.");

            // message is non-null here; the ! only quiets the compiler's nullable warning.
            return new InternalServerError(message.Value!);
        }

        /// <summary>
        /// Serializes a InternalServerError
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="internalServerError"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, InternalServerError internalServerError, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, internalServerError, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of InternalServerError
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="internalServerError"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, InternalServerError internalServerError, JsonSerializerOptions jsonSerializerOptions)
        {
            // Written unconditionally because message is required and is the object's only
            // property.
            writer.WriteString("message", internalServerError.Message);
        }
    }
}
