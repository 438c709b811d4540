/*
 * Converts ExitStartResponse, which carries a single required message string, to and from JSON.
 * Read collects the direct message property of one object and throws a JsonException if it is
 * missing or null; Write wraps WriteProperties, which writes message as a string, in an object.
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
    /// A Json converter for type <see cref="ExitStartResponse" />
    /// </summary>
    public class ExitStartResponseJsonConverter : JsonConverter<ExitStartResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitStartResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitStartResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; it marks where the object ends and which property names
            // are direct children.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Anything other than an object or array start throws at once; an array start is let
            // through but finds no direct properties, so the missing-message check throws.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Starts unset; a later message property replaces an earlier one.
            Option<string?> message = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names exactly one level below the opening token are handled; nested names
                // are passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // GetString throws for a non-string token such as a number; for JSON
                            // null it returns null, which the ! does not stop, so the null check
                            // below rejects it.
                            message = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // {} throws here; {"message":null} passes and throws on the next check instead.
            if (!message.IsSet)
                throw new JsonException("Property is required for class ExitStartResponse: message.");

            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class ExitStartResponse: message.");

            return new ExitStartResponse(message.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="ExitStartResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStartResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitStartResponse exitStartResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitStartResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitStartResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStartResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStartResponse exitStartResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // Only the property is written; Write supplies the enclosing object braces.
            writer.WriteString("message", exitStartResponse.Message);
        }
    }
}
