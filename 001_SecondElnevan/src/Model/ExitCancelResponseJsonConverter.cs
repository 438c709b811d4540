/*
 * Converts ExitCancelResponse to and from JSON with System.Text.Json. Read walks the tokens of one
 * object and keeps the value of the "message" property, then rejects input where it is absent or
 * null before building the response. Write opens an object and hands the single property to
 * WriteProperties, which writes it without braces.
 */
using System;
using Second.Elnevan.Client;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitCancelResponse" />
    /// </summary>
    public class ExitCancelResponseJsonConverter : JsonConverter<ExitCancelResponse>
    {
        /// <inheritdoc/>
        public override ExitCancelResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the loop below uses it to find the matching closing
            // token and to accept only property names one level inside, so names in nested values
            // are skipped.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> message = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the property name to its value so the switch reads the value
                    // token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // GetString gives null for a JSON null, which the not-nullable check
                            // below rejects, and it throws for a number or any other non-string
                            // token. A repeated "message" keeps the last value.
                            message = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Absence is checked before null, so {} fails as required and {"message":null} fails
            // as not nullable.
            if (!message.IsSet)
                throw new JsonException("Property is required for class ExitCancelResponse: message.");

            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class ExitCancelResponse: message.");

            return new ExitCancelResponse(message.Value!);
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, ExitCancelResponse exitCancelResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitCancelResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <inheritdoc/>
        public void WriteProperties(Utf8JsonWriter writer, ExitCancelResponse exitCancelResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("message", exitCancelResponse.Message);
        }
    }
}
